namespace Tizen.TV.Service.PinPopup
{
    /// <summary>
    /// Version of the SAF common plug-in set that this plug-in is built with, as the other plug-ins
    /// of the set log it.
    /// </summary>
    public static class BuildVersion
    {
        public const string TAG_VERSION = "5.24.10290";
    }
}
