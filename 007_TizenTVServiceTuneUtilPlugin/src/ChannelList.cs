using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.System;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    /// <summary>
    /// The channels a search may tune to: the TV service's channel list for RF and MBR, and the
    /// box's lineup (a vconf list) for IP.
    /// </summary>
    public static class ChannelList
    {
        public const string VCONF_MVPD_CHANNEL_LIST = "db/menu/source/mvpd_channel_list";
        public const string VCONF_SLIVE_ACTIVATED = "db/menu/broadcasting/slive_activated";

        public static bool IsSliveActivated
        {
            get { return Vconf.GetBool(VCONF_SLIVE_ACTIVATED); }
        }

        /// <summary>
        /// "major-minor" of each channel, in the channel list's order.
        /// </summary>
        public static List<string> GetChannelNumberList(string channelType)
        {
            var list = new List<string>();
            foreach (ServiceData service in CommonFunctions.GetServices())
            {
                list.Add(CommonFunctions.GetChannelNumber(service));
            }
            PluginLogger.I(channelType + ": " + string.Join(",", list));
            return list;
        }

        /// <summary>
        /// The box's channel numbers, kept as written in the lineup (entries separated by ',').
        /// </summary>
        public static List<string> GetMVPDChannelNumberList()
        {
            var list = new List<string>();
            foreach (string number in (Vconf.GetString(VCONF_MVPD_CHANNEL_LIST) ?? "").Split(','))
            {
                if (number.Trim().Length > 0)
                {
                    list.Add(number.Trim());
                }
            }
            return list;
        }

        /// <summary>
        /// The program source id of each channel that has one.
        /// </summary>
        public static List<string> GetSourceIdList()
        {
            var list = new List<string>();
            foreach (ServiceData service in CommonFunctions.GetServices())
            {
                string sourceId = CommonFunctions.GetProgramSourceId(service);
                if (!string.IsNullOrEmpty(sourceId))
                {
                    list.Add(sourceId);
                }
            }
            return list;
        }
    }
}
