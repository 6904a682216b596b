/*
 * A paired device as the platform holds it: the host entity it is added as, and the calls the
 * platform makes on it.
 */
using System;
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.BaseClass;

namespace SOLNOTEC.SDK.Platform.Interfaces
{
	public interface IPlatformExtension : IDisposable
	{
		DriverEntity Entity { get; }
		void updateDevice(SOLNOTECBaseDevice device);
		void Link();
		void onInitialize();
	}
}
