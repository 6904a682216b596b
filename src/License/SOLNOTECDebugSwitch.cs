/*
 * Decides whether a driver is in debug mode and keeps a logger running while it is. The state is
 * the OR of the atStart value, a per-driver flag file, a global flag file and an optional alsoOn
 * callback polled on a timer. Every source funnels into _Changed, which recomputes the whole OR
 * under a lock, prints any change to the Crestron console and then raises onChanged. Construct,
 * set the callbacks, then call Start, which reads the driver version and starts the watchers;
 * Dispose stops them.
 */
using System;
using System.IO;
using System.Reflection;

using Crestron.SimplSharp;
using SOLNOTEC.Support;

namespace SOLNOTEC.License {
	/// <summary>Handles debug files for drivers.</summary>
	public class SOLNOTECDebugSwitch : IDisposable {
		/// <summary>What to do when the debug state changes.</summary>
		public Action<bool> onChanged;
		/// <summary>Something went wrong.</summary>
		public Action<string /*some text*/, Exception> onException;
		/// <summary>Trace messages.</summary>
		public Action<string /*some text*/> onConsole;
		/// <summary>Some alternate source of true on our state.</summary>
		public Func<bool> alsoOn;

		/// <summary>Make one. Normally just one per driver, at ctor time. Call <see cref="Start"/> to start.</summary>
		/// <param name="assembly">Assembly that files and driver logs are associated with.</param>
		/// <param name="module">Name of the assembly (driver). Used for filenames and to match version.</param>
		/// <param name="atStart">True to debug at start.</param>
		public SOLNOTECDebugSwitch(Assembly assembly, string module, bool atStart) {
			this._Assembly = assembly;
			this._Module = module;
			this._StartOn = atStart;

			// isOn starts equal to atStart, and the logger starts at once when it is true.
			this._SetIsOn(atStart);

			if (this.isOn) {
				this._StartLogger();
			} // if
		} // ctor

		/// <summary>Device logger. Write to this if you want to also have verbose debug log.</summary>
		public SOLNOTECLogger Logger {
			get { return this._Logger; }
		} // Logger

		private void _SetLogger(SOLNOTECLogger value) {
			this._Logger = value;
		} // _SetLogger

		/// <summary>True if we think debugging is on. False is off. May use <see cref="alsoOn"/>.</summary>
		public bool isOn {
			get { return this._IsOn; }
		} // isOn

		private void _SetIsOn(Boolean value) {
			this._IsOn = value;
		} // _SetIsOn

		private bool _IsOn = false;
		private SOLNOTECLogger _Logger = new SOLNOTECLogger();
		private Assembly _Assembly;
		private string _Module;
		private string _DriverVersion = "unknown";
		private bool _StartOn = false;
		private SOLNOTECFileFlag _DeviceFlag;
		private SOLNOTECFileFlag _ProcessFlag;
		private SOLNOTECPolling _Polling;
		private bool _Disposed;
		private object _Locking = new object();

		/// <summary>Get version text.</summary>
		public string driverVersion {
			get { return this._DriverVersion; }
		} // driverVersion

		private void _SetDriverVersion(string value) {
			this._DriverVersion = value;
		} // _SetDriverVersion

		/// <summary>Stop watching and logging.</summary>
		public void Dispose() {
			this.onConsole?.Invoke("SOLNOTECDebugSwitch/Dispose");
			this._Disposed = true;

			this._Polling?.Dispose();
			this._DeviceFlag?.Dispose();
			this._ProcessFlag?.Dispose();

			this.Logger?.Stop();
		} // Dispose

