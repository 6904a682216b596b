/*
 * Adapts a cover device to the platform as a paired shade: the host's open, close, stop and
 * favorite commands go on to the cover. A cover without stop gets no stop command, and favorite
 * is offered only when hasFavorite is true.
 */
using Crestron.DeviceDrivers.SDK.EntityModel;
using SOLNOTEC.BaseClass;

namespace SOLNOTEC.SDK.Platform
{
	public class CPLLCSDKPairedShade : CPLLCSDKPlatformExtension
	{
		SOLNOTECCoverDevice _cover = null;

		public CPLLCSDKPairedShade(CPLLCSDKPlatform owner, SOLNOTECCoverDevice cover, bool testing = false,
			bool hasFavorite = true, bool hasPosition = false)
			: base(owner, cover.ID)
		{
			Device = cover;
			_cover = cover;
			Base = this;
			Entity = this;
			isTesting = testing;
			UxCategory = DeviceUxCategory.Shade;

			AddCommand("open", () => _cover.setOpen());
			AddCommand("close", () => _cover.setClose());
			if (cover.hasStop)
			{
				AddCommand("stop", () => _cover.setStop());
			}
			if (hasFavorite)
			{
				AddCommand("favorite", () => _cover.setFavorite());
			}
			// The host offers a position only to a shade that takes one.
			SetValue("hasPosition", hasPosition);
		}

		public override string ToString()
		{
			return $"Paired device for {_cover.Name}";
		}

		public override void updateDevice(SOLNOTECBaseDevice device)
		{
			onConsole?.Invoke("Paired device " + _cover.Name + " Updating Device:");
			base.updateDevice(device);
			_cover = (SOLNOTECCoverDevice)device;
		}

		public override void Link()
		{
			onConsole?.Invoke($"CPLLCSDKPairedShade:Link {_cover.Name} testing {isTesting}");
			_name = _cover.Name;
			SetValue("name", _cover.Name);
		}
	}
}
