/*
 * Watches one flag file, <name>.<kind>, in the folder SOLNOTEC under the system's temporary
 * folder. isSet holds while the file exists; onChanged reports each change, including a file found
 * at Start. The debug log lives in the same folder.
 */
using System;
using System.IO;

namespace SOLNOTEC.Support {
	public class SOLNOTECFileFlag : IDisposable {
		/// <summary>Folder of the flag files and the debug log.</summary>
		internal static readonly string folder = Path.Combine(Path.GetTempPath(), "SOLNOTEC");

		/// <summary>The flag's new state.</summary>
		public Action<bool> onChanged;
		/// <summary>Something went wrong.</summary>
		public Action<string /*some text*/, Exception> onException;

		private readonly string _Path;
		private FileSystemWatcher _Watcher;
		private bool _isSet;

		public SOLNOTECFileFlag(string kind, string name) {
			this._Path = Path.Combine(folder, name + "." + kind);
		} // ctor

		/// <summary>True while the flag file exists.</summary>
		public bool isSet {
			get { return this._isSet; }
		} // isSet

		public void Start() {
			try {
				Directory.CreateDirectory(folder);
				this._Watcher = new FileSystemWatcher(folder, Path.GetFileName(this._Path));
				this._Watcher.Created += (sender, e) => this._Test();
				this._Watcher.Deleted += (sender, e) => this._Test();
				this._Watcher.Renamed += (sender, e) => this._Test();
				this._Watcher.Error += (sender, e) => this.onException?.Invoke("SOLNOTECFileFlag/" + this._Path, e.GetException());
				this._Watcher.EnableRaisingEvents = true;
			} catch (Exception e) {
				this.onException?.Invoke("SOLNOTECFileFlag/Start " + this._Path, e);
			} // try
			this._Test();
		} // Start

		public void Dispose() {
			this._Watcher?.Dispose();
			this._Watcher = null;
		} // Dispose

		private void _Test() {
			bool value;
			lock (this) {
				value = File.Exists(this._Path);
				if (value == this._isSet) {
					return;
				}
				this._isSet = value;
			} // lock
			this.onChanged?.Invoke(value);
		} // _Test

	} // SOLNOTECFileFlag
} // SOLNOTEC.Support