		/// <summary>Start monitoring the files.</summary>
		public void Start() {
			var name = this._Assembly.GetName().Name;

			// Driver version
			this._SetDriverVersion(SOLNOTECLicenseFiles.driverVersion(this._Assembly));
			// An empty result is replaced with unknown for the console lines.
			if (this.driverVersion == string.Empty) {
				this._SetDriverVersion("unknown");
			}
			this.onConsole?.Invoke("SOLNOTECDebugSwitch/Start for " + name);

			if (this._StartOn) {
				CrestronConsole.PrintLine(this._Module + ": " + this.driverVersion + " is debugging");
			} // if

			// File indicators
			this._DeviceFlag = new SOLNOTECFileFlag("debug", name);
			// Both watchers use the debug kind; the first is keyed by the assembly name and the
			// second by the fixed name global, and either one being set turns debugging on.
			this._ProcessFlag = new SOLNOTECFileFlag("debug", "global");
			foreach (var item in new[] {
				this._DeviceFlag,
				this._ProcessFlag
			}) {
				item.onException = this._Exception;
				item.onChanged = this._Changed;
				item.Start();
			} // foreach active file watch

			// By-proxy indicator? Check once every 30 seconds in case someone changes stuff
			if (this.alsoOn == null) {
				return;
			}
			this._Polling = new SOLNOTECPolling();
			this._Polling.lowPriority = false;
			this._Polling.onException = this._PollingException;
			this._Polling.onTimedout = this._TestAlsoOn;
			this._Polling.Start(30);

			// Runs one check at once so the proxy state counts before the first timer tick.
			this._TestAlsoOn();
		} // Start

		/// <summary>Proxy value changed. Note that for threading issues only single call at a time to this method.</summary>
		private void _TestAlsoOn() {
			// Disposed? Don't
			if (this._Disposed) {
				return;
			}

			// Get current state
			var test = false;
			try {
				// A throwing callback is reported and read as false, which can switch debugging
				// off.
				test = this.alsoOn?.Invoke() ?? false;
			} catch (Exception e) {
				this.onException?.Invoke("SOLNOTECDebugSwitch/_TestAlsoOn", e);
			} // try

			// Did it change?
			if (test == this._AlsoOn) {
				return;
			}
			this._AlsoOn = test;

			// Changed, react to it
			this._Changed();
		} // _TestAlsoOn

		/// <summary>Shortcut for logging.</summary>
		public void Log(string message) {
			this.Logger.Log(message);
		} // Log

		private bool _AlsoOn;

		/// <summary>Either file flag changed.
		/// Local file means debug
		/// Change may require a console message about debugging.</summary>
		private void _Changed() {
			this.onConsole?.Invoke("SOLNOTECDebugSwitch/_Changed");

			// Disposed? Don't
			if (this._Disposed) {
				return;
			}

			lock (this._Locking) {

				// Is debugging?
				var value = this._StartOn || this._AlsoOn || this._DeviceFlag?.isSet == true || this._ProcessFlag?.isSet == true;

				// Changed values?
				if (value == this.isOn) {
					return;
				}

				CrestronConsole.PrintLine(this._Module + ": " + this.driverVersion + " debugging is " + (value ? "on" : "off"));
				this._SetIsOn(value);
				// The logger starts when debugging turns on but is not stopped when it turns off;
				// only Dispose stops it. onChanged is raised after the lock is released.
				if (value) {
					this._StartLogger();
				} // if
			} // lock

			// Tell anyone else
			this.onChanged?.Invoke(this.isOn);
		} // _Changed

		/// <summary>If debug is on, enable logging to file.</summary>
		private void _StartLogger() {
			this.Logger.Start();
			// An existing displayMessage is kept, so only a logger with no handler set echoes to
			// the console.
			if (this.Logger.displayMessage == null) {
				this.Logger.displayMessage = this._Console;
			} // if
		} // _StartLogger


		/// <summary>Something went wrong, pass along.</summary>
		private void _Exception(String message, Exception e) {
			this.onException?.Invoke(message, e);
		} // _Exception

		/// <summary>Event handler shortcut.</summary>
		private void _Changed(Boolean value) {
			// Ignores the flag's own value, because _Changed reads all sources again.
			this._Changed();
		} // _Changed

		/// <summary>Event handler shortcut.</summary>
		private void _PollingException(String message, Exception e) {
			this.onException?.Invoke(message, e);
		} // _PollingException


		/// <summary>Event handler shortcut.</summary>
		private void _Console(String message) {
			// Simpl+ debug mode expects this
			CrestronConsole.PrintLine(this._Module + ": " + message);
		} // _Console

	} // SOLNOTECDebugSwitch

} // SOLNOTEC.License
