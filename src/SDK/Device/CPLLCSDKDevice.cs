/*
 * Base of the SDK objects that show a device to the host through its owner's entity. Link starts
 * it and shows all of it; updateUI shows what changes; raise hands an event to the host while it
 * is linked and tells whether it did. Dispose releases it, so nothing more is raised.
 */
using System;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Compatibility;

namespace SOLNOTEC.SDK.Device {
    public class CPLLCSDKDevice : IDisposable {
        protected readonly ICPLLCOwner _owner;
        protected readonly SOLNOTECBaseDevice _device;
        bool _linked;

        public Action<string> onConsole;
        public Action<string, Exception> onException;

        public CPLLCSDKDevice(ICPLLCOwner owner, SOLNOTECBaseDevice device) {
            _owner = owner;
            _device = device;
        }

        public virtual void Link() {
            onConsole?.Invoke($"SOLNOTEC.SDK.Device[{_device.Name}].Link");
            _linked = true;
            updateUIInitialize();
        }

        /// <summary>Polls the device, then shows it.</summary>
        public void update() {
            _device.pollingUpdate();
            updateUI();
        }

        public virtual void updateUI() {
            _owner.Entity.SetValue("available", _device.isAvailable);
        }

        public virtual void updateUIInitialize() {
            _owner.Entity.SetValue("name", _device.Name);
            updateUI();
        }

        protected bool raise(string name) {
            onConsole?.Invoke($"SOLNOTEC.SDK.Device[{_device.Name}].raise({name}) linked {_linked}");
            if (!_linked) {
                return false;
            }
            _owner.Entity.RaiseEvent(name);
            return true;
        }

        public virtual void Dispose() {
            _linked = false;
        }
    }

    public class CPLLCSDKDeviceAppliance : CPLLCSDKDevice {
        public CPLLCSDKDeviceAppliance(ICPLLCOwner owner, SOLNOTECApplianceDevice device) : base(owner, device) {}

        /// <summary>Raises the named alert; false while not linked.</summary>
        public bool alert(string name) {
            return raise(name);
        }
    }

    public class CPLLCSDKDeviceRelay : CPLLCSDKDevice {
        public CPLLCSDKDeviceRelay(ICPLLCOwner owner, SOLNOTECRelayDevice device) : base(owner, device) {}

        public override void updateUI() {
            base.updateUI();
            _owner.Entity.SetValue("on", ((SOLNOTECRelayDevice)_device).isOn);
        }

        /// <summary>Raises the named event; false while not linked.</summary>
        public bool deviceEvent(string name) {
            return raise(name);
        }
    }
}
