/*
 * A list of which one entry at most is current, like a mode selector. setMode makes the entry
 * whose first value is mode current, or none, and shows it to the host under the screen class.
 */
using System;
using System.Linq;
using Crestron.DeviceDrivers.SDK.EntityModel;

namespace SOLNOTEC.SDK.Extension {
    public class CPLLCSDKExtensionUIListInterlock : CPLLCSDKExtensionUIButtonList {
        int _current = -1;

        public CPLLCSDKExtensionUIListInterlock(DriverEntity entity, string type, int join, string item, int number)
            : base(entity, type, join, item, number) {}

        /// <summary>First value of the current entry; empty while none is.</summary>
        public string Current {
            get { return values(_current).FirstOrDefault() ?? string.Empty; }
        }

        public void setMode(string mode) {
            _current = Enumerable.Range(0, count).FirstOrDefault(i => values(i).FirstOrDefault() == mode, -1);
            _entity.SetValue(_type, Current);
        }
    }
}
