/*
 * Holds filter parameters: source type, device, provider, mbr name, detected lineup list, antenna
 * mode and a detect flag.
 */
using CSServiceProvider.Common;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace CSServiceProvider.Model
{
    public class FilterPara
    {
        public TvSourceType eSourceType = TvSourceType.eTvSourceNone;
        public string device = string.Empty;
        public string provider = string.Empty;
        public string mbrname = string.Empty;
        public List<string> detectedLineupList = new List<string>();
        public AntennaMode antennaMode;
        public bool bIsUsingDetectPrd = false;

        /// <summary>
        /// Sets each field back to its default; the list is cleared in place rather than replaced,
        /// and antenna mode is set explicitly to Disabled.
        /// </summary>
        public void Reset()
        {
            eSourceType = TvSourceType.eTvSourceNone;
            device = string.Empty;
            provider = string.Empty;
            mbrname = string.Empty;
            detectedLineupList.Clear();
            antennaMode = AntennaMode.Disabled;
            bIsUsingDetectPrd = false;
        }
    }
}
