/*
 * Base of a driver the processor's host creates. It holds the driver's setup definition (the
 * serial settings and configSU, whose values the setup pages apply), the serial channel the host
 * hands over, the debug switch, the errors of the page being applied and the paired devices the
 * driver gives the host. Serial text is framed at the delimiter before serialReceived sees it.
 */
using System;
using System.Collections.Generic;
using Crestron.DeviceDrivers.EntityModel.Data;
using Crestron.DeviceDrivers.SDK;
using Crestron.DeviceDrivers.SDK.EntityModel;
using Crestron.DeviceDrivers.SDK.Events;
using Crestron.SimplSharp;
using SOLNOTEC.BaseClass;
using SOLNOTEC.License;
using SOLNOTEC.SDK.Platform.Interfaces;

namespace SOLNOTEC.SDK.Platform
{
	public class CPLLCSDKPlatform : DriverEntity, IDisposable
	{
		/// <summary>The id of the serial setup step.</summary>
		public const string SERIAL_STEP = "serial";

		/// <summary>Trace messages; the debug log while debugging is on.</summary>
		public Action<string> onConsole;
		protected bool isTesting = false;
		protected CPLLCSDKSetUp configSU;

		readonly DriverImplementationResources _resources;
		readonly string _name;
		readonly List<string> _errors = new List<string>();
		readonly Dictionary<string, IPlatformExtension> _paired = new Dictionary<string, IPlatformExtension>();
		SOLNOTECDebugSwitch _debug;
		ComPort _port;
		string _received = string.Empty;
		readonly object _receiving = new object();

		/// <exception cref="ArgumentNullException">If args or resources is null.</exception>
		public CPLLCSDKPlatform(DriverControllerCreationArgs args, DriverImplementationResources resources,
			SOLNOTECBaseDevice deviceType, string name, string guid)
		{
			if (args == null)
			{
				throw new ArgumentNullException(nameof(args));
			}
			_resources = resources ?? throw new ArgumentNullException(nameof(resources));
			_name = name;
			SetValue("name", deviceType.Name);
			SetValue("url", deviceType.URL);
			SetValue("guid", guid);
		}

		public long serialBaud { get; private set; }
		public int serialDataBits { get; private set; }
		public int serialStopBits { get; private set; }
		public string serialDelimiter { get; private set; }

		protected internal void onException(string message, Exception ex)
		{
			CrestronConsole.PrintLine($"{_name}: {message}: {ex}");
		}

		/// <summary>An error of the page being applied; the host gets it with the apply's return.</summary>
		protected internal void onError(string message)
		{
			onConsole?.Invoke($"CPLLCSDKPlatform: error {message}");
			lock (_errors)
			{
				_errors.Add(message);
			}
		}

		/// <summary>The driver reported all its devices.</summary>
		protected internal void onEnd()
		{
			onConsole?.Invoke($"CPLLCSDKPlatform: end, {_paired.Count} paired devices");
			RaiseDefinitionChangedEvent();
		}

		/// <summary>Starts a new setup definition.</summary>
		protected void beginPlatform()
		{
			configSU = new CPLLCSDKSetUp();
		}

		/// <summary>The setup definition is complete: the host reads it again.</summary>
		protected void endPlatform()
		{
			RaiseDefinitionChangedEvent();
		}

		protected void establishSerial(long baud, int dataBits, int stopBits, string delimiter)
		{
			serialBaud = baud;
			serialDataBits = dataBits;
			serialStopBits = stopBits;
			serialDelimiter = delimiter;
		}

		/// <summary>Makes and starts the debug switch; each change goes to handleDebug.</summary>
		protected void establishSOLNOTEC()
		{
			_debug = new SOLNOTECDebugSwitch(GetType().Assembly, _name, false);
			_debug.onException = onException;
			_debug.onChanged = (on) => handleDebug();
			_debug.Start();
		}

		/// <summary>Points onConsole at the debug log while debugging is on.</summary>
		protected virtual void handleDebug()
		{
			onConsole = _debug?.isOn == true ? _debug.Log : (Action<string>)null;
		}

