/*
 * Calls onTimedout every so many seconds on a thread of its own, one call at a time, until
 * disposed.
 */
using System;
using System.Threading;

namespace SOLNOTEC.Support {
	public class SOLNOTECPolling : IDisposable {
		/// <summary>True to poll at below normal priority.</summary>
		public bool lowPriority;
		/// <summary>Something went wrong.</summary>
		public Action<string /*some text*/, Exception> onException;
		/// <summary>Each period.</summary>
		public Action onTimedout;

		private readonly ManualResetEvent _Stop = new ManualResetEvent(false);

		public void Start(int seconds) {
			new Thread(() => {
				while (!this._Stop.WaitOne(TimeSpan.FromSeconds(seconds))) {
					try {
						this.onTimedout?.Invoke();
					} catch (Exception e) {
						this.onException?.Invoke("SOLNOTECPolling", e);
					} // try
				} // while
			}) {
				Name = "SOLNOTECPolling",
				IsBackground = true,
				Priority = this.lowPriority ? ThreadPriority.BelowNormal : ThreadPriority.Normal
			}.Start();
		} // Start

		public void Dispose() {
			this._Stop.Set();
		} // Dispose

	} // SOLNOTECPolling
} // SOLNOTEC.Support
