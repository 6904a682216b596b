/*
 * Drives a bus of shades addressed as zone.group.node. Link turns id/address pairs into
 * MechoNetShade objects, opens a sending queue and reports the shades through onBegin, onAdd and
 * onEnd. Each shade action comes back through send, which formats one text line and queues it. The
 * queue's worker hands each line to onSend in _Sent and then sleeps for cTxPacing. UnLink drops
 * the queue and the current list but keeps the address map, so the next Link reuses the same shade
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using SOLNOTEC.BaseClass;
using SOLNOTEC.Support;

namespace SOLNOTEC.Devices {
	/// <summary>
	/// Bridge for Mechoshade Serial MNI (Full Duplex) interface.
	/// </summary>
	/// <remarks>
	/// This protocol doesn't seem to have any flow control, but it doesn't seem to need it. Given
	/// the long messages, however, it is necessary to pace outbound messages.
	/// </remarks>
	public class SOLNOTECMechoShade : SOLNOTECBaseActions {
		/// <summary>RS-485 baud rate.</summary>
		public const long cBaud = 19200L;
		/// <summary>TX pacing in milliseconds.</summary>
		public const int cTxPacing = 150;
		/// <summary>Maximum number for each address part.</summary>
		public const int cMaxPart = 255;

		/// <summary>Callback to send a serial press.</summary>
		public Action<string> onSend;

		/// <summary>
		/// Holds the shades of the current Link only and is cleared by UnLink. It is also the lock
		/// object for both collections.
		/// </summary>
		private readonly List<MechoNetShade> _Shades = new List<MechoNetShade>();
		/// <summary>
		/// Keyed by the zone.group.node ID and never cleared, so every shade object ever made
		/// survives UnLink and is reused by a later Link.
		/// </summary>
		private readonly Dictionary<string, MechoNetShade> _ShadeMap = new Dictionary<string, MechoNetShade>();
		/// <summary>
		/// Replaced by each Link and set to null by UnLink. While it is null, send drops commands.
		/// </summary>
		private PCQueue<string> _SendQueue;

		public SOLNOTECMechoShade() : base() {
		} // ctor

		/// <summary>Read only collection of current shades.</summary>
		public IEnumerable<MechoNetShade> Shades {
			get {
				lock (_Shades) {
					// Returns a copy taken under the lock, so callers can enumerate it while Link
					// or UnLink changes the list.
					return _Shades.ToList();
				} // lock
			} // get
		} // Shades

		public override string ToString() {
			return "MechoShade";
		} // ToString


		public override void Dispose() {
			onConsole?.Invoke("SOLNOTECMechoShade/Dispose");
			UnLink();
			base.Dispose();
		} // Dispose


		/// <summary>Once done adding items, call this.</summary>
		/// <param name="shades">List of shades, each item is id/address.</param>
		/// <param name="favorite">Favorite command on shades.</param>
		public void Link(IList<KeyValuePair<String/*id*/, String/*address*/>> shades, int favorite) {
			onConsole?.Invoke(String.Format("SOLNOTECMechoShade/Link shades={0} favorite={1}",
				shades?.Count,
				favorite
			));

			try {
				// Clears any earlier queue and list first, so a repeated Link replaces the linked
				// set instead of adding to it.
				UnLink();
				onBegin?.Invoke();

				var queue = new PCQueue<string>("mechonet_sender", System.Threading.ThreadPriority.Normal, 500);
				// The handler captures this queue, which lets _Sent drop lines still delivered by
				// a queue that has since been replaced.
				queue.onDequeued += (text) => _Sent(queue, text);
				queue.onException = onException;
				_SendQueue = queue;
				isLinked = true;

				// An out-of-range favorite is reported but Link carries on, and the choice below
				// falls to G2, so 0 or 7 behaves like 2.
				if (favorite < 1 || favorite > 3) {
					onError?.Invoke("SOLNOTECMechoShade/Link bad favorite=" + favorite.ToString());
				}
				MechoCommand command =
					favorite == 3 ? MechoCommand.G3 :
					favorite == 1 ? MechoCommand.G1 :
					MechoCommand.G2
				;

				HashSet<String> unique = new HashSet<String>();
				foreach (var item in shades ?? new List<KeyValuePair<String/*id*/, String/*address*/>>()) {
					string id = (item.Key ?? string.Empty).Trim();
					string address = (item.Value ?? string.Empty).Trim();
					int zone, group, node;

					onConsole?.Invoke("SOLNOTECMechoShade/Link item id=\"" + id + "\" address=" + address);

					if (id.Length == 0) {
						continue;

					} else if (address.Length == 0) {
						onError?.Invoke("SOLNOTECMechoShade/Link for id=\"" + id + "\" empty address");
						continue;

					} else if (!ParseAddress(address, out zone, out group, out node)) {
						onError?.Invoke("SOLNOTECMechoShade/Link for id=\"" + id + "\" bad address=\"" + address + "\" not three parts of up to " + cMaxPart);
						continue;
					}

					var shadeID = MechoNetShade.MakeID(zone, group, node);
					// The first entry for an address wins, and later duplicates are reported and
					// skipped. For example, 01.02.003 parses to the same 1.2.3 as an earlier 1.2.3
					// entry.
					if (!unique.Add(shadeID)) {
						onError?.Invoke("SOLNOTECMechoShade/Link for id=\"" + id + "\" duplicate shade address=" + zone + "." + group + "." + node);
						continue;
					}

					// Find existing?
					MechoNetShade shade;
					lock (_Shades) {
						// A shade from an earlier Link keeps its object and only takes the new
						// name and favorite command.
						if (_ShadeMap.TryGetValue(shadeID, out shade)) {
							shade._Initialize(id, command);

						} else {
							shade = new MechoNetShade(this, zone, group, node, id, command);
							_ShadeMap[shadeID] = shade;
						}
						shade.onConsole = onConsole;
						_Shades.Add(shade);
					} // lock
				} // foreach shade

				// Reports from a snapshot taken after the lock is released, so onAdd handlers run
				// without holding the shade lock.
				foreach (var shade in Shades) {
					onAdd?.Invoke(shade);
				} // foreach shade

				onEnd?.Invoke();

			} catch (Exception e) {
				// On failure onEnd is not raised, and shades added before the failure stay in the
				// list.
				onException?.Invoke("SOLNOTECMechoShade/Link", e);
			} // try
		} // Link


		public void setConsole(Action<string> console) {
			onConsole = console;
			onConsole?.Invoke("SOLNOTECMechoShade/setConsole");

			List<MechoNetShade> shades;
			lock (_Shades) {
				// Reads the map rather than the list, so shades from earlier Links also get the
				// new console.
				shades = _ShadeMap.Values.ToList();
			} // lock

			foreach (var shade in shades) {
				shade.onConsole = console;
			} // foreach shade
		} // setConsole


		/// <summary>Release the shades.</summary>
		public void UnLink() {
			onConsole?.Invoke("SOLNOTECMechoShade/UnLink");

			isLinked = false;

			var queue = _SendQueue;
			_SendQueue = null;
			// _SendQueue is already null, so new sends are refused while the old queue's waiting
			// commands are cleared and the queue is disposed.
			queue?.Clear();
			queue?.Dispose();

			lock (_Shades) {
				_Shades.Clear();
			} // lock
		} // UnLink


		/// <summary>Event handler for received ACK.</summary>
		public void received(string text) {
			onConsole?.Invoke("SOLNOTECMechoShade/received from circuit=" + SOLNOTECDump.Hex("rx", text));
		} // received

		/// <param name="address">"Zone.Group.Node".</param>
		/// <returns>True if address parsed.</returns>
		public static bool ParseAddress(String address, out int zone, out int group, out int node) {
			zone = 0;
			group = 0;
			node = 0;

			// Null becomes empty and fails the three-part test. An address such as " 1 . 2 . 3 "
			// passes because each part is trimmed again.
			var parts = (address ?? string.Empty).Trim().Split('.');
			if (parts.Length != 3) {
				return false;
			}
			return _ParsePart(parts[0], out zone) && _ParsePart(parts[1], out group) && _ParsePart(parts[2], out node);
		} // ParseAddress

		private static bool _ParsePart(String part, out int value) {
			value = 0;
			part = part.Trim();
			// Allows at most three digits, so 0003 fails on length although its value fits; signs
			// and inner spaces also fail.
			if (part.Length == 0 || part.Length > 3 || !part.All(c => char.IsDigit(c))) {
				return false;
			}
			value = int.Parse(part);
			// Caps the value at cMaxPart, so 255 passes and 256 fails.
			return value <= cMaxPart;
		} // _ParsePart

		/// <summary>Send a command.</summary>
		public void send(int zone, int group, int node, MechoCommand command) {
			onConsole?.Invoke("SOLNOTECMechoShade/send(" + zone + "." + group + "." + node + "," + command + ")");
			try {
				var message = Message(zone, group, node, command);
				var queue = _SendQueue;
				// Being unlinked or having the enqueue refused only logs to the console; the
				// caller gets no error.
				if (queue == null || !queue.TryEnqueue(message)) {
					onConsole?.Invoke("SOLNOTECMechoShade/send(" + zone + "." + group + "." + node + "," + command + ") could not queue");
				}
			} catch (Exception e) {
				onException?.Invoke("SOLNOTECMechoShade/send", e);
			}
		} // send

		/// <summary>Send all command.</summary>
		public void sendAll(MechoCommand command) {
			onConsole?.Invoke("SOLNOTECMechoShade/sendAll(" + command + ")");
			send(0, 0, 0, command);
		} // sendAll

		/// <summary>Make a message for part.</summary>
		public static string Message(int zone, int group, int node, MechoCommand command) {
			// Example: zone 1, group 2, node 3 with UP gives @ZZZ=1,GGG=2,NNN=3,CMD=OP followed by
			// a carriage return.
			return String.Format("@ZZZ={0},GGG={1},NNN={2},CMD={3}\r",
				zone,
				group,
				node,
				Code(command)
			);
		} // Message

		/// <summary>Get command code for command.</summary>
		public static string Code(MechoCommand command) {
			switch (command) {
			case MechoCommand.UP: return "OP";		// open the shade
			case MechoCommand.DN: return "CL";		// close the shade
			case MechoCommand.ST: return "ST";		// stop moving
			case MechoCommand.G1: return "GOTOG1";	// As programmed
			case MechoCommand.G2: return "GOTOG2";	// As programmed
			// Any command not listed above, G3 included, maps to GOTOG3.
			default: return "GOTOG3";				// As programmed
			} // switch
		} // Code

		/// <summary>Perform some send.</summary>
		private void _Sent(PCQueue<String> queue, String text) {
			onConsole?.Invoke("SOLNOTECMechoShade/_Sent to circuit=" + SOLNOTECDump.Hex("H", text) + (queue == _SendQueue ? string.Empty : " but different queue"));
			try {
				// Drops lines from a queue that Link or UnLink has replaced, so an old queue
				// cannot keep driving the bus.
				if (queue != _SendQueue) {
					return;
				}
				onSend?.Invoke(text);
				// Sleeping on the queue's worker thread holds back the next dequeued line, which
				// paces the long messages.
				System.Threading.Thread.Sleep(cTxPacing);
			} catch (Exception e) {
				onException?.Invoke("SOLNOTECMechoShade/_Sent", e);
			} // try
		} // _Sent

	} // SOLNOTECMechoShade

} // SOLNOTEC.Devices
