/*
 * Stand-ins for the processor's driver SDK (a host no registry serves): what the host hands a
 * driver when it creates it, the serial port it hands over, and the event data the port raises.
 */
using System;

namespace Crestron.DeviceDrivers.SDK
{
	public class DriverControllerCreationArgs
	{
	}

	public class DriverImplementationResources
	{
		/// <summary>The processor's COM port handed to the driver.</summary>
		public ComPort Serial { get; set; }
	}

	/// <summary>The processor's COM port; the device at its far end is played by the host.</summary>
	public class ComPort
	{
		/// <summary>Set by whoever plays the host: receives each text the driver sends.</summary>
		public Action<string> onSend;
		/// <summary>Text the device sends back.</summary>
		public event EventHandler<Events.GenericEventArgs<string>> DataReceived;

		public bool IsOpen { get; private set; }
		public long Baud { get; private set; }
		public int DataBits { get; private set; }
		public int StopBits { get; private set; }

		public void Open(long baud, int dataBits, int stopBits)
		{
			Baud = baud;
			DataBits = dataBits;
			StopBits = stopBits;
			IsOpen = true;
		}

		public void Send(string text)
		{
			onSend?.Invoke(text);
		}

		/// <summary>Called by whoever plays the host: the device sent this text.</summary>
		public void Receive(string text)
		{
			DataReceived?.Invoke(this, new Events.GenericEventArgs<string>(text));
		}
	}
}

namespace Crestron.DeviceDrivers.SDK.Events
{
	public class GenericEventArgs<T> : EventArgs
	{
		public GenericEventArgs(T data)
		{
			Data = data;
		}

		public T Data { get; }
	}
}

namespace Crestron.DeviceDrivers.EntityModel.Data
{
	/// <summary>One value a setup page sends.</summary>
	public struct DriverEntityValue
	{
		public DriverEntityValue(string value)
		{
			Value = value;
		}

		public string Value { get; }
	}
}

namespace Crestron.RAD.Common.Enums
{
	// Named by the drivers' using directives only; a namespace exists for the compiler once it holds a type.
	internal static class Marker
	{
	}
}

namespace Crestron.RAD.DeviceTypes.Processor
{
	internal static class Marker
	{
	}
}
