/*
 * What an SDK device object needs from the paired device that owns it: the host entity it speaks
 * through and the UI rules.
 */
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.SDK.Platform;

namespace SOLNOTEC.SDK.Compatibility
{
	public interface ICPLLCOwner
	{
		DriverEntity Entity { get; }
		CPLLCSDKSettings Settings { get; }
	}
}
