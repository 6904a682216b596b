/*
 * Shows a button device to the host: its UI rules as properties, the rules' defaults as its first
 * page, and its press as the "pressed" event.
 */
using System;
using System.Collections.Generic;
using Crestron.DeviceDrivers.EntityModel.Data;
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Compatibility;

namespace SOLNOTEC.SDK.Device {
    public class CPLLCSDKDeviceButton : CPLLCSDKDevice {
        public CPLLCSDKDeviceButton(ICPLLCOwner owner, SOLNOTECButtonDevice button) : base(owner, button) {}

        /// <summary>Applies the defaults of what the page does not prompt for through apply.</summary>
        public void establishAttributes(Func<DataDrivenConfigurationController.ApplyConfigurationAction, string,
            IDictionary<string, DriverEntityValue?>, ConfigurationItemErrors> apply) {
            var settings = _owner.Settings;
            apply(DataDrivenConfigurationController.ApplyConfigurationAction.OnApply, settings.ui,
                new Dictionary<string, DriverEntityValue?> {
                    { "click", new DriverEntityValue(settings.defClick.ToString()) },
                    { "feedback", new DriverEntityValue(settings.defFeedback.ToString()) },
                    { "home", new DriverEntityValue(settings.defHome.ToString()) },
                    { "room", new DriverEntityValue(settings.defRoom.ToString()) },
                    { "tileOnly", new DriverEntityValue(settings.defTileOnly.ToString()) },
                    { "auto", new DriverEntityValue(settings.defAuto) }
                });
        }

        public void establishProperties() {
            _owner.Entity.SetValue("ui", _owner.Settings.ui);
            _owner.Entity.SetValue("screen", _owner.Settings.coverType);
        }

        public void triggerEvent() {
            raise("pressed");
        }
    }
}
