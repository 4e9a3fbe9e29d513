using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Tizen.TV.System;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Channel checks and tuning for search results, through the tune utility plug-in
    /// (TuneWrapper). The tunable channel numbers are read once and kept.
    /// </summary>
    internal class Tuning
    {
        private const string CHANNEL_TYPE = "memory/tv/channel_type";

        public static Tuning Instance { get; } = new Tuning();

        public TVServiceContext.RemoteContentConfig remoteContentConfig = TVServiceContext.GetRemoteContentConfig();

        private List<string> tunableChannels;

        private Tuning()
        {
        }

        /// <summary>"RF" (air, cable, satellite) unless the TV says otherwise ("IP", "MBR"…).</summary>
        public string GetChannelType()
        {
            string type = Vconf.GetString(CHANNEL_TYPE);
            return string.IsNullOrEmpty(type) ? "RF" : type;
        }

        public void GetVCTuableCHListAsnyc()
        {
            Task.Run(() => GetTunableChannels());
        }

        private List<string> GetTunableChannels()
        {
            if (tunableChannels == null)
            {
                tunableChannels = TuneWrapper.Instance.GetChannelNumberList() ?? new List<string>();
            }
            return tunableChannels;
        }

        /// <summary>A channel item is tunable when its number (channel_number, vc_channel.number or umd_channel.channel_number) is in the TV's channel list.</summary>
        public bool CheckTunable(SafeJsonElement item)
        {
            string number = (string)item?["channel_number"] ?? (string)item?["vc_channel"]?["number"] ?? (string)item?["umd_channel"]?["channel_number"];
            if (string.IsNullOrEmpty(number))
            {
                return false;
            }
            return GetTunableChannels().Contains(number);
        }

        public string GetTCServiceIdByProgramSourceID(string sourceID)
        {
            ulong id = TuneWrapper.Instance.GetServiceIDBYProgramID(sourceID);
            return id == 0 ? "" : id.ToString(CultureInfo.InvariantCulture);
        }

        public string GetUMDChannelNumberBySourceID(string sourceID)
        {
            string serviceID = GetTCServiceIdByProgramSourceID(sourceID);
            return serviceID == "" ? "" : TuneWrapper.Instance.GetChannelNumber(serviceID);
        }

        /// <summary>Tunes the channel of a result's umd_channel.</summary>
        public void TuneUMDChannel(SafeJsonElement rawData)
        {
            ProgramTuneUMDChannel(rawData?["umd_channel"]);
        }

        /// <summary>Tunes one umd channel entry: its channel number and source id.</summary>
        public void ProgramTuneUMDChannel(SafeJsonElement umdChannel)
        {
            string sourceID = (string)umdChannel?["source_id"] ?? "";
            string number = (string)umdChannel?["channel_number"];
            if (string.IsNullOrEmpty(number))
            {
                number = GetUMDChannelNumberBySourceID(sourceID);
            }
            SearchLogger.Log("tune channel " + number + ", source " + sourceID);
            TuneWrapper.Instance.SetTuneWithAOVChecking(number, sourceID);
        }

        public void TuneVcChannel(string channelNumber)
        {
            SearchLogger.Log("tune vc channel " + channelNumber);
            TuneWrapper.Instance.SetTuneWithAOVChecking(channelNumber, "");
        }

        /// <summary>Opens a TV Plus pay channel by deep link; "success" or "fail".</summary>
        public string DeeplinkVcTvodChannel(string channelNumber, string providerID, string serviceID, string title)
        {
            bool ok = TuneWrapper.Instance.SetTVPlusTune(channelNumber, providerID, serviceID, "deeplink", "", title);
            return ok ? "success" : "fail";
        }

        public void RemoveSliveEventListener()
        {
            tunableChannels = null;
        }
    }
}
