/*
 * The items of a driver's setup pages and the values the pages applied. A list item takes only
 * one of its choices; any other value is reported through onError and leaves the item as it was.
 * Values for keys that are not items are ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crestron.DeviceDrivers.EntityModel.Data;

namespace SOLNOTEC.SDK.Platform
{
	public class CPLLCSDKSetUp
	{
		class Item
		{
			public string label;
			public string prompt;
			public string value;
			public string[] choices;
		}

		readonly Dictionary<string, Item> _items = new Dictionary<string, Item>();

		public void addList(string key, string label, string prompt, string value, string[] choices)
		{
			_items[key] = new Item { label = label, prompt = prompt, value = value, choices = choices };
		}

		public void addString(string key, string label, string prompt, string value)
		{
			_items[key] = new Item { label = label, prompt = prompt, value = value };
		}

		/// <summary>The item's value; null if there is no such item.</summary>
		public string getString(string key)
		{
			return _items.TryGetValue(key, out var item) ? item.value : null;
		}

		public void apply(IDictionary<string, DriverEntityValue?> values, Action<string> onError)
		{
			foreach (var pair in values ?? new Dictionary<string, DriverEntityValue?>())
			{
				if (!_items.TryGetValue(pair.Key, out var item))
				{
					continue;
				}
				var value = pair.Value?.Value ?? string.Empty;
				if (item.choices != null && !item.choices.Contains(value))
				{
					onError($"{item.label}: \"{value}\" is not one of {string.Join(", ", item.choices)}");
					continue;
				}
				item.value = value;
			}
		}
	}
}
