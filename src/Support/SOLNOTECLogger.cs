/*
 * The debug log: while started, each line is appended with its time to debug.log in the flag
 * files' folder and handed to displayMessage.
 */
using System;
using System.IO;

namespace SOLNOTEC.Support {
	public class SOLNOTECLogger {
		private static readonly object _Writing = new object();
		private static readonly string _Path = Path.Combine(SOLNOTECFileFlag.folder, "debug.log");

		/// <summary>Also show each line here.</summary>
		public Action<string /*some text*/> displayMessage;

		private bool _Started;

		public void Start() {
			this._Started = true;
		} // Start

		public void Stop() {
			this._Started = false;
		} // Stop

		public void Log(string message) {
			if (!this._Started) {
				return;
			}
			lock (_Writing) {
				Directory.CreateDirectory(SOLNOTECFileFlag.folder);
				File.AppendAllText(_Path, DateTime.Now.ToString("o") + " " + message + Environment.NewLine);
			} // lock
			this.displayMessage?.Invoke(message);
		} // Log

	} // SOLNOTECLogger
} // SOLNOTEC.Support
