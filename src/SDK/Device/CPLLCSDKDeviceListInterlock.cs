/*
 * Swaps in an interlocked list type for the inherited button list, then reads its selection and
 * changes its mode through it, logging each step to the console when a listener is attached.
 */
using SOLNOTEC.BaseClass;
using SOLNOTEC.SDK.Compatibility;
using SOLNOTEC.SDK.Extension;
using Crestron.RAD.Common.Enums;
using Crestron.RAD.DeviceTypes.Processor;

namespace SOLNOTEC.SDK.Device {
    public class CPLLCSDKDeviceListInterlock : CPLLCSDKDeviceButtonList {

        #region constructor

        public CPLLCSDKDeviceListInterlock(ICPLLCOwner owner, SOLNOTECListButtonsDevice device, string item, int number = 10) : base(owner, device, item, number) {}

        /// <summary>
        /// The casts in Current and setMode depend on this override; if _list is another type, they
        /// return empty or do nothing.
        /// </summary>
        protected override CPLLCSDKExtensionUIButtonList newList(string item, int number) {
            onConsole?.Invoke($"SOLNOTEC.SDK.Device.Joins[{getDevice().Name}].register({item},{number})");
            return new CPLLCSDKExtensionUIListInterlock(getEntity(), getSettings().coverType, 100, item, number);
        }

        #endregion constructor

        public string Current {
            get {
                // Yields an empty string when _list is null, not interlocked, or has no current
                // value.
                return (_list as CPLLCSDKExtensionUIListInterlock)?.Current ?? string.Empty;
            }
        }

        public void setMode(string mode) {
            // Logs before the list is checked, so a missing interlocked list still leaves this log
            // line.
            onConsole?.Invoke($"SOLNOTEC.SDK.Device.Joins[{getDevice().Name}].setMode({mode}");
            (_list as CPLLCSDKExtensionUIListInterlock)?.setMode(mode);
        }
    }
}
