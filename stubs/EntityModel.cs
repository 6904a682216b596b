/*
 * Stand-in for the host side of the processor's driver entity model (a host no registry serves).
 * The host applies setup pages, invokes commands by name, sees the events raised, the values set,
 * the paired devices added and how often a definition changed.
 */
using System;
using System.Collections.Generic;
using Crestron.DeviceDrivers.EntityModel.Data;

namespace Crestron.DeviceDrivers.SDK.EntityModel
{
	/// <summary>The errors a page apply returns.</summary>
	public class ConfigurationItemErrors
	{
		public List<string> Errors { get; } = new List<string>();
	}

	public class DataDrivenConfigurationController
	{
		public enum ApplyConfigurationAction
		{
			OnApply,
			OnMore
		}
	}

	public enum DeviceUxCategory
	{
		Sensor,
		Shade,
		Appliance
	}

	public abstract class DriverEntity
	{
		readonly Dictionary<string, Action> _commands = new Dictionary<string, Action>();
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();
		readonly Dictionary<string, DriverEntity> _paired = new Dictionary<string, DriverEntity>();

		/// <summary>The events raised to the host, in order.</summary>
		public List<string> RaisedEvents { get; } = new List<string>();
		public int DefinitionChanges { get; private set; }
		/// <summary>The category the host shows this entity under as a paired device.</summary>
		public DeviceUxCategory Category { get; private set; }
		public IReadOnlyDictionary<string, DriverEntity> PairedDevices => _paired;

		/// <summary>The host applies a setup page.</summary>
		public ConfigurationItemErrors ApplyConfiguration(DataDrivenConfigurationController.ApplyConfigurationAction action,
			string stepId, IDictionary<string, DriverEntityValue?> values)
		{
			return ApplyConfigurationItems(action, stepId, values);
		}

		protected virtual ConfigurationItemErrors ApplyConfigurationItems(DataDrivenConfigurationController.ApplyConfigurationAction action,
			string stepId, IDictionary<string, DriverEntityValue?> values)
		{
			return null;
		}

		/// <summary>The host invokes a command; false when none has that name.</summary>
		public bool InvokeCommand(string name)
		{
			if (!_commands.TryGetValue(name, out var command))
			{
				return false;
			}
			command();
			return true;
		}

		public object GetValue(string name)
		{
			return _values.TryGetValue(name, out var value) ? value : null;
		}

		public void AddCommand(string name, Action command)
		{
			_commands[name] = command;
		}

		public void RemoveCommand(string name)
		{
			_commands.Remove(name);
		}

		public void RaiseEvent(string name)
		{
			RaisedEvents.Add(name);
		}

		public void SetValue(string name, object value)
		{
			_values[name] = value;
		}

		public void RaiseDefinitionChangedEvent()
		{
			DefinitionChanges++;
		}

		public void AddPairedDevice(string id, DriverEntity device, DeviceUxCategory category)
		{
			device.Category = category;
			_paired[id] = device;
		}

		public void RemovePairedDevice(string id)
		{
			_paired.Remove(id);
		}
	}
}
