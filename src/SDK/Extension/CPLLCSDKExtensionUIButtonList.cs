/*
 * A numbered list of entries on the host's UI. Entry i is named by its item and join, join + i;
 * at most number of the items are entries.
 */
using System;
using System.Collections.Generic;
using Crestron.DeviceDrivers.SDK.EntityModel;

namespace SOLNOTEC.SDK.Extension {
    public class CPLLCSDKExtensionUIButtonList {
        protected readonly DriverEntity _entity;
        /// <summary>Screen class of the list.</summary>
        protected readonly string _type;
        readonly int _join;
        readonly string _item;
        List<string[]> _items = new List<string[]>();

        public CPLLCSDKExtensionUIButtonList(DriverEntity entity, string type, int join, string item, int number) {
            _entity = entity;
            _type = type;
            _join = join;
            _item = item;
            this.number = number;
        }

        public int number { get; }

        public int count {
            get { return Math.Min(_items.Count, number); }
        }

        public string name(int index) {
            return _item + (_join + index);
        }

        /// <summary>The entry's item; empty if there is no such entry.</summary>
        public string[] values(int index) {
            return index >= 0 && index < count ? _items[index] : new string[0];
        }

        public void setItems(List<string[]> items) {
            _items = items;
        }
    }
}
