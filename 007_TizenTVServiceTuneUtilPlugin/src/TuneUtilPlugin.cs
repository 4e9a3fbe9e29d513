/*
 * Exposes channel tuning and channel lookups as a utility plugin. The channel type read from
 * CommonFunctions (RF, MBR or IP) decides both which list query runs and which tuning route in
 * Tune is taken. SetTune stores the channel number and source ID in fields that ChannelTune then
 * reads, so those fields must be set before it runs. The remaining members are pass-throughs that
 * convert between service IDs, channel numbers and major/minor pairs.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class TuneUtilPlugin : UtilityPlugIn 
    {
        /// <summary>
        /// Hold the last channel number and source ID given to a tune call; ChannelTune reads these
        /// instead of taking them as arguments.
        /// </summary>
        private string channelNum = string.Empty;
        private string sourceId = string.Empty;
        private string deviceType = string.Empty;
        private string lineupID = string.Empty;

        public TuneUtilPlugin()
        {
            PluginLogger.I("SAFCommonPlugin version: 5.24.10290");
        }

        /// <summary>
        /// RF and MBR share the same query keyed by type, and IP uses the MVPD list. Any other type
        /// returns an empty list.
        /// </summary>
        public List<string> GetChannelNumberList()
        {
            PluginLogger.I("IN GetChannelNumberList");
            string channelType = CommonFunctions.GetChannelType();
            List<string> channelNumberList = new List<string>();

            switch (channelType)
            {
                case "RF":
                    channelNumberList = ChannelList.GetChannelNumberList(channelType);
                    break;
                case "MBR":
                    channelNumberList = ChannelList.GetChannelNumberList(channelType); ;
                    break;
                case "IP":
                    channelNumberList = ChannelList.GetMVPDChannelNumberList();
                    break;
            }

            return channelNumberList;
        }

        /// <summary>
        /// Source IDs exist only for RF and MBR; IP and unknown types return an empty list.
        /// </summary>
        public List<string> GetSourceIdList()
        {
            PluginLogger.I("IN GetSourceIdList");
            string channelType = CommonFunctions.GetChannelType();
            List<string> sourceIdList = new List<string>();

            switch (channelType)
            {
                case "RF":
                case "MBR":
                    sourceIdList = ChannelList.GetSourceIdList();
                    break;
                case "IP":
                    PluginLogger.I("Not support MVPD case to get SourceID");
                    break;                
                default:
                    break;
            }

            return sourceIdList;
        }

        public void SetTune(string strChannelNum, string strSourceId)
        {
            PluginLogger.I("strChannelNum = " + strChannelNum + ",strSourceId = " + strSourceId);
            channelNum = strChannelNum;
            sourceId = strSourceId;

            string channelType = CommonFunctions.GetChannelType();
            ChannelTune(channelType);
            PluginLogger.I("End");
        }

        /// <summary>
        /// In AOV mode the request is handed to LaunchAOVMode and no tuning through Tune happens
        /// here. Otherwise SetTune stores the same values again and tunes.
        /// </summary>
        public void SetTuneWithAOVChecking(string strChannelNum, string strSourceId)
        {
            PluginLogger.I("strChannelNum = " + strChannelNum + ",strSourceId = " + strSourceId);
            channelNum = strChannelNum;
            sourceId = strSourceId;

            string channelType = CommonFunctions.GetChannelType();

            if (CommonFunctions.IsAOVMode())
            {
                CommonFunctions.LaunchAOVMode(channelType, channelNum, sourceId);
            }
            else
            {
                SetTune(strChannelNum, strSourceId);
            }
            PluginLogger.I("End");
        }

        /// <summary>
        /// Returns true for every input without inspecting the arguments.
        /// </summary>
        public bool CheckTunable(string strChannelNum, string strSourceId)
        {
            return true;
        }

        public bool SetTVPlusChannel(string tcServiceId = null, string providerId = null, string serviceId = null, string linkType = null, string programId = null, string title = null)
        {
            PluginLogger.I("SetTVPlus linkType = " + linkType + " serviceId = " + serviceId + " providerId = " + providerId + " tcServiceId = " + tcServiceId);

            bool ret = Tune.TuneTVPlusChannel(tcServiceId, providerId, serviceId, linkType, programId, title);
            PluginLogger.I("SetTVPlus ret = " + ret);
            return ret;
        }

        /// <summary>
        /// An unknown type logs MsoConfig and tunes nothing. The IP route is async void, so this
        /// returns before its HTTP request finishes.
        /// </summary>
        private void ChannelTune(string channelType)
        {
            switch (channelType)
            {
                case "RF":
                    PluginLogger.I("tune RF!");
                    Tune.TuneRFAntennaChannel(channelNum, sourceId);
                    break;

                case "IP":
                    PluginLogger.I("tune IP! it contains RVU");
                    Tune.TuneIPChannel(channelNum);
                    break;

                case "MBR":
                    PluginLogger.I("tune MBR!");
                    Tune.TuneMBRChannel(channelNum);
                    break;
                default:
                    PluginLogger.E("TUNE FAILED!!!, MsoConfig:" + CommonFunctions.MsoConfig);
                    break;
            }
        }

        public ulong GetServiceIDBYProgramSourceID(string sourceID)
        {
            ulong tcServiceId = 0;

            CommonFunctions.GetTCServiceIdByProgramSourceID(sourceID, out tcServiceId);

            return tcServiceId;
        }
        /// <summary>
        /// The out call always overwrites the -1 initial values; the result holds exactly the keys
        /// "major" and "minor".
        /// </summary>
        public Dictionary<string, int> GetMajorAndMinorBYServiceID(string serviceID)
        {
            int major = -1;
            int minor = -1;
            CommonFunctions.GetMajorAndMinor(serviceID, out major, out minor);
            return new Dictionary<string, int>
            {
                { "major", major },
                { "minor", minor }
            };
        }

        /// <summary>
        /// Parsed with the invariant culture. ulong.Parse throws if the helper returns null or
        /// non-numeric text.
        /// </summary>
        public ulong GetTVPLUSServiceID(string serviceID, string providerID)
        {
            return ulong.Parse(CommonFunctions.GetTCServiceIdFromProviderIDAndServiceID(providerID, serviceID), CultureInfo.InvariantCulture);
        }

        public bool IsSliveActive()
        {
            return ChannelList.IsSliveActivated;
        }

        public string GetChannelNumber(string tcServiceId)
        {
            return CommonFunctions.GetChannelNumber(tcServiceId);
        }
        
        
    }
}
