/*
 * Represents one shade on the bus by its zone.group.node address. Its open, close, stop, favorite
 * and preset actions only become commands passed to the owning SOLNOTECMechoShade's send, so they
 * are paced by that queue and dropped while it is unlinked. Objects are made by that class's Link,
 * which reuses them across relinks through _Initialize.
 */
using System;

using SOLNOTEC.BaseClass;
using SOLNOTEC.Support;

namespace SOLNOTEC.Devices {
	public class MechoNetShade : SOLNOTECCoverDevice {
		private readonly SOLNOTECMechoShade _Circuit;

		private MechoCommand _Command;
		private Int32 _Zone;
		private Int32 _Group;
		private Int32 _Node;

		internal MechoNetShade(SOLNOTECMechoShade circuit, Int32 zone, Int32 group, Int32 node, String name, MechoCommand command) {
			this._Circuit = circuit;
			this._Command = command;

			this._SetZone(zone);
			this._SetGroup(group);
			this._SetNode(node);

			// ID and Address use the same zone.group.node text, which is also the key in the
			// circuit's shade map; for example zone 1, group 2, node 3 gives 1.2.3.
			this.ID = MakeID(zone, group, node);
			this.Address = String.Format("{0}.{1}.{2}", zone, group, node);
			this.SerialNumber = this.Address;
			this.Manufacturer = "CarmDesign";
			this.Model = "MNI";
			this.Name = name;
			this.Category = SOLNOTECCoverCat.shade;
			this.isAvailable = true;
			this.hasStop = true;
			this.hasFavorite = true;
		} // ctor

		/// <summary>Zone part of full serial address.</summary>
		public Int32 Zone {
			get { return this._Zone; }
		} // Zone

		private void _SetZone(Int32 value) {
			this._Zone = value;
		} // _SetZone

		/// <summary>Group part of full serial address.</summary>
		public Int32 Group {
			get { return this._Group; }
		} // Group

		private void _SetGroup(Int32 value) {
			this._Group = value;
		} // _SetGroup

		/// <summary>Node part of full serial address.</summary>
		public Int32 Node {
			get { return this._Node; }
		} // Node

		private void _SetNode(Int32 value) {
			this._Node = value;
		} // _SetNode

		public static String MakeID(Int32 zone, Int32 group, Int32 node) {
			return String.Format("{0}.{1}.{2}", zone, group, node);
		} // MakeID

		/// <summary>Actually a ctor.</summary>
		internal void _Initialize(string id, MechoCommand command) {
			// Zone, group and node stay fixed because the object is found by its address; only the
			// name and favorite command change.
			onConsole?.Invoke(String.Format("MecoNetShade/_Initialize address={0} with id={1} command={2}", this.Address, id, command));
			this.Name = id;
			this._Command = command;
		} // _Initialize

		// Shared members

		public override void setOpen() {
			this.onConsole?.Invoke("MecoNetShade/set " + this.Address + " =up");
			this._Circuit.send(this.Zone, this.Group, this.Node, MechoCommand.UP);
		} // setOpen
		public override void setClose() {
			this.onConsole?.Invoke("MecoNetShade/set " + this.Address + " =dn");
			this._Circuit.send(this.Zone, this.Group, this.Node, MechoCommand.DN);
		} // setClose
		public override void setStop() {
			this.onConsole?.Invoke("MecoNetShade/set " + this.Address + " =st");
			this._Circuit.send(this.Zone, this.Group, this.Node, MechoCommand.ST);
		} // setStop
		public override void setFavorite() {
			this.onConsole?.Invoke("MecoNetShade/set " + this.Address + " =favorite");
			// Sends the G1, G2 or G3 command that Link chose for every shade in that Link.
			this._Circuit.send(this.Zone, this.Group, this.Node, this._Command);
		} // setFavorite

		/// <summary>Tech use only. No device equivalent.</summary>
		public void setPreset(int preset) {
			this.onConsole?.Invoke(String.Format("MecoNetShade/setPreset {0} to preset={1}", this.Address, preset));
			// Values outside 1 to 3 are ignored, leaving only the console line above.
			if (preset < 1 || preset > 3) {
				return;
			}

			// Maps 1 to G1, 2 to G2 and 3 to G3, whatever favorite Link chose.
			this._Circuit.send(this.Zone, this.Group, this.Node,
				preset == 3 ? MechoCommand.G3 :
				preset == 1 ? MechoCommand.G1 :
				MechoCommand.G2
			);
		} // setPreset

	} // MechoNetShade

} // SOLNOTEC.Devices
