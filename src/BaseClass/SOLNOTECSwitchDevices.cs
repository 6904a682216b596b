/*
 * Relays, lights, appliances and buttons. A driver subclasses them and overrides the actions; the
 * framework's callers hand them to the paired-device adapters.
 */
namespace SOLNOTEC.BaseClass {
	/// <summary>Relay device base.</summary>
	public class SOLNOTECRelayDevice : SOLNOTECBaseDevice {
		public SOLNOTECRelayDevice() : base() { }

		/// <summary>True while the relay is closed.</summary>
		public bool isOn {
			get { return this._isOn; }
			set { this._isOn = value; }
		}
		private bool _isOn = false;

		public virtual void setOn() {
			this.onConsole?.Invoke("SOLNOTECRelayDevice/setOn " + this.Name);
		} // setOn

		public virtual void setOff() {
			this.onConsole?.Invoke("SOLNOTECRelayDevice/setOff " + this.Name);
		} // setOff

	} // SOLNOTECRelayDevice

	/// <summary>Light device base.</summary>
	public class SOLNOTECLightDevice : SOLNOTECBaseDevice {
		public SOLNOTECLightDevice() : base() { }

		public bool isOn {
			get { return this._isOn; }
			set { this._isOn = value; }
		}
		private bool _isOn = false;

		/// <summary>Level: 0 is off, above 0 is on.</summary>
		public int I {
			get { return this._I; }
			set { this._I = value; }
		}
		private int _I = 0;

		public bool isDimmable {
			get { return this._isDimmable; }
			set { this._isDimmable = value; }
		}
		private bool _isDimmable = false;

		public virtual void setOn() {
			this.onConsole?.Invoke("SOLNOTECLightDevice/setOn " + this.Name);
		} // setOn

		public virtual void setOff() {
			this.onConsole?.Invoke("SOLNOTECLightDevice/setOff " + this.Name);
		} // setOff

		/// <summary>Go to level I.</summary>
		public virtual void setI() {
			this.onConsole?.Invoke("SOLNOTECLightDevice/setI " + this.Name + " " + this.I);
		} // setI

	} // SOLNOTECLightDevice

	/// <summary>Appliance device base.</summary>
	public class SOLNOTECApplianceDevice : SOLNOTECBaseDevice {
		public SOLNOTECApplianceDevice() : base() { }
	} // SOLNOTECApplianceDevice

	/// <summary>Button device base.</summary>
	public class SOLNOTECButtonDevice : SOLNOTECBaseDevice {
		public SOLNOTECButtonDevice() : base() { }
	} // SOLNOTECButtonDevice

	/// <summary>Device with a list of buttons.</summary>
	public class SOLNOTECListButtonsDevice : SOLNOTECBaseDevice {
		public SOLNOTECListButtonsDevice() : base() { }

		/// <summary>Button index was pressed; values are that button's item.</summary>
		public virtual void setPress(int index, string[] values) {
			this.onConsole?.Invoke("SOLNOTECListButtonsDevice/setPress " + this.Name + " " + index);
		} // setPress

	} // SOLNOTECListButtonsDevice
} // SOLNOTEC.BaseClass
