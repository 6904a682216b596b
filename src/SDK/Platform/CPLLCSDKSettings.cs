/*
 * The UI rules of a paired device: which screen it shows, what its setup page prompts for and
 * the defaults of what it does not prompt for.
 */
namespace SOLNOTEC.SDK.Platform
{
	public class CPLLCSDKSettings
	{
		public bool isTesting;
		public string ui;
		public bool isDevice;
		/// <summary>Screen class.</summary>
		public string coverType;
		public string textClose;

		public bool promptScreen;
		public bool promptClick;
		public bool promptFields;
		public bool promptPin;
		public bool promptAuto;
		public bool promptFeedback;
		public bool promptTileOnly;
		public bool promptPolling;
		public bool promptIcons;

		public bool defClick;
		public bool defFeedback;
		public bool defHome;
		public bool defRoom;
		public bool defTileOnly;
		public string defAuto;

		public bool hasActions;
		public bool hasEvents;
		public bool hasClick;
		public bool hasTileOnly;
		public bool hasPin;
	}
}
