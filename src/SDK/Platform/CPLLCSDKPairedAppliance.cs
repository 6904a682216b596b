/*
 * Adapts an appliance device to the platform as a paired extension that keeps the device and its
 * SDK counterpart side by side. Link copies the device name and routes the SDK object's console
 * and exception output before linking it. Configuration goes through applyPaired, whose callback
 * applies the page and then notifies onApplied. Update and UI refresh calls are passed straight to
 * the SDK object.
 */
using System;
using System.Collections.Generic;
using Crestron.DeviceDrivers.SDK.Events;
using Crestron.DeviceDrivers.SDK.EntityModel;
using Crestron.DeviceDrivers.EntityModel.Data;
using SOLNOTEC.SDK.Platform;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Device;
using SOLNOTEC.SDK.Definitions;

namespace SOLNOTEC.SDK.Platform
{
    public class CPLLCSDKPairedAppliance : CPLLCSDKPlatformExtension
    {
        SOLNOTECApplianceDevice _appliance = null;
		CPLLCSDKDeviceAppliance _applianceSDK = null;
		/// <summary>
		/// Raised with this adapter after each applied configuration page.
		/// </summary>
		public Action<CPLLCSDKPairedAppliance> onApplied;

        #region Properities

        SOLNOTECApplianceDevice Appliance_get()
        {
            return _appliance;
        }
        
        void Appliance_set(SOLNOTECApplianceDevice value)
        {
            _appliance = value;
        }

		CPLLCSDKDeviceAppliance ApplianceSDK_get()
		{
			return _applianceSDK;
		}

		void ApplianceSDK_set(CPLLCSDKDeviceAppliance value)
		{
			_applianceSDK = value;
		}
		#endregion

		public CPLLCSDKPairedAppliance(CPLLCSDKPlatform owner, SOLNOTECApplianceDevice device, bool testing = false)
			: base(owner, device.ID)
		{
			Device = device;
			Appliance_set(device);
			Base = this;
			Entity = this;
			isTesting = testing;
			Settings.isTesting = testing;
			UxCategory = DeviceUxCategory.Appliance;
			ApplianceSDK_set(new CPLLCSDKDeviceAppliance(Base, Appliance_get()));
			disposeWrapper = () => ApplianceSDK_get()?.Dispose();
		}

        #region Overrides
        public override string ToString()
        {
			return $"Paired device for {Appliance_get().Name}";
		}

        public override void updateDevice(SOLNOTECBaseDevice device)
        {
            onConsole?.Invoke("Paired device " + Appliance_get().Name + " Updating Device:");
            // The cast throws if the device is not an appliance device.
            Appliance_set((SOLNOTECApplianceDevice)device);
        }
        
        public override void Link()
        {
            onConsole?.Invoke($"CPLLCSDKPairedAppliance:Link {Appliance_get().Name} testing {isTesting}");
            _name = Appliance_get().Name;
            // Output is hooked before Link is called, so any messages raised during linking are
            // already routed.
            ApplianceSDK_get().onConsole = toConsole;
			ApplianceSDK_get().onException = onException;
			ApplianceSDK_get().Link();
        }

        protected override Crestron.DeviceDrivers.SDK.EntityModel.ConfigurationItemErrors ApplyConfigurationItems(
            Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction action,
            string stepId, IDictionary<string, DriverEntityValue?> values)
        {
            return applyPaired(Appliance_get(), action, stepId, values, applyPairedDevice);
        }

        public override void Update()
        {
			ApplianceSDK_get().update();
        }

		public override void onInitialize()
		{
			ApplianceSDK_get().updateUIInitialize();
		}

		public override void onUpdate()
        {
			ApplianceSDK_get().updateUI();
        }

		public bool alert(string name)
		{
			onConsole?.Invoke("Paired device " + Appliance_get().Name + " alert " + name);
			// Returns whatever the SDK object reports for the named alert.
			return ApplianceSDK_get().alert(name);
		}
		#endregion
		void applyPairedDevice()
		{
			// The page is applied before onApplied fires, so listeners see the applied state.
			applyPage(ApplianceSDK_get());

			onApplied?.Invoke(this);
		}
    }
}
