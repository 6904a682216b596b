/*
 * Adapts a relay device as a paired binary sensor, holding the device and its SDK relay object
 * together. Link names the adapter and hooks the SDK object's output before linking. Configuration
 * pages pass through applyPaired to applyPairedDevice, which applies the page, shows the display
 * and then raises onApplied. Update and UI refresh calls go straight to the SDK object.
 */
using System;
using System.Collections.Generic;
using Crestron.DeviceDrivers.SDK;
using Crestron.DeviceDrivers.SDK.EntityModel;
using Crestron.DeviceDrivers.SDK.Events;
using Crestron.DeviceDrivers.EntityModel.Data;
using SOLNOTEC.SDK.Platform;
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Device;
using SOLNOTEC.SDK.Definitions;

namespace SOLNOTEC.SDK.Platform
{
	public class CPLLCSDKPairedBinarySensor : CPLLCSDKPlatformExtension
	{
		SOLNOTECRelayDevice _sensor = null;
		CPLLCSDKDeviceRelay _relaySensor = null;
		public Action<CPLLCSDKPairedBinarySensor> onApplied;

		#region Properities
		SOLNOTECRelayDevice Sensor_get()
		{
			return _sensor;
		}

		void Sensor_set(SOLNOTECRelayDevice value)
		{
			_sensor = value;
		}

		CPLLCSDKDeviceRelay SensorSDK_get()
		{
			return _relaySensor;
		}

		void SensorSDK_set(CPLLCSDKDeviceRelay value)
		{
			_relaySensor = value;
		}

		/// <summary>
		/// Read-only view of the relay currently wrapped; updateDevice replaces it.
		/// </summary>
		public SOLNOTECRelayDevice Sensor { get => Sensor_get(); }
		#endregion

		public CPLLCSDKPairedBinarySensor(CPLLCSDKPlatform owner, SOLNOTECRelayDevice device, bool testing = false)
			: base(owner, device.ID)
		{
			Device = device;
			Sensor_set(device);
			Base = this;
			Entity = this;
			isTesting = testing;
			Settings.isTesting = testing;
			UxCategory = DeviceUxCategory.Sensor;
			SensorSDK_set(new CPLLCSDKDeviceRelay(Base, Sensor_get()));
			disposeWrapper = () => SensorSDK_get()?.Dispose();
		}

		#region Overrides
		public override string ToString()
		{
			return $"Paired device for {Sensor_get().Name}";
		}

		public override void updateDevice(SOLNOTECBaseDevice device)
		{
			onConsole?.Invoke("Paired device " + Sensor_get().Name + " Updating Device:");
			// The cast throws if the device is not a relay device.
			Sensor_set((SOLNOTECRelayDevice)device);
		}

		public override void Link()
		{
			onConsole?.Invoke($"CPLLCSDKPairedBinarySensor:Link {Sensor_get().Name} testing {isTesting}");
			_name = Sensor_get().Name;
			SensorSDK_get().onConsole = toConsole;
			SensorSDK_get().onException = onException;
			SensorSDK_get().Link();
		}

		protected override Crestron.DeviceDrivers.SDK.EntityModel.ConfigurationItemErrors ApplyConfigurationItems(
			Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction action,
			string stepId, IDictionary<string, DriverEntityValue?> values)
		{
			return applyPaired(Sensor_get(), action, stepId, values, applyPairedDevice);
		}

		public override void Update()
		{
			SensorSDK_get().update();
		}

		public override void onInitialize()
		{
			SensorSDK_get().updateUIInitialize();
		}

		public override void onUpdate()
		{
			SensorSDK_get().updateUI();
		}

		#endregion
		public bool deviceEvent(string name)
		{
			onConsole?.Invoke("Paired device " + Sensor_get().Name + " triggering " + name);
			// Returns false when no SDK relay object is set, otherwise that object's result for
			// the named event.
			return SensorSDK_get()?.deviceEvent(name) ?? false;
		}

		void applyPairedDevice()
		{
			// Unlike the appliance adapter, the page is applied with the device and a true flag,
			// and the display is shown before onApplied fires.
			applyPage(SensorSDK_get(), Sensor_get(), true);
			showDisplay();

			onApplied?.Invoke(this);
		}
	}
}
