/*
 * Enumerates clipboard content kinds and the states a clipboard sharing connection can be in.
 */
namespace MultiControlApp.ClipboardStringboard.Data
{
    public enum ClipboardType
    {
        ForSync = 0,
        Text,
        Image,
        /// <summary>
        /// Text and Image take 1 and 2 implicitly, so no member here has the value 3.
        /// </summary>
        HTML = 4,
        File = 5
    }
	
	public enum ClipboardStatus
    {
        Unknown = -1,
        None = 0,
        Connecting,
        Ready,
        Connected,
        Sharing,
        Failed,
        FailedTurnOnWiFiFromPhone,
        Closed,
        ClosedByUser
    }
}
