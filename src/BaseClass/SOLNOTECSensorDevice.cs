/*
 * A device with optional temperature and humidity readings, each paired with its has* flag.
 */
namespace SOLNOTEC.BaseClass {
	/// <summary>Sensor device base.</summary>
	public class SOLNOTECSensorDevice : SOLNOTECBaseDevice {
		public SOLNOTECSensorDevice() : base() { }

		/// <summary>True if there's a temperature sensor.</summary>
		public bool hasTemperature {
			get { return this._hasTemperature; }
			set { this._hasTemperature = value; }
		}
		private bool _hasTemperature = false;

		/// <summary>Temperature in celcius. Only valid if hasTemperature is true.</summary>
		public double temperature {
			get { return this._temperature; }
			set { this._temperature = value; }
		}
		private double _temperature = 0.0;

		/// <summary>True if there's a humidity sensor.</summary>
		public bool hasHumidity {
			get { return this._hasHumidity; }
			set { this._hasHumidity = value; }
		}
		private bool _hasHumidity = false;

		/// <summary>Relative humidity in percent. Only valid if hasHumidity is true.</summary>
		public double humidity {
			get { return this._humidity; }
			set { this._humidity = value; }
		}
		private double _humidity = 0.0;

	} // SOLNOTECSensorDevice
} // SOLNOTEC.BaseClass
