/*
 * Drives a shade network interface over a serial line at 19200 baud, 8 data bits and 1 stop bit.
 * The constructor opens the serial channel and registers a configuration list and 24 preset name
 * and GUID strings. It then wires the shared SOLNOTECMechoShade so that its output goes to the
 * serial port and each device it reports comes back through updatePairedDevice. Incoming serial
 * text is forwarded to it. When a configuration step is applied, a signature built from the list
 * choice and the preset names and GUIDs decides whether a new link is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLNOTEC.Devices;
using Crestron.DeviceDrivers.EntityModel;
using Crestron.DeviceDrivers.SDK;
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.BaseClass;

namespace SOLNOTEC.SDK.MechoShade.MNI
{
	public class Platform : SOLNOTEC.SDK.Platform.CPLLCSDKPlatform
	{
		/// <summary>
		/// Set true after each link and cleared whenever a serial step is applied, so a serial
		/// change forces a relink even when the signature is the same.
		/// </summary>
		bool bSerial = false;
		/// <summary>
		/// Becomes true after the first link and stays true; from then on every applied serial step
		/// also runs applyConfigurationUpdate.
		/// </summary>
		bool bConfig = false;
		SOLNOTECMechoShade _mechotron = new SOLNOTECMechoShade();
		/// <summary>
		/// Signature of the last linked configuration, compared in applyConfigurationUpdate to skip
		/// relinking unchanged settings.
		/// </summary>
		string _mechoConfig = string.Empty;

		/// <summary>
		/// Creates a new instance of the <see cref="Platform"/> class.
		/// </summary>
		/// 
		/// <param name="args">The driver controller creation arguments.</param>
		/// <param name="resources">The driver implementation resources .</param>
		/// 
		/// <exception cref="ArgumentNullException">
		/// If <paramref name="args"/> is null, if <paramref name="args"/> does not contain
		/// the expected tag, or if <paramref name="resources"/> is null.
		/// </exception>
		public Platform(DriverControllerCreationArgs args, DriverImplementationResources resources)
			: base(args, resources, deviceType, Alphanumeric.MNI, Alphanumeric.GUID)
		{
			try
			{
				initSerialDevice();
				initConfigDevices();
			}
			catch (Exception ex)
			{
				onException("Error with initalizing Devices", ex);
			}
		}

		/// <summary>
		/// Choices of the configuration list; an entry's position plus one becomes the list index
		/// passed to Link, so STEP2 gives 1, STEP3 gives 2 and STEP4 gives 3.
		/// </summary>
		static string[] configStep = new string[]
		{
			Alphanumeric.STEP2, Alphanumeric.STEP3, Alphanumeric.STEP4
		};
		
		static SOLNOTECBaseDevice deviceType = new SOLNOTECBaseDevice
		{
			Name = Alphanumeric.NAME,
			URL = Alphanumeric.URL
		};

		public override void Dispose()
		{
			onConsole?.Invoke("Disposing");
			_mechotron.Dispose();
			base.Dispose();
		}

		protected override void handleDebug()
		{
			onConsole?.Invoke("!!! Handle Debug !!!");
			base.handleDebug();
			_mechotron.setConsole(onConsole);
		}
		
		void initSerialDevice()
		{
			onConsole?.Invoke("!!! initSerialDevice !!!");
			beginPlatform();

			establishSerial(SOLNOTECMechoShade.cBaud, 8, 1, Alphanumeric.SERIAL_DELIMITER);
			establishSOLNOTEC();

			// The list defaults to configStep[1], which matches the fallback index 2 used when no
			// valid entry is read back.
			configSU.addList(Alphanumeric.LIST_CONFIG, Alphanumeric.LIST_CONFIG_NAME, 
				Alphanumeric.LIST_CONFIG_PROMPT, configStep[1], configStep);

			// Presets are numbered 1 to 24. Each gets a name entry and a GUID entry, keyed by
			// getPresetName and getPresetGUID, the same helpers getPreset reads back with.
			for (int i = 1; i <= 24; i++)
			{
				configSU.addString(getPresetName(i), string.Format(Alphanumeric.PRESET_PROMPT, i),
					string.Format(Alphanumeric.PRESET_NAME, i), "");
				configSU.addString(getPresetGUID(i), string.Format(Alphanumeric.PRESET_GUID, i),
					string.Format(Alphanumeric.PRESET_GUID_NAME, i), "");
			}

			endPlatform();
		}
		
		static string getPresetName(int i)
		{
			return string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_NAME, i);
		}
		
		static string getPresetGUID(int i)
		{
			return string.Format(Alphanumeric.PRESET, Alphanumeric.PRESET_GUID, i);
		}

		void initConfigDevices()
		{
			onConsole?.Invoke("!!! initConfigDevices !!!");
			_mechotron.onConsole = onConsole;
			_mechotron.onException = onException;
			_mechotron.onError = onError;
			_mechotron.onAdd = updatePairedDevice;
			_mechotron.onSend = sendToSerial;
		}

		protected override void serialReceived(object sender, Crestron.DeviceDrivers.SDK.Events.GenericEventArgs<string> e)
		{
			onConsole?.Invoke("!!! serialReceived !!!");
			base.serialReceived(sender, e);
			// A null event or null data reaches the shade handler as an empty string.
			_mechotron.received(e?.Data ?? string.Empty);
		}

		protected override Crestron.DeviceDrivers.SDK.EntityModel.ConfigurationItemErrors ApplyConfigurationItems(
			Crestron.DeviceDrivers.SDK.EntityModel.DataDrivenConfigurationController.ApplyConfigurationAction action,
			string stepId, System.Collections.Generic.IDictionary<string, Crestron.DeviceDrivers.EntityModel.Data.DriverEntityValue?> values)
		{
			onConsole?.Invoke($"!!! Apply {Alphanumeric.MNI} Config Items: {action} {stepId} !!!");

			try
			{
				// This step returns null before the base class processes the values.
				if (stepId == Alphanumeric.STEPBF)
				{
					return null;
				}
				base.ApplyConfigurationItems(action, stepId, values);
				
				// if there are errors to display quit out
				if (onRaiseProcessedErrors().Count > 0)
				{
					// With errors pending, neither the serial channel nor the link is touched.
					return handleApplyConfigurationItemsReturn();
				}

				// if it is a serial page then set the serial channel
				bool serial = isSerialStep(action, stepId);
				if (serial)
				{
					// Clearing bSerial lets the next update relink even if the signature has not
					// changed.
					setSerialChannel();
					bSerial = false;
				}

				// update on apply, on more from the configuration step, or on a serial step once configured
				if (action == DataDrivenConfigurationController.ApplyConfigurationAction.OnApply
					|| (action == DataDrivenConfigurationController.ApplyConfigurationAction.OnMore
					&& stepId == Alphanumeric.STEP2)
					|| (serial && bConfig))
				{
					applyConfigurationUpdate();
				}
			}
			catch (Exception ex)
			{
				onException("Exception processing Configuration Options", ex);
			}
			return handleApplyConfigurationItemsReturn();
		}

		void applyConfigurationUpdate()
		{
			onConsole?.Invoke("!!! applyConfigurationUpdate !!!");
			
			var presets = Enumerable.Range(1, 24).Select(getPreset).ToList();
			// IndexOf gives -1 for a value not in configStep, which becomes 0 and then falls back
			// to 2. Example: STEP4 sits at index 2, so listIndex is 3.
			var listIndex = Array.IndexOf(configStep, configSU.getString(Alphanumeric.LIST_CONFIG)) + 1;
			if (listIndex < 1)
			{
				listIndex = 2;
			}

			// The list index and the trimmed preset names and GUIDs form the signature. Example:
			// index 2 with presets "Open" at 1.2.3 and "Close" at 1.2.4 and the rest empty gives
			// "2Open=1.2.3;Close=1.2.4;=;" and so on.
			var config = $"{listIndex}{string.Join("", presets.Select(item => item.Key + "=" + item.Value + ";"))}";

			if (bSerial && config == _mechoConfig)
			{
				return;
			}

			bSerial = true;
			bConfig = true;
			_mechoConfig = config;
			// Link receives all 24 pairs in preset order, empty ones included.
			_mechotron.Link(presets, listIndex);
			onEnd();
		}

		void updatePairedDevice(SOLNOTECBaseDevice device)
		{
			onConsole?.Invoke("Updating Paired Device: " + device.ID + " " + device.Name);
			try
			{
				if (filterPairedDevice(device))
				{
					return;
				}

				// Only MechoNetShade devices get an adapter; any other reported device is ignored.
				if (!(device is MechoNetShade shade))
				{
					return;
				}

				var adapter = new SOLNOTEC.SDK.Platform.CPLLCSDKPairedShade(this, shade, isTesting, true, shade.hasPosition);

				establishPairedDevice(adapter, device, deviceUxCategory: adapter.UxCategory);
			}
			catch (Exception ex)
			{
				onException("Unable to Establish Mechotron Paired Device", ex);
			}
		}
		
		protected override SOLNOTEC.SDK.Platform.Interfaces.IPlatformExtension pairAgain(
			SOLNOTEC.SDK.Platform.Interfaces.IPlatformExtension old, SOLNOTEC.BaseClass.SOLNOTECBaseDevice device)
		{
			onConsole?.Invoke("RePairing Device Controlled By Platform - " + device?.ID);
			
			// check to see that the old was a Mechotron and the new device is a Mechotron
			if (old is SOLNOTEC.SDK.Platform.CPLLCSDKPairedShade && device is MechoNetShade basicShade)
			{
				return new SOLNOTEC.SDK.Platform.CPLLCSDKPairedShade(this, basicShade, isTesting, true, basicShade.hasPosition);	
			}
			
			// if the old was not a Mechotron or the new device was not a Mechotron then do what the standard thing to do
			return  base.pairAgain(old, device);
		}

		void sendToSerial(string data)
		{
			sendSerial(data);
		}

		KeyValuePair<string, string> getPreset(int index)
		{
			// A missing setting reads as an empty string, and surrounding spaces are trimmed from
			// both the name and the GUID.
			var key = (configSU.getString(getPresetName(index)) ?? string.Empty).Trim();
			var guid = (configSU.getString(getPresetGUID(index)) ?? string.Empty).Trim();
			return new KeyValuePair<string, string>(key, guid);
		}
	}
}
