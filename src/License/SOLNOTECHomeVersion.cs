/*
 * Finds the running control-system software version by sending the ver console command and
 * matching its output, then caches the result in static fields shared by all callers. version and
 * atLeast both load under one lock, so two callers never run the command at the same time.
 */
using System;
using System.Text.RegularExpressions;
using Crestron.SimplSharp;

namespace SOLNOTEC.License {
	/// <summary>Get the version of the running Home software.</summary>
	public static class SOLNOTECHomeVersion {
		/// <summary>Trace messages.</summary>
		public static Action<string /*some text*/> onConsole;
		/// <summary>Something went wrong.</summary>
		public static Action<String /*some text*/, Exception> onException;

		/// <summary>Version text. May be blank.</summary>
		public static string version() {
			onConsole?.Invoke("SOLNOTECHomeVersion/version");

			lock (_Locking) {
				_LoadVersion();
				return _Version;
			} // lock
		} // version

		/// <summary>Make sure we're at least a version.</summary>
		/// <param name="unknown">True to return true if version unknown. False to not.</param>
		public static bool atLeast(int major, int minor, bool unknown = false) {
			onConsole?.Invoke("SOLNOTECHomeVersion/atLeast " + major + "." + minor);

			lock (_Locking) {
				_LoadVersion();
				// Until a version is found, atLeast returns the caller's unknown argument, which
				// is false unless given.
				if (_Version == string.Empty) {
					return unknown;
				}
				// Example: with _Major 2 and _Minor 5, atLeast(2, 4) and atLeast(2, 5) are true
				// and atLeast(3, 0) is false.
				return (
					(_Major > major) ||
					(_Major == major && _Minor >= minor)
				);
			} // lock
		} // atLeast

		private static void _LoadVersion() {
			// A found version is final; an empty one means none has been found yet, so another try
			// is allowed.
			if (_Version != string.Empty) {
				return;
			}

			// After three tries, retry at most once per minute
			if (_Tries >= 3 && Environment.TickCount - _LastTry < 60000) {
				return;
			}
			_Tries += 1;
			_LastTry = Environment.TickCount;
			onConsole?.Invoke("SOLNOTECHomeVersion/_LoadVersion retry=" + _Tries);

			try {
				// Run console command
				var output = string.Empty;
				var ok = CrestronConsole.SendControlSystemCommand("ver",ref output);

				// Look for named/single version
				var match = _BestMatch(output);
				onConsole?.Invoke("SOLNOTECHomeVersion/_LoadVersion ok=" + ok + " match=" + match.Success);
				// No match leaves _Version empty, so a later call can retry within the limit
				// above.
				if (!match.Success) {
					return;
				}

				// A parse failure jumps to the catch before _Version is set, which leaves retries
				// open.
				_Major = int.Parse(match.Groups[2].Value);
				_Minor = int.Parse(match.Groups[3].Value);
				_Version = match.Groups[1].Value;

			} catch (Exception e) {
				onException?.Invoke("SOLNOTECHomeVersion/_LoadVersion", e);
			} // try
		} // _LoadVersion

		private static Match _BestMatch(String output) {
			onConsole?.Invoke("SOLNOTECHomeVersion/_BestMatch");

			// Starts as a failed match, so null or empty output never yields Success.
			var match = Match.Empty;

			// Look for named/single version first, then enlightened/redundant
			foreach (var name in new[] {
				"Single SIMPL#Pro version:",
				"Redundant SIMPL#Pro version:",
			}) {
				match = Regex.Match(
					output ?? string.Empty,
					Regex.Escape(name) +
						@"<a href=""#Version_((\d+)\.(\d+)).*?</a> \(<a href=""#Version_(\d+)\.(\d+)\.\d+\.\d+</a>\)</strong>"
				);
				if (match.Success) {
					break;
				} // if
			} // foreach
			// Returns the first label's successful match, or otherwise the failed match for the
			// last label, so callers only need to check Success.
			return match;
		} // _BestMatch


		/// <summary>Number of tries to get version.</summary>
		private static int _Tries = 0;
		/// <summary>Tick count of last query.</summary>
		private static int _LastTry = 0;
		/// <summary>Version value.</summary>
		private static int _Major = 0;
		/// <summary>Version value.</summary>
		private static int _Minor = 0;
		/// <summary>Version value.</summary>
		private static String _Version = string.Empty;
		/// <summary>Lock our state.</summary>
		private static readonly object _Locking = new object();
	} // SOLNOTECHomeVersion

} // SOLNOTEC.License
