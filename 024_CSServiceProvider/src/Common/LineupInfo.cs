/*
 * Holds one lineup record as plain public string fields, each starting as an empty string, so a
 * reader sees null only if a caller assigns it.
 */
namespace CSServiceProvider.Common
{
    public class LineupInfo
    {
        public string msoID = string.Empty;

        public string msoName = string.Empty;

        public string msoServiceType = string.Empty;

        public string headendID = string.Empty;

        public string headendDTV = string.Empty;

        public string headendCity = string.Empty;

        public string deviceName = string.Empty;

        public string deviceType = string.Empty;

        public string deviceDisplayName = string.Empty;

        public string msoMbrName = string.Empty;
        public string lineupID = string.Empty;
    }
}
