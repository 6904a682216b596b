/*
 * Adapts a device that exposes a list of buttons to the platform. Presses from the platform call
 * onButtonPress, which hands the index and that button's values to the device. press and
 * pressedAtDevice pass an index the other way, to the SDK list object. Button items can arrive at
 * any time through setItems, but the SDK definition is rebuilt only after the first applied
 * configuration page has set isInitialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLNOTEC.SDK.Device;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Definitions;
using Crestron.DeviceDrivers.SDK;
using Crestron.DeviceDrivers.SDK.EntityModel;
using Crestron.DeviceDrivers.EntityModel.Data;

namespace SOLNOTEC.SDK.Platform
{
	public class CPLLCSDKPairedButtonList : CPLLCSDKPlatformExtension
	{
		private SOLNOTECListButtonsDevice _list = null;
		private CPLLCSDKDeviceButtonList _listSDK = null;
		private List<string[]> _buttons = null;
		/// <summary>
		/// Becomes true once applyPairedDevice has run and is never reset here; volatile makes each
		/// read see the latest write across threads.
		/// </summary>
		private volatile bool isInitialized = false;

		#region Attributes
		/// <summary>
		/// Chains to the eight-argument constructor with BUTTON_DEVICE, two nulls, 10 and a
		/// trailing null, passing testing through.
		/// </summary>
		public CPLLCSDKPairedButtonList(CPLLCSDKPlatform owner, SOLNOTECListButtonsDevice device, bool testing = false)
			: this(owner, device, Kernel.BUTTON_DEVICE, null, null, 10, testing, null)
		{
		}

		/// <summary>
		/// An empty coverType falls back to the ui and an empty textClose to the coverType, as the
		/// button does; a null module is the button's.
		/// </summary>
		public CPLLCSDKPairedButtonList(CPLLCSDKPlatform owner, SOLNOTECListButtonsDevice device, string ui,
			string coverType, string textClose, int number, bool testing, string module)
			: base(owner, device.ID)
		{
			Device = device;
			List_set(device);
			Base = this;
			Entity = this;
			disposeWrapper = () => listSDK_get()?.Dispose();
			_module = module ?? Alphanumeric.BUTTON;

			isTesting = testing;
			Settings.isTesting = testing;

			UxCategory = DeviceUxCategory.Sensor;
			Settings.ui = ui;
			Settings.isDevice = true;
			Settings.coverType = string.IsNullOrEmpty(coverType) ? ui : coverType;
			Settings.textClose = string.IsNullOrEmpty(textClose) ? Settings.coverType : textClose;
			Settings.hasActions = true;
			Settings.hasEvents = true;

			listSDK_set(new CPLLCSDKDeviceButtonList(Base, List_get(), ui, number));
		}
		#endregion

		#region Overrides

		#region Properties
		private SOLNOTECListButtonsDevice List_get()
		{
			return _list;
		}

		private void List_set(SOLNOTECListButtonsDevice value)
		{
			_list = value;
		}

		private CPLLCSDKDeviceButtonList listSDK_get()
		{
			return _listSDK;
		}

		private void listSDK_set(CPLLCSDKDeviceButtonList value)
		{
			_listSDK = value;
		}

		private List<string[]> getButtons()
		{
			return _buttons;
		}

		private void setButtons(List<string[]> value)
		{
			_buttons = value;
		}
		#endregion

		public override string ToString()
		{
			return $"Paired device for {List_get().Name}";
		}

		public override void updateDevice(SOLNOTECBaseDevice device)
		{
			onConsole?.Invoke("Paired device " + List_get().Name + " Updating Device:");
			List_set((SOLNOTECListButtonsDevice)device);
		}

		public override void Link()
		{
			onConsole?.Invoke($"CPLLCSDKPairedButtonList:Link {List_get().Name} testing {isTesting}");
			_name = List_get().Name;
			listSDK_get().onConsole = toConsole;
			listSDK_get().onException = onException;
			listSDK_get().onButtonPressed = onButtonPress;
			listSDK_get().Link();
		}

		void onButtonPress(int index)
		{
			onConsole?.Invoke(($"CPLLCSDKPairedButtonList:onButtonPress {List_get().Name} index {index}"));
			// The values are fetched from the SDK object for the same index at press time.
			List_get().setPress(index, listSDK_get().getValues(index));
		}

		public void press(int index)
		{
			onConsole?.Invoke(($"CPLLCSDKPairedButtonList:press {List_get().Name} index {index}"));
			listSDK_get().press(index);
		}

		public void setItems(IEnumerable<string[]> items)
		{
			onConsole?.Invoke(($"CPLLCSDKPairedButtonList:setItems {List_get().Name} {isInitialized}"));
			try
			{
				// A null list is ignored, and the previous items stay in place.
				if (items == null)
				{
					return;
				}

				setButtons(items.ToList());
				// Items are stored and passed on even before initialization, so they are in place
				// when the page is first applied.
				listSDK_get().setItems(getButtons());

				if (!isInitialized)
				{
					return;
				}

				// After initialization, a new item list rebuilds attributes, actions, events and
				// UI in this order, and the adapter then announces the changed definition.
				listSDK_get().RetrieveAttributes();
				listSDK_get().establishActions();
				listSDK_get().establishEvents();
				listSDK_get().updateUI();

				RaiseDefinitionChangedEvent();
			}
			catch (Exception ex)
			{
				// Any failure while storing or rebuilding is reported and not rethrown.
				onException("Paired device " + List_get().Name + " set buttons Failed", ex);
			}
		}

		public void pressedAtDevice(int index)
		{
			onConsole?.Invoke(($"CPLLCSDKPairedButtonList:pressedAtDevice {List_get().Name} index {index}"));
			listSDK_get().pressedAtDevice(index);
		}

		protected override Crestron.DeviceDrivers.SDK.EntityModel.ConfigurationItemErrors ApplyConfigurationItems(
			Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction action,
			string stepId, IDictionary<string, DriverEntityValue?> values)
		{
			return applyPaired(List_get(), action, stepId, values, applyPairedDevice);
		}

		public override void onInitialize()
		{
			listSDK_get().updateUIInitialize();
		}

		public override void onUpdate()
		{
			listSDK_get().updateUI();
		}
		#endregion

		void applyPairedDevice()
		{
			// Follows the same rebuild sequence as setItems, but ends with handleInitialization
			// instead of updateUI.
			listSDK_get().RetrieveAttributes();
			listSDK_get().establishActions();
			listSDK_get().establishEvents();
			listSDK_get().handleInitialization();

			// Set only after the SDK object is initialized, so later setItems calls rebuild the
			// definition.
			isInitialized = true;

			RaiseDefinitionChangedEvent();
			onEnd();
		}
	}
}