		/// <summary>Processes the page's values into configSU; the driver builds the return.</summary>
		protected override ConfigurationItemErrors ApplyConfigurationItems(
			DataDrivenConfigurationController.ApplyConfigurationAction action,
			string stepId, IDictionary<string, DriverEntityValue?> values)
		{
			onConsole?.Invoke($"CPLLCSDKPlatform: apply {action} {stepId}");
			configSU.apply(values, onError);
			return null;
		}

		/// <summary>The errors so far.</summary>
		protected List<string> onRaiseProcessedErrors()
		{
			lock (_errors)
			{
				return new List<string>(_errors);
			}
		}

		/// <summary>The errors so far for the host; they are cleared.</summary>
		protected ConfigurationItemErrors handleApplyConfigurationItemsReturn()
		{
			var errors = new ConfigurationItemErrors();
			lock (_errors)
			{
				errors.Errors.AddRange(_errors);
				_errors.Clear();
			}
			return errors;
		}

		protected bool isSerialStep(DataDrivenConfigurationController.ApplyConfigurationAction action, string stepId)
		{
			return stepId == SERIAL_STEP;
		}

		/// <summary>Opens the port the host handed over with the serial settings and listens to it.</summary>
		protected void setSerialChannel()
		{
			closeSerial();
			var port = _resources.Serial;
			onConsole?.Invoke($"CPLLCSDKPlatform: serial channel {port != null}");
			if (port == null)
			{
				return;
			}
			port.Open(serialBaud, serialDataBits, serialStopBits);
			port.DataReceived += serialData;
			_port = port;
		}

		void closeSerial()
		{
			if (_port != null)
			{
				_port.DataReceived -= serialData;
				_port = null;
			}
			_received = string.Empty;
		}

		void serialData(object sender, GenericEventArgs<string> e)
		{
			if (string.IsNullOrEmpty(serialDelimiter))
			{
				serialReceived(sender, e);
				return;
			}
			var frames = new List<string>();
			lock (_receiving)
			{
				_received += e?.Data;
				int at;
				while ((at = _received.IndexOf(serialDelimiter, StringComparison.Ordinal)) >= 0)
				{
					frames.Add(_received.Substring(0, at));
					_received = _received.Substring(at + serialDelimiter.Length);
				}
			}
			foreach (var frame in frames)
			{
				serialReceived(sender, new GenericEventArgs<string>(frame));
			}
		}

		protected virtual void serialReceived(object sender, GenericEventArgs<string> e)
		{
			onConsole?.Invoke($"CPLLCSDKPlatform: received {e?.Data}");
		}

		protected void sendSerial(string data)
		{
			var port = _port;
			if (port == null)
			{
				onConsole?.Invoke($"CPLLCSDKPlatform: no serial channel for {data}");
				return;
			}
			port.Send(data);
		}

		/// <summary>True: the device is not given to the host.</summary>
		protected bool filterPairedDevice(SOLNOTECBaseDevice device)
		{
			return string.IsNullOrEmpty(device?.ID);
		}

		/// <summary>
		/// Gives the adapter to the host as the device's paired device and links it. A device paired
		/// before is paired again through pairAgain, whose answer replaces the old adapter.
		/// </summary>
		protected void establishPairedDevice(IPlatformExtension adapter, SOLNOTECBaseDevice device, DeviceUxCategory deviceUxCategory)
		{
			if (_paired.TryGetValue(device.ID, out var old))
			{
				adapter = pairAgain(old, device);
				if (adapter != old)
				{
					old.Dispose();
				}
			}
			_paired[device.ID] = adapter;
			AddPairedDevice(device.ID, adapter.Entity, deviceUxCategory);
			adapter.Link();
			adapter.onInitialize();
		}

		/// <summary>Keeps the old adapter over the device.</summary>
		protected virtual IPlatformExtension pairAgain(IPlatformExtension old, SOLNOTECBaseDevice device)
		{
			old.updateDevice(device);
			return old;
		}

		public virtual void Dispose()
		{
			_debug?.Dispose();
			closeSerial();
			foreach (var pair in _paired)
			{
				pair.Value.Dispose();
				RemovePairedDevice(pair.Key);
			}
			_paired.Clear();
		}
	}
}
