/*
 * A producer-consumer queue with one worker thread. TryEnqueue refuses when the queue is full or
 * disposed; the worker hands each item to onDequeued in order, one at a time, so a handler that
 * sleeps holds back the next item. Dispose drops what is waiting and ends the worker.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace SOLNOTEC.Support {
	public class PCQueue<T> : IDisposable {
		/// <summary>Each item, on the worker thread.</summary>
		public event Action<T> onDequeued;
		/// <summary>A handler threw.</summary>
		public Action<string /*some text*/, Exception> onException;

		private readonly string _Name;
		private readonly int _Capacity;
		private readonly Queue<T> _Queue = new Queue<T>();
		private readonly Thread _Worker;
		private bool _Disposed;

		public PCQueue(string name, ThreadPriority priority, int capacity) {
			this._Name = name;
			this._Capacity = capacity;
			this._Worker = new Thread(this._Work) {
				Name = name,
				Priority = priority,
				IsBackground = true
			};
			this._Worker.Start();
		} // ctor

		/// <summary>False when full or disposed.</summary>
		public bool TryEnqueue(T item) {
			lock (this._Queue) {
				if (this._Disposed || this._Queue.Count >= this._Capacity) {
					return false;
				}
				this._Queue.Enqueue(item);
				Monitor.Pulse(this._Queue);
				return true;
			} // lock
		} // TryEnqueue

		/// <summary>Drop what is waiting.</summary>
		public void Clear() {
			lock (this._Queue) {
				this._Queue.Clear();
			} // lock
		} // Clear

		public void Dispose() {
			lock (this._Queue) {
				this._Disposed = true;
				this._Queue.Clear();
				Monitor.Pulse(this._Queue);
			} // lock

			// A handler may dispose its own queue; the worker can't wait for itself.
			if (Thread.CurrentThread != this._Worker) {
				this._Worker.Join();
			}
		} // Dispose

		private void _Work() {
			while (true) {
				T item;
				lock (this._Queue) {
					while (!this._Disposed && this._Queue.Count == 0) {
						Monitor.Wait(this._Queue);
					}
					if (this._Disposed) {
						return;
					}
					item = this._Queue.Dequeue();
				} // lock

				try {
					this.onDequeued?.Invoke(item);
				} catch (Exception e) {
					this.onException?.Invoke("PCQueue/" + this._Name, e);
				} // try
			} // while
		} // _Work

	} // PCQueue
} // SOLNOTEC.Support
