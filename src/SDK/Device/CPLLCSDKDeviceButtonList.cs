/*
 * Shows a list device's buttons to the host. setItems keeps the items; RetrieveAttributes puts
 * them on the UI list, whose entries establishActions makes host commands (each calls
 * onButtonPressed with its index) and establishEvents makes events. press shows a press to the
 * host, pressedAtDevice raises the entry's event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Compatibility;
using SOLNOTEC.SDK.Extension;
using SOLNOTEC.SDK.Platform;

namespace SOLNOTEC.SDK.Device {
    public class CPLLCSDKDeviceButtonList : CPLLCSDKDevice {
        protected CPLLCSDKExtensionUIButtonList _list;
        List<string[]> _items = new List<string[]>();
        string[] _events = new string[0];

        /// <summary>The host pressed the entry of this index.</summary>
        public Action<int> onButtonPressed;

        public CPLLCSDKDeviceButtonList(ICPLLCOwner owner, SOLNOTECListButtonsDevice device, string item, int number = 10) : base(owner, device) {
            _list = newList(item, number);
        }

        protected virtual CPLLCSDKExtensionUIButtonList newList(string item, int number) {
            return new CPLLCSDKExtensionUIButtonList(getEntity(), getSettings().coverType, 100, item, number);
        }

        protected SOLNOTECBaseDevice getDevice() {
            return _device;
        }

        protected DriverEntity getEntity() {
            return _owner.Entity;
        }

        protected CPLLCSDKSettings getSettings() {
            return _owner.Settings;
        }

        public string[] getValues(int index) {
            return _list.values(index);
        }

        public void setItems(List<string[]> items) {
            _items = items;
        }

        public void RetrieveAttributes() {
            _list.setItems(_items);
        }

        public void establishActions() {
            for (int i = 0; i < _list.number; i++) {
                int index = i;
                if (i < _list.count) {
                    _owner.Entity.AddCommand(_list.name(i), () => {
                        try {
                            onButtonPressed?.Invoke(index);
                        } catch (Exception e) {
                            onException?.Invoke($"SOLNOTEC.SDK.Device[{_device.Name}].pressed({index})", e);
                        }
                    });
                } else {
                    _owner.Entity.RemoveCommand(_list.name(i));
                }
            }
        }

        public void establishEvents() {
            _events = Enumerable.Range(0, _list.count).Select(_list.name).ToArray();
        }

        public void handleInitialization() {
            updateUIInitialize();
        }

        /// <summary>Shows each entry's first value under its name.</summary>
        public override void updateUI() {
            base.updateUI();
            for (int i = 0; i < _list.count; i++) {
                _owner.Entity.SetValue(_list.name(i), _list.values(i).FirstOrDefault());
            }
        }

        public void press(int index) {
            onConsole?.Invoke($"SOLNOTEC.SDK.Device[{_device.Name}].press({index})");
            _owner.Entity.SetValue("pressed", index);
        }

        public void pressedAtDevice(int index) {
            if (index >= 0 && index < _events.Length) {
                raise(_events[index]);
            }
        }
    }
}
