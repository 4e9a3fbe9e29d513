// Stand-in for the TV service (tuner, channels, sources), over the stand-in host's DeviceStore:
// "tvservice/source" is the current source (a Source name or number; unknown reads as TUNER),
// "tvservice/current" the current channel ("major,minor,serviceId"), "tvservice/services" the
// channel list ("major,minor,serviceId" entries, with ",programSourceId" where a channel has one,
// separated by ';') and
// "tvservice/service/<serviceId>/name" a channel's name. No channel is known unless a run sets one.
// Setting the source writes "tvservice/source" (its number) and, with a service, "tvservice/service_id".
using System;
using System.Collections.Generic;
using System.Globalization;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService
{
    public class TVServiceAPI
    {
        private static readonly TVServiceAPI instance = new TVServiceAPI();

        public static TVServiceAPI Instance() => instance;

        /// <summary>
        /// The profile and windowId arguments are not used. Every object made here reads and writes
        /// the same device values, so objects made for different windows share one state.
        /// </summary>
        public IServiceNavigation CreateServiceNavigation(Profile profile, int windowId = 0) => new Navigation();

        public IServiceDataUtility CreateServiceDataUtility(Profile profile, int windowId) => new DataUtility();

        public ISourceControl CreateSourceControl(Profile profile, ushort windowId = 0) => new SourceControl();

        public IAVControl CreateAVControl(Profile profile, int windowId = 0) => new AVControl();

        public IRatingUtil CreateRatingUtil(Profile profile, int windowId = 0) => new RatingUtil();

        /// <summary>A locked channel unblocked with the PIN for now: "tvservice/temp_unblocked=true".</summary>
        private sealed class RatingUtil : IRatingUtil
        {
            public int FlagTempUnblockedZiggoChildLock(ref bool unblocked)
            {
                unblocked = DeviceStore.GetBool("tvservice/temp_unblocked");
                return 0;
            }

            public void Dispose()
            {
            }
        }

        private static bool TryParseService(string text, ServiceData data)
        {
            string[] parts = text.Split(',');
            if (parts.Length < 3
                || !int.TryParse(parts[0], NumberStyles.Integer, CultureInfo.InvariantCulture, out int major)
                || !int.TryParse(parts[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out int minor)
                || !ulong.TryParse(parts[2], NumberStyles.Integer, CultureInfo.InvariantCulture, out ulong id))
            {
                return false;
            }
            data.Set(ServiceDataTag.CHANNEL_MAJOR, major);
            data.Set(ServiceDataTag.CHANNEL_MINOR, minor);
            data.Set(ServiceDataTag.SERVICE_ID, id);
            if (parts.Length > 3) data.Set(ServiceDataTag.PROGRAM_SOURCE_ID, parts[3]);
            return true;
        }

        private sealed class Navigation : IServiceNavigation
        {
            /// <summary>The antenna and service modes are device values ("tvservice/antenna_mode", "tvservice/service_mode").</summary>
            public int GetTvMode(TvMode tvMode)
            {
                tvMode.antennaMode = (Tizen.TV.Broadcast.Hybridcast.Types.AntennaMode)DeviceStore.GetInt("tvservice/antenna_mode");
                tvMode.serviceMode = (Tizen.TV.Broadcast.Hybridcast.Types.ServiceMode)DeviceStore.GetInt("tvservice/service_mode");
                return 0;
            }

            /// <summary>Writes the modes and, with a channel, "tvservice/service_id"; 1 is success.</summary>
            public int SetTvMode(TvMode tvMode, string appId) => SetTvMode(tvMode, 0, appId);

            public int SetTvMode(TvMode tvMode, ulong serviceId, string appId)
            {
                DeviceStore.Set("tvservice/antenna_mode", (int)tvMode.antennaMode);
                DeviceStore.Set("tvservice/service_mode", (int)tvMode.serviceMode);
                if (serviceId != 0) DeviceStore.Set("tvservice/service_id", serviceId);
                return 1;
            }

            public int GetCurrentServiceInfo(CriteriaHelper criteria, ServiceData data)
            {
                // The criteria argument is not used. A value that does not parse returns 0 and
                // leaves data as it was. For example, "7,1,1001" sets major 7, minor 1 and service
                // id 1001.
                return TryParseService(DeviceStore.GetString("tvservice/current"), data) ? 1 : 0;
            }

            public int GetServiceList(CriteriaHelper criteria, List<ServiceData> list)
            {
                // The criteria argument is not used, so no channel is filtered out. Parsed entries
                // are added after whatever the list already holds, and the count returned is that
                // of the whole list.
                foreach (string entry in DeviceStore.GetString("tvservice/services").Split(';', StringSplitOptions.RemoveEmptyEntries))
                {
                    var data = new ServiceData();
                    if (TryParseService(entry.Trim(), data)) list.Add(data);
                }
                return list.Count;
            }

            public void Dispose()
            {
            }
        }

        private sealed class DataUtility : IServiceDataUtility
        {
            /// <summary>
            /// The displayName argument is not used. Without a stored name, false is returned and
            /// name is left as passed in.
            /// </summary>
            public bool GetServiceName(ulong serviceId, ref string name, bool displayName)
            {
                string key = "tvservice/service/" + serviceId.ToString(CultureInfo.InvariantCulture) + "/name";
                if (!DeviceStore.Contains(key)) return false;
                name = DeviceStore.GetString(key);
                return true;
            }

            public void Dispose()
            {
            }
        }

        private sealed class SourceControl : ISourceControl
        {
            public int GetCurrentSourceInfo(ref Source source)
            {
                string text = DeviceStore.GetString("tvservice/source");
                source = Enum.TryParse(text, out Source parsed) ? parsed : Source.TUNER;
                return 0;
            }

            public int SetSource(Source source, string option) => SetSource(source, 0, option);

            public int SetSource(Source source, ulong serviceId, string option)
            {
                // The option argument is not used, and nothing is actually switched. Only the
                // device values change, and 0 is returned either way.
                DeviceStore.Set("tvservice/source", (int)source);
                if (serviceId != 0) DeviceStore.Set("tvservice/service_id", serviceId);
                return 0;
            }

            /// <summary>"tvservice/source_state": a SourceState name or number; unknown reads as Initializing.</summary>
            public int GetSourceState(ref SourceState state)
            {
                string text = DeviceStore.GetString("tvservice/source_state");
                state = Enum.TryParse(text, out SourceState parsed) ? parsed : SourceState.Initializing;
                return 0;
            }

            public int SetPreviewSource(Source source, string option) => SetPreviewSource(source, 0, option);

            /// <summary>Writes "tvservice/preview_source" (its number) and, with a service, "tvservice/preview_service_id".</summary>
            public int SetPreviewSource(Source source, ulong serviceId, string option)
            {
                DeviceStore.Set("tvservice/preview_source", (int)source);
                if (serviceId != 0) DeviceStore.Set("tvservice/preview_service_id", serviceId);
                return 0;
            }

            public void Dispose()
            {
            }
        }
    
        /// <summary>Picture and audio state, over the device store: "tvservice/resolution" and
        /// "tvservice/av_status" (names or numbers), "tvservice/rating_locked" and
        /// "tvservice/atsc3_cert_watch" (true/false).</summary>
        private sealed class AVControl : IAVControl
        {
            public int GetResolution(ref Resolution resolution, ResolutionInformation information)
            {
                string text = DeviceStore.GetString("tvservice/resolution");
                // A value that does not parse leaves resolution as passed in. The information
                // argument is neither read nor filled.
                if (Enum.TryParse(text, out Resolution parsed)) resolution = parsed;
                return 0;
            }

            public int GetAVStatus(ref AVStatus status)
            {
                string text = DeviceStore.GetString("tvservice/av_status");
                if (Enum.TryParse(text, out AVStatus parsed)) status = parsed;
                return 0;
            }

            public int GetRatingLockState(ref bool locked)
            {
                locked = DeviceStore.GetBool("tvservice/rating_locked");
                return 0;
            }

            public int GetATSC3ServiceCertWatchStatus(ref bool watchInvalidCert)
            {
                watchInvalidCert = DeviceStore.GetBool("tvservice/atsc3_cert_watch");
                return 0;
            }

            public void Dispose()
            {
            }
        }
    }
}
