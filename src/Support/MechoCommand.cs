/*
 * Commands of the shade bus: open, close, stop and the three programmed favorite positions.
 */
namespace SOLNOTEC.Support {
	public enum MechoCommand {
		UP,
		DN,
		ST,
		G1,
		G2,
		G3
	} // MechoCommand
} // SOLNOTEC.Support
