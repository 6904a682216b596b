/*
 * The kinds of extra weather sensor, and the weather alert item.
 */
namespace SOLNOTEC.BaseClass {
	/// <summary>Kind of other weather sensor; the sensor's comments say which value each fills.</summary>
	public enum SOLNOTECWeatherSensorKind {
		temperature,
		wind_chill,
		heat_index,
		dewpoint,
		leaf_wetness,
		leaf_wetness_mm,
		soil_moisture,
		soil_tension
	} // SOLNOTECWeatherSensorKind

	/// <summary>Weather alert for the site.</summary>
	public class SOLNOTECWeatherAlert {
		public SOLNOTECWeatherAlert() { }
	} // SOLNOTECWeatherAlert
} // SOLNOTEC.BaseClass
