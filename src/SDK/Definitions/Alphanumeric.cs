/*
 * Texts shared by the framework's paired devices.
 */
namespace SOLNOTEC.SDK.Definitions
{
	public static class Alphanumeric
	{
		/// <summary>Module name of a paired button.</summary>
		public const string BUTTON = "CPLLCSDKPairedButton";
	}
}
