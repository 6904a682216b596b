/*
 * Holds one day's entry in a weather device's forecast list as a plain property bag, and only
 * ToString does any work.
 */
using System;

namespace SOLNOTEC.BaseClass {
	/// <summary>Weather device daily forecast item.</summary>
	public class SOLNOTECWeatherForecast {
		public SOLNOTECWeatherForecast() { }

		/// <summary>Date of the forecast.</summary>
		public DateTime date {
			get { return this._date; }
			set { this._date = value; }
		}
		/// <summary>
		/// Stays DateTime.MinValue until set, and ToString prints it in the current culture's
		/// default date and time format.
		/// </summary>
		private DateTime _date = DateTime.MinValue;

		/// <summary>Condition icon name or text.</summary>
		public string conditions {
			get { return this._conditions; }
			set { this._conditions = value; }
		}
		private string _conditions = string.Empty;

		/// <summary>Condition icon name or text.</summary>
		public string icon {
			get { return this._icon; }
			set { this._icon = value; }
		}
		/// <summary>
		/// Kept apart from conditions; nothing here fills one from the other.
		/// </summary>
		private string _icon = string.Empty;

		/// <summary>High temperature.</summary>
		public double high {
			get { return this._high; }
			set { this._high = value; }
		}
		private double _high = 0.0;

		/// <summary>Low temperature.</summary>
		public double low {
			get { return this._low; }
			set { this._low = value; }
		}
		private double _low = 0.0;

		/// <summary>Percent chance of precipitation.</summary>
		public long precipChance {
			get { return this._precipChance; }
			set { this._precipChance = value; }
		}
		private long _precipChance = 0L;

		/// <summary>Summary string for display.</summary>
		public override string ToString() {
			// Example: conditions Rain, high 21.46, low 12 and precipChance 60 print the date
			// followed by Rain 21.5/12.0 60%. The icon is not included.
			return String.Format(
				"{0} {1} {2:F1}/{3:F1} {4}%",
					date,
					conditions,
					high,
					low,
					precipChance
				);
		} // ToString

	} // SOLNOTECWeatherForecast
} // SOLNOTEC.BaseClass
