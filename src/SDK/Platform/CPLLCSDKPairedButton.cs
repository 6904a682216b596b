/*
 * Adapts a button device to the platform as a paired tile in the sensor category. The constructor
 * fills the shared Settings with the button's UI rules and creates the SDK button object. It also
 * registers this adapter's ApplyConfigurationItems with that object, so configuration applied
 * there comes back through applyPaired and applyPairedDevice. Link routes console and exception
 * output before linking, Trigger fires the button event, and disposal releases the SDK object.
 */
using System.Collections.Generic;
using SOLNOTEC.SDK.Device;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Definitions;
using Crestron.DeviceDrivers.SDK.EntityModel;
using Crestron.DeviceDrivers.EntityModel.Data;

namespace SOLNOTEC.SDK.Platform
{
    public class CPLLCSDKPairedButton : CPLLCSDKPlatformExtension
    {
        SOLNOTECButtonDevice _button = null;
		CPLLCSDKDeviceButton _buttonSDK = null;

        #region Properities

        SOLNOTECButtonDevice Button_get()
        {
            return _button;
        }
        
        void Button_set(SOLNOTECButtonDevice value)
        {
            _button = value;
        }

		CPLLCSDKDeviceButton buttonSDK_get()
		{
			return _buttonSDK;
		}

		void buttonSDK_set(CPLLCSDKDeviceButton value)
		{
			_buttonSDK = value;
		}
		#endregion

		// Simple SDK Device - see CPLLCSDKPlatform.cs
		public CPLLCSDKPairedButton(CPLLCSDKPlatform owner, SOLNOTECButtonDevice device, bool testing = false)
			: base(owner, device.ID)
		{
			Device = device;
			Button_set(device);

			// The adapter serves as both its own base and its own entity, and the SDK button
			// object receives it through Base below.
			Base = this;
			Entity = this;

			// Points disposal of the wrapper at disposeSDKDevice, which releases the SDK button
			// object.
			disposeWrapper = disposeSDKDevice;

			_module = Alphanumeric.BUTTON;

			// testing
			isTesting = testing;
			Settings.isTesting = testing;

			// define the inital UX gui
			UxCategory = DeviceUxCategory.Sensor;
			Settings.ui = Kernel.BUTTON_DEVICE;
			Settings.isDevice = true;

			// define screen class
			Settings.coverType = string.IsNullOrEmpty(Settings.coverType) ? Kernel.BUTTON_DEVICE : Settings.coverType;

			// configurable targets and actions for drivers and op configs
			Settings.textClose = Settings.coverType;

			// Of the prompts, only the screen prompt is offered; click, fields, pin, auto,
			// feedback, tile-only, polling and icons stay hidden.
			Settings.promptScreen = true;
			Settings.promptClick = false;
			Settings.promptFields = false;
			Settings.promptPin = false;
			Settings.promptAuto = false;
			Settings.promptFeedback = false;
			Settings.promptTileOnly = false;
			Settings.promptPolling = false;
			Settings.promptIcons = false;

			Settings.defClick = true;
			Settings.defFeedback = false;
			Settings.defHome = false;
			Settings.defRoom = true;
			Settings.defTileOnly = true;
			Settings.defAuto = Kernel.OP_HIDDEN;

			Settings.hasActions = true;
			Settings.hasEvents = true;
			Settings.hasClick = true;
			Settings.hasTileOnly = true;
			Settings.hasPin = false;

			// The SDK object is created only after Settings are complete and Base is set, since it
			// takes Base and the stored button.
			buttonSDK_set(new CPLLCSDKDeviceButton(Base, Button_get()));

			// establish the auto generated properties and add the config to
			// the SDK Entity Prop built not the configuration controller in the platform
			buttonSDK_get().establishAttributes(ApplyConfigurationItems);
			buttonSDK_get().establishProperties();
		}
		#region Overrides
		public override string ToString()
		{
			return $"Paired device for {Button_get().Name}";
		}

		public override void updateDevice(SOLNOTECBaseDevice device)
        {
            onConsole?.Invoke("Paired device " + Button_get().Name + " Updating Device:");
            // The cast throws if the device is not a button device.
            Button_set((SOLNOTECButtonDevice)device);
        }
        
        public override void Link()
        {
            onConsole?.Invoke($"{Alphanumeric.BUTTON}:Link {Button_get().Name} testing {isTesting}");
            _name = Button_get().Name;
            buttonSDK_get().onConsole = toConsole;
			buttonSDK_get().onException = onException;
			buttonSDK_get().Link();
        }

		public override void Trigger(string user)
		{
			onConsole?.Invoke("Paired device " + Button_get().Name + " triggering " + user);

			// The user name is only logged; the event fires the same way for every caller.
			buttonSDK_get().triggerEvent();
		}

		protected override Crestron.DeviceDrivers.SDK.EntityModel.ConfigurationItemErrors ApplyConfigurationItems(
            Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction action,
            string stepId, IDictionary<string, DriverEntityValue?> values)
        {
			return applyPaired(Button_get(), action, stepId, values, applyPairedDevice);
		}

		public override void onInitialize()
		{
			buttonSDK_get().updateUIInitialize();
		}

		public override void onUpdate()
        {
			buttonSDK_get().updateUI();
        }
		#endregion
		void disposeSDKDevice()
		{
			// Does nothing when no SDK button object exists.
			buttonSDK_get()?.Dispose();
		}

		void applyPairedDevice()
		{
			applyPage(buttonSDK_get(), Button_get());
		}
	}
}
