/*
 * Holds one weather station's latest readings as a plain property bag on top of the sensor device
 * base, adding wind, rain, UV, solar, lightning, battery, forecast, alert, extra-sensor and
 * elevation data. Each reading is paired with a has* flag, and nothing links the two: a producer
 * must set both, and a reader should trust a value only when its flag is true. No member
 * validates, converts or timestamps anything. The only logic is ToString, which builds a one-line
 * trace from these members and the temperature, humidity, ID and Name members inherited from the
 * base.
 */
using System;
using System.Collections.Generic;

namespace SOLNOTEC.BaseClass {
	/// <summary>Weather device base, with sensors, forecasts, and alerts.</summary>
	public class SOLNOTECWeatherDevice : SOLNOTECSensorDevice {
		/// <summary>
		/// Only chains to the base constructor, so every field here starts from its initializer: a
		/// new device reports no sensors, zero readings and empty lists.
		/// </summary>
		public SOLNOTECWeatherDevice():base() { }

		/// <summary>True if there's a wind sensor.</summary>
		public bool hasWind {
			get { return this._hasWind; }
			set { this._hasWind = value; }
		}
		/// <summary>
		/// Setting windSpeed, windGust or windDirection does not set this flag, so until it is true
		/// ToString prints wind=none whatever the readings hold.
		/// </summary>
		private bool _hasWind = false;

		/// <summary>Wind speed in meters per second.</summary>
		public double windSpeed {
			get { return this._windSpeed; }
			set { this._windSpeed = value; }
		}
		private double _windSpeed = 0.0;

		/// <summary>Wind gust speed in meters per second.</summary>
		public double windGust {
			get { return this._windGust; }
			set { this._windGust = value; }
		}
		private double _windGust = 0.0;

		/// <summary>Wind lull speed in meters per second.</summary>
		public double windLull {
			get { return this._windLull; }
			set { this._windLull = value; }
		}
		/// <summary>
		/// Stored but never shown by ToString, which prints only speed, gust and direction.
		/// </summary>
		private double _windLull = 0.0;

		/// <summary>Wind direction in degrees.</summary>
		public long windDirection {
			get { return this._windDirection; }
			set { this._windDirection = value; }
		}
		/// <summary>
		/// Whole degrees as a long, with no range check or wrap, so ToString prints 370 as 370.
		/// </summary>
		private long _windDirection = 0;

		/// <summary>True if there's a rain sensor.</summary>
		public bool hasRain {
			get { return this._hasRain; }
			set { this._hasRain = value; }
		}
		private bool _hasRain = false;

		/// <summary>True if it's raining now.</summary>
		public bool isRaining {
			get { return this._isRaining; }
			set { this._isRaining = value; }
		}
		/// <summary>
		/// Independent of rainRate, since nothing here derives one from the other, so a producer
		/// may set isRaining while the rate is still zero.
		/// </summary>
		private bool _isRaining = false;

		/// <summary>Rainfall rate in millimeters per hour. Only valid if hasRain is true.</summary>
		public double rainRate {
			get { return this._rainRate; }
			set { this._rainRate = value; }
		}
		/// <summary>
		/// Not included in ToString, where only isRaining and rainToday appear.
		/// </summary>
		private double _rainRate = 0.0;

		/// <summary>Rainfall amount today in millimeters. Only valid if hasRain is true.</summary>
		public double rainToday {
			get { return this._rainToday; }
			set { this._rainToday = value; }
		}
		private double _rainToday = 0.0;

		/// <summary>True if there's a UV sensor.</summary>
		public bool hasUV {
			get { return this._hasUV; }
			set { this._hasUV = value; }
		}
		private bool _hasUV = false;

		/// <summary>UV index. Only valid if hasUV is true.</summary>
		public double uv {
			get { return this._uv; }
			set { this._uv = value; }
		}
		private double _uv = 0.0;

		/// <summary>True if there's a sensor for solar radiation.</summary>
		public bool hasSolarRadiation {
			get { return this._hasSolarRadiation; }
			set { this._hasSolarRadiation = value; }
		}
		private bool _hasSolarRadiation = false;

		/// <summary>Solar radiation level in watts per square meter. Only valid if hasSolarRadiation.</summary>
		public long solarRadiation {
			get { return this._solarRadiation; }
			set { this._solarRadiation = value; }
		}
		private long _solarRadiation = 0L;

		/// <summary>True if there's a lightning sensor.</summary>
		public bool hasLightning {
			get { return this._hasLightning; }
			set { this._hasLightning = value; }
		}
		private bool _hasLightning = false;

		/// <summary>Distance in kilometers to last lightning strike. Only valid if hasLightning is true.</summary>
		public long lightningDistance {
			get { return this._lightningDistance; }
			set { this._lightningDistance = value; }
		}
		private long _lightningDistance = 0L;

		/// <summary>Number of lightning strikes within range, for some time period. Only valid if hasLightning</summary>
		public long lightningCount {
			get { return this._lightningCount; }
			set { this._lightningCount = value; }
		}
		private long _lightningCount = 0L;

		/// <summary>Time of last lightning strike. Only valid if hasLightning is true.</summary>
		public DateTime lightningTime {
			get { return this._lightningTime; }
			set { this._lightningTime = value; }
		}
		/// <summary>
		/// Starts at DateTime.MinValue, so a reader can spot a strike time that was never set by
		/// comparing with that value.
		/// </summary>
		private DateTime _lightningTime = DateTime.MinValue;

