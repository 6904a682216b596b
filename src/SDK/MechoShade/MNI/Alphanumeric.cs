/*
 * Texts of the MNI shade driver: its name, setup steps, serial framing and setup item keys and
 * labels. Preset keys are string.Format(PRESET, PRESET_NAME or PRESET_GUID, number).
 */
namespace SOLNOTEC.SDK.MechoShade.MNI
{
	public static class Alphanumeric
	{
		public const string NAME = "Shade Network Interface";
		public const string URL = "README.md";
		public const string MNI = "MNI";
		public const string GUID = "6f1d2a4e-93c7-4b58-8e0a-2d5c7b19f3a6";

		/// <summary>The setup step, and the list choice for favorite G1.</summary>
		public const string STEP2 = "step2";
		/// <summary>List choice for favorite G2.</summary>
		public const string STEP3 = "step3";
		/// <summary>List choice for favorite G3.</summary>
		public const string STEP4 = "step4";
		/// <summary>Step the driver answers with null.</summary>
		public const string STEPBF = "stepbf";

		/// <summary>Each MNI line ends with a carriage return.</summary>
		public const string SERIAL_DELIMITER = "\r";

		public const string LIST_CONFIG = "favorite";
		public const string LIST_CONFIG_NAME = "Favorite";
		public const string LIST_CONFIG_PROMPT = "Favorite command of every shade: step2 G1, step3 G2, step4 G3";

		public const string PRESET = "preset{1}.{0}";
		public const string PRESET_NAME = "Shade {0} name";
		public const string PRESET_PROMPT = "Name of shade {0}";
		public const string PRESET_GUID = "Shade {0} address";
		public const string PRESET_GUID_NAME = "Address of shade {0} as zone.group.node";
	}
}
