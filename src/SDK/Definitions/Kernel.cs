/*
 * Names shared by the framework's paired devices: screen classes and op options.
 */
namespace SOLNOTEC.SDK.Definitions
{
	public static class Kernel
	{
		/// <summary>Screen class and UI of a button.</summary>
		public const string BUTTON_DEVICE = "button";
		/// <summary>Op option: not shown.</summary>
		public const string OP_HIDDEN = "hidden";
	}
}