		/// <summary>True if there's a battery sensor.</summary>
		public bool hasBattery {
			get { return this._hasBattery; }
			set { this._hasBattery = value; }
		}
		private bool _hasBattery = false;

		/// <summary>Battery voltage. Only valid if hasBattery is true.</summary>
		public double batteryVolts {
			get { return this._batteryVolts; }
			set { this._batteryVolts = value; }
		}
		private double _batteryVolts = 0.0;

		/// <summary>True if there's a daily forecast.</summary>
		public bool hasForecast {
			get { return this._hasForecast; }
			set { this._hasForecast = value; }
		}
		private bool _hasForecast = false;

		/// <summary>Condition icon name or text. Only valid if hasForecast is true.</summary>
		public string conditions {
			get { return this._conditions; }
			set { this._conditions = value; }
		}
		private string _conditions = string.Empty;

		/// <summary>Daily forecast items. Only valid if hasForecast is true.</summary>
		public List<SOLNOTECWeatherForecast> forecast {
			get { return this._forecast; }
			set { this._forecast = value; }
		}
		/// <summary>
		/// Starts as an empty list rather than null because ToString reads forecast.Count with no
		/// check. The setter stores the caller's list object itself, so later edits the caller
		/// makes to that list show through here.
		/// </summary>
		private List<SOLNOTECWeatherForecast> _forecast = new List<SOLNOTECWeatherForecast>();

		/// <summary>Date or time last updated.</summary>
		public DateTime updated {
			get { return this._updated; }
			set { this._updated = value; }
		}
		/// <summary>
		/// Stays DateTime.MinValue until a producer sets it, so that value means the data was never
		/// refreshed.
		/// </summary>
		private DateTime _updated = DateTime.MinValue;

		/// <summary>True if local alerts for the site.</summary>
		public bool hasAlerts {
			get { return this._hasAlerts; }
			set { this._hasAlerts = value; }
		}
		private bool _hasAlerts = false;

		/// <summary>Current alerts. Only valid if hasAlerts is true.</summary>
		public List<SOLNOTECWeatherAlert> alerts {
			get { return _alerts; }
			set { this._alerts = value; }
		}
		private List<SOLNOTECWeatherAlert> _alerts = new List<SOLNOTECWeatherAlert>();

		/// <summary>True if there are other sensors in the station.</summary>
		public bool hasSensors {
			get { return this._hasSensors; }
			set { this._hasSensors = value; }
		}
		private bool _hasSensors = false;

		/// <summary>Other sensor entries. May be empty or null. Only valid if hasSensors is true.</summary>
		public List<SOLNOTECWeatherSensor> sensors {
			get { return this._sensors; }
			set { this._sensors = value; }
		}
		/// <summary>
		/// Starts empty, but the setter accepts any value including null, so code that reads
		/// sensors must handle null.
		/// </summary>
		private List<SOLNOTECWeatherSensor> _sensors = new List<SOLNOTECWeatherSensor>();

		/// <summary>True if is the raw station pressure, else is sea-level pressure.</summary>
		public bool isStationPressure {
			get { return this._isStationPressure; }
			set { this._isStationPressure = value; }
		}
		/// <summary>
		/// Defaults to false, so pressure is taken as sea-level unless the producer sets this.
		/// </summary>
		private bool _isStationPressure = false;

		/// <summary>True if elevation is valid.</summary>
		public bool hasElevation {
			get { return this._hasElevation; }
			set { this._hasElevation = value; }
		}
		private bool _hasElevation = false;

		/// <summary>Station elevation in meters. Only valid if is Elevation is true.</summary>
		public double elevation {
			get { return this._elevation; }
			set { this._elevation = value; }
		}
		/// <summary>
		/// Has no initializer, so the value is 0.0 until set; with hasElevation false by default,
		/// that zero carries no meaning.
		/// </summary>
		private double _elevation;

		/// <summary>Summary string for display.</summary>
		public override String ToString() {
			// Each optional section prints none when its flag is false and quoted values to one
			// decimal place when it is true; the lightning section and the forecast count are
			// always added. Example: ID 7, Name Roof, hasWind with 3.24, 5.0 and 180, every other
			// flag false and two forecast items gives Weather [7] name="Roof" temp=none
			// humidity=none wind="3.2m/s,5.0/s,180deg" rain=none lightning="none" forecast="2".
			return "Weather" +
				" [" + ID + "]" +
				" name=\"" + Name + "\"" +
				" temp=" +

						(hasTemperature ? String.Format(
							"\"{0:F1}\"",
							temperature) : "none") +

				" humidity=" +
						(hasHumidity ? String.Format(
							"\"{0:F1}\""
							, humidity) : "none") +

				" wind=" +
						(hasWind ? String.Format(
							"\"{0:F1}m/s,{1:F1}/s,{2}deg\"",
							windSpeed,
							windGust,
							windDirection) : "none") +

				" rain=" +
						(hasRain ? String.Format(
							"\"{0}/{1:F1}" +
							"\"",
							isRaining,
							rainToday) : "none") +

				" lightning=" +
						String.Format(
							"\"{0}\" forecast=\"{1}\""
							,(hasLightning ? String.Format(
								"{0}/{1}km",
								lightningCount,
								lightningDistance) : "none"),
							forecast.Count
						);
		} // ToString

	} // SOLNOTECWeatherDevice
} // SOLNOTEC.BaseClass
