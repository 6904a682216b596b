/*
 * A shade, blind or other cover. A driver subclasses it and overrides the actions it supports.
 */
namespace SOLNOTEC.BaseClass {
	/// <summary>Kinds of cover.</summary>
	public enum SOLNOTECCoverCat {
		shade
	} // SOLNOTECCoverCat

	/// <summary>Cover device base.</summary>
	public class SOLNOTECCoverDevice : SOLNOTECBaseDevice {
		public SOLNOTECCoverDevice() : base() { }

		public SOLNOTECCoverCat Category {
			get { return this._Category; }
			set { this._Category = value; }
		}
		private SOLNOTECCoverCat _Category = SOLNOTECCoverCat.shade;

		/// <summary>True if the cover can stop while moving.</summary>
		public bool hasStop {
			get { return this._hasStop; }
			set { this._hasStop = value; }
		}
		private bool _hasStop = false;

		/// <summary>True if the cover has a favorite position.</summary>
		public bool hasFavorite {
			get { return this._hasFavorite; }
			set { this._hasFavorite = value; }
		}
		private bool _hasFavorite = false;

		/// <summary>True if the cover reports and takes a position.</summary>
		public bool hasPosition {
			get { return this._hasPosition; }
			set { this._hasPosition = value; }
		}
		private bool _hasPosition = false;

		public virtual void setOpen() {
			this.onConsole?.Invoke("SOLNOTECCoverDevice/setOpen " + this.Name);
		} // setOpen

		public virtual void setClose() {
			this.onConsole?.Invoke("SOLNOTECCoverDevice/setClose " + this.Name);
		} // setClose

		public virtual void setStop() {
			this.onConsole?.Invoke("SOLNOTECCoverDevice/setStop " + this.Name);
		} // setStop

		public virtual void setFavorite() {
			this.onConsole?.Invoke("SOLNOTECCoverDevice/setFavorite " + this.Name);
		} // setFavorite

	} // SOLNOTECCoverDevice
} // SOLNOTEC.BaseClass
