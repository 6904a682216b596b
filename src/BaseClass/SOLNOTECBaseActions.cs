/*
 * The callbacks a bus or bridge reports through while it links its devices: onBegin, onAdd for
 * each device, onEnd, plus console, error and exception traces.
 */
using System;

namespace SOLNOTEC.BaseClass {
	/// <summary>Bridge base.</summary>
	public class SOLNOTECBaseActions : IDisposable {
		public SOLNOTECBaseActions() { }

		/// <summary>Trace messages.</summary>
		public Action<string /*some text*/> onConsole;
		/// <summary>Something the user should fix.</summary>
		public Action<string /*some text*/> onError;
		/// <summary>Something went wrong.</summary>
		public Action<string /*some text*/, Exception> onException;
		/// <summary>Linking starts.</summary>
		public Action onBegin;
		/// <summary>Linking is done.</summary>
		public Action onEnd;
		/// <summary>A device was linked.</summary>
		public Action<SOLNOTECBaseDevice> onAdd;

		/// <summary>True while linked.</summary>
		public bool isLinked {
			get { return this._isLinked; }
			set { this._isLinked = value; }
		}
		private bool _isLinked = false;

		public virtual void Dispose() {
			this.isLinked = false;
		} // Dispose

	} // SOLNOTECBaseActions
} // SOLNOTEC.BaseClass
