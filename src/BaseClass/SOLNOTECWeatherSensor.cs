/*
 * Describes one extra sensor in a weather station's sensors list as a property bag. The kind value
 * chooses which of temperature, humidity, value and isWet carries the reading, and nothing here
 * enforces that pairing.
 */
using System;


namespace SOLNOTEC.BaseClass {
	/// <summary>Other weather sensor.</summary>
	public class SOLNOTECWeatherSensor {
		public SOLNOTECWeatherSensor() { }

		/// <summary>Sensor identifier. Some string.</summary>
		public string id {
			get { return this._id; }
			set { this._id = value; }
		}
		private string _id = string.Empty;

		/// <summary>Sensor name. Some string.</summary>
		public string name {
			get { return this._name; }
			set { this._name = value; }
		}
		private string _name = string.Empty;

		/// <summary>Sensor kind. Defines which member variable is valid for the value.</summary>
		public SOLNOTECWeatherSensorKind kind {
			get { return this._kind; }
			set { this._kind = value; }
		}
		/// <summary>
		/// Defaults to temperature, so an entry built without setting kind claims to be a
		/// temperature sensor.
		/// </summary>
		private SOLNOTECWeatherSensorKind _kind = SOLNOTECWeatherSensorKind.temperature;

		/// <summary>True if the sensor is present.</summary>
		public bool isPresent {
			get { return this._isPresent; }
			set { this._isPresent = value; }
		}
		private bool _isPresent = false;

		/// <summary>Temperature in celcius. Valid if kind is wind_chill or heat_index.</summary>
		public double temperature {
			get { return this._temperature; }
			set { this._temperature = value; }
		}
		private double _temperature = 0.0;

		/// <summary>Relative humidity. Valid if the kind is dewpoint.</summary>
		public long humidity {
			get { return this._humidity; }
			set { this._humidity = value; }
		}
		/// <summary>
		/// Starts at -1 rather than 0, which no real relative humidity can be, so a reader can tell
		/// an unset value from a reading of zero.
		/// </summary>
		private long _humidity = -1L;

		/// <summary>Some value. Valid if the kind is leaf_wetness_mm, soil_moisture, or soil_tension.</summary>
		public double value {
			get { return this._value; }
			set { this._value = value; }
		}
		private double _value = 0.0;

		/// <summary>True if the sensor is wet. Valid if kind is leaf_wetness or soil_moisture.</summary>
		public bool isWet {
			get { return this._isWet; }
			set { this._isWet = value; }
		}
		private bool _isWet = false;

		/// <summary>Summary string for display.</summary>
		public override string ToString() {
			// Prints every field whatever the kind. A missing sensor shows present=not and a
			// present one shows an empty present= value. An entry left unset prints empty id and
			// name, then kind=temperature present=not temperature=0 humidity=-1 value=0
			// isWet=False.
			return String.Format(
				"id=\"{0}\" name=\"{1}\" kind={2} present={3} temperature={4} humidity={5} value={6} isWet={7}",
					this.id,
					this.name,
					this.kind,
					this.isPresent ? String.Empty : "not",
					this.temperature,
					this.humidity,
					this.value,
					this.isWet
				);
		} // ToString

	} // SOLNOTECWeatherSensor
} // SOLNOTEC.BaseClass
