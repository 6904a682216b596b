/*
 * The property bag every device of the framework shares: identity, availability, a console trace
 * and polling settings. A driver subclasses it and overrides pollingUpdate.
 */
using System;

namespace SOLNOTEC.BaseClass {
	/// <summary>Device base.</summary>
	public class SOLNOTECBaseDevice {
		public SOLNOTECBaseDevice() { }

		/// <summary>Trace messages.</summary>
		public Action<string /*some text*/> onConsole;

		/// <summary>Device identifier.</summary>
		public string ID {
			get { return this._ID; }
			set { this._ID = value; }
		}
		private string _ID = string.Empty;

		/// <summary>Display name.</summary>
		public string Name {
			get { return this._Name; }
			set { this._Name = value; }
		}
		private string _Name = string.Empty;

		/// <summary>Information link.</summary>
		public string URL {
			get { return this._URL; }
			set { this._URL = value; }
		}
		private string _URL = string.Empty;

		public string Manufacturer {
			get { return this._Manufacturer; }
			set { this._Manufacturer = value; }
		}
		private string _Manufacturer = string.Empty;

		public string Model {
			get { return this._Model; }
			set { this._Model = value; }
		}
		private string _Model = string.Empty;

		public string SerialNumber {
			get { return this._SerialNumber; }
			set { this._SerialNumber = value; }
		}
		private string _SerialNumber = string.Empty;

		/// <summary>Address on its bus or network.</summary>
		public string Address {
			get { return this._Address; }
			set { this._Address = value; }
		}
		private string _Address = string.Empty;

		/// <summary>True if the device answers.</summary>
		public bool isAvailable {
			get { return this._isAvailable; }
			set { this._isAvailable = value; }
		}
		private bool _isAvailable = false;

		public bool isInitialized {
			get { return this._isInitialized; }
			set { this._isInitialized = value; }
		}
		private bool _isInitialized = false;

		/// <summary>True if the device needs polling.</summary>
		public bool hasPolling {
			get { return this._hasPolling; }
			set { this._hasPolling = value; }
		}
		private bool _hasPolling = false;

		/// <summary>Seconds between polls.</summary>
		public int pollingSeconds {
			get { return this._pollingSeconds; }
			set { this._pollingSeconds = value; }
		}
		private int _pollingSeconds = 0;

		public int pollingMin {
			get { return this._pollingMin; }
			set { this._pollingMin = value; }
		}
		private int _pollingMin = 0;

		public int pollingMax {
			get { return this._pollingMax; }
			set { this._pollingMax = value; }
		}
		private int _pollingMax = 0;

		/// <summary>Poll the device. A driver overrides this.</summary>
		public virtual void pollingUpdate() {
			this.onConsole?.Invoke("SOLNOTECBaseDevice/pollingUpdate " + this.Name);
		} // pollingUpdate

	} // SOLNOTECBaseDevice
} // SOLNOTEC.BaseClass
