/*
 * Tunes the TV to a channel by one of several routes and then brings the TV viewer application to
 * the foreground. For IP sources, the channel string is split into major and minor numbers, and
 * the major number is sent as an HTTP GET to a local tuning service. The path segment of that
 * request is picked from the configured source type, and one source type skips the request and
 * only launches the viewer. MBR tuning passes the numbers and the current input source to Mbr. RF
 * tuning resolves a service ID, either by matching major/minor against live channel lists or by
 * program source ID, and sets it on a source control. TV Plus tuning builds a deep-link JSON
 * payload for the TV Plus API instead of tuning directly.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Net.Http;
using System.Threading.Tasks;

using Tizen.Applications;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Tizen.TV.Broadcast.Hybridcast.Live;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.System.Mbr;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.Types;
using Source = Tizen.TV.Broadcast.TVService.Types.Source;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Service.SAFCommonPluginLog;

namespace Tizen.TV.Service.TuneUtilPlugin
{
    public class Tune
    {        
        /// <summary>
        /// Being async void, this returns to its caller at the first await. The viewer launch below
        /// runs only after the HTTP request completes or fails.
        /// </summary>
        public static async void TuneIPChannel(string channelNum)
        {
            PluginLogger.I("channelNum = " + channelNum);
            string strMVPDType = CommonFunctions.GetMvpdType();
            int major = 0;
            int minor = 0;

            CommonFunctions.GetMajorMinorChannel(channelNum, ref major, ref minor);
            PluginLogger.I("major:" + major + ", minor:" + minor);

            // A null URL means the source type was not one of the mapped ones, or was the RVU
            // case. The request is then skipped, but the viewer launch below still runs.
            string mvpd_url = MakeMVPDUrl(strMVPDType, major);
            if (mvpd_url != null)
            {
                await TuneMVPDChannel(mvpd_url);
            }
            PluginLogger.I("");
            LaunchTVViewer();
            PluginLogger.I("End");
        }
        
        /// <summary>
        /// Builds the local tuning URL from the mapped segment and the major number only. For
        /// example, segment T and major 7 give ".../api/v1/T/tune/7"; the minor number never
        /// reaches the URL.
        /// </summary>
        private static string MakeMVPDUrl(string strSourceType, int major)
        {
            string strMVPDType = GetMVPDType(strSourceType);
            if (strMVPDType == null)
            {
                PluginLogger.E("strMVPDType is NULL. Check vconf value!!");
                return null;
            }

            int nTVSource = CommonFunctions.GetTVSource();
            PluginLogger.I("nTVSource : " + nTVSource + "==> 13 ~ 16 (HDMI 1~4)");

            string mvpd_url = "http://localhost:4000/api/v1/" + strMVPDType + "/tune/" + major;
            PluginLogger.I("MVPD Full URL : " + mvpd_url);

            return mvpd_url;
        }

        /// <summary>
        /// Switches the hybrid-profile source control to the current TV input before sending the
        /// request, so the input changes even if the request then fails. Exceptions, including the
        /// 60-second timeout, are caught and logged here, so nothing propagates to TuneIPChannel.
        /// </summary>
        private static async Task TuneMVPDChannel(string url)
        {
            var pSourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.HYBRID, 0);

            int nTVsource = CommonFunctions.GetTVSource();
            PluginLogger.I("nTVSource : " + nTVsource + "==> 13 ~ 16 (HDMI 1~4)");
            // The null-conditional skips the source switch when CreateSourceControl returns null.
            // The log line above maps values 13 to 16 to HDMI 1 to 4.
            pSourceControl?.SetSource((Source)nTVsource, "");

            try
            {
                HttpClient httpClient = new HttpClient();
                httpClient.Timeout = TimeSpan.FromMilliseconds(60000);

                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, url);
                var response = await httpClient.SendAsync(request);

                request?.Dispose();
                httpClient?.Dispose();
                pSourceControl?.Dispose();
            }
            catch (Exception e)
            {
                PluginLogger.E(e.Message);
            }
        }

        /// <summary>
        /// Maps the configured source type to a URL segment, and any unlisted string yields null.
        /// The RVU type is handled here by tuning at once and returning null, so no URL is built
        /// for it.
        /// </summary>
        private static string GetMVPDType(string strSourceType)
        {
            string strMVPDType = null;
            if (strSourceType == "livetv_rvu")
            {
                PluginLogger.I("rvu source");
                TuneRVUChannel();
                return null;
            }
            else if (strSourceType == "livetv_directv")
            {
                PluginLogger.I("directv");
                strMVPDType = "directv";
            }
            else if (strSourceType == "livetv_dish")
            {
                PluginLogger.I("dish");
                strMVPDType = "dish";
            }
            else if (strSourceType == "livetv_twc")
            {
                PluginLogger.I("twc");
                strMVPDType = "twc";
            }

            return strMVPDType;
        }
        /// <summary>
        /// RVU tuning consists of bringing the viewer to the foreground; no channel number is
        /// passed anywhere.
        /// </summary>
        private static void TuneRVUChannel()
        {
            JsonObject dict = new JsonObject();
            PluginLogger.I("");
            LaunchTVViewer();
            PluginLogger.I("End");
        }

        /// <summary>
        /// Unlike the IP route, both major and minor are sent, together with the current input
        /// source number.
        /// </summary>
        public static void TuneMBRChannel(string channelNum)
        {
            int major = 0;
            int minor = 0;

            CommonFunctions.GetMajorMinorChannel(channelNum, ref major, ref minor);
            PluginLogger.I("MBR source, Tune to major:(" + major + ") - minor:(" + minor + ")");

            int nTVSource = CommonFunctions.GetTVSource();
            PluginLogger.I("nTVSource : " + nTVSource + "==> 13 ~ 16 (HDMI 1~4)");
            Mbr.SendChannelNumberWithSourceType(major, minor, nTVSource);

            PluginLogger.I("");
            LaunchTVViewer();
            PluginLogger.I("End");
        }

        public static void TuneRFAntennaChannel(string channelNum, string sourceId)
        {
            PluginLogger.I("RF, channelNum:" + channelNum + ", sourceId:" + sourceId);
            ulong tcServiceID = 0;

            // Yields 0 when the lookup finds nothing or the needed input is empty, and that 0 is
            // still passed to SetSource below.
            tcServiceID = GetTCServiceIDForRF(sourceId, channelNum);

            // The using block disposes the source control after the viewer launch. setSourceResult
            // stays 0 when no control could be created.
            using (var pSourceControl = TVServiceAPI.Instance().CreateSourceControl(Profile.HYBRID, 0)) { 
                int setSourceResult = 0;
                if (pSourceControl != null)
                {
                    setSourceResult = pSourceControl.SetSource((Source)CommonFunctions.GetTVSource(), tcServiceID, "");
                }

                PluginLogger.I(" RF Tune!!!    ret : " + setSourceResult + " Source : " + CommonFunctions.GetTVSource() + " / TCServiceId : " + tcServiceID);

                LaunchTVViewer();
            }
            PluginLogger.I("End");
        }

        /// <summary>
        /// Sends up to three launch requests, stopping at the first one that does not throw.
        /// Example: if attempts one and two throw and the third succeeds, the loop ends with idx 3.
        /// If all three throw, the fourth pass sees idx 4 and returns. The return value is true on
        /// every path.
        /// </summary>
        private static bool LaunchTVViewer()
        {
            PluginLogger.I("");
            AppControl appcontrol = new AppControl();
            appcontrol.ApplicationId = "org.tizen.tv-viewer";

            bool isSuccessLaunchRequest = false;
            int idx = 0;
            do
            {
                idx++;
                if (idx > 3)
                {
                    PluginLogger.E("");
                    return true;
                }

                try
                {
                    PluginLogger.I("");
                    AppControl.SendLaunchRequest(appcontrol);
                    isSuccessLaunchRequest = true;
                    PluginLogger.I("isSuccessLaunchRequest is true");
                }
                catch (Exception e)
                {
                    PluginLogger.E(e.Message);
                }
            } while (!isSuccessLaunchRequest);

            return true;
        }

        /// <summary>
        /// Countries that use a channel list are matched by channel number. Others are matched by
        /// program source ID, and an empty source ID returns 0 without a lookup.
        /// </summary>
        public static ulong GetTCServiceIDForRF(string sourceId = "", string channelNumber = "")
        {
            ulong tcServiceID = 0;
            if (CommonFunctions.IsCountryUsingListofChannels())
            {
                tcServiceID = GetUSChannelServiceID(channelNumber);
            }
            else
            {
                if (string.IsNullOrEmpty(sourceId))
                {
                    PluginLogger.E("channel source_id error");
                    return 0;
                }

                CommonFunctions.GetTCServiceIdByProgramSourceID(sourceId, out tcServiceID);
            }

            return tcServiceID;
        }
        
        /// <summary>
        /// Scans the featured channels on pass k=0 and the tunable list on pass k=1, comparing
        /// major and minor. The break leaves only the inner foreach, so the second list is still
        /// scanned, and a match there replaces the value found in the first. Returns 0 on empty
        /// input, a missing Live API, or no match.
        /// </summary>
        private static ulong GetUSChannelServiceID(string channelNumber)
        {
            ulong serviceId = 0;
            if (string.IsNullOrEmpty(channelNumber))
            {
                PluginLogger.E("channelNumber error");
                return 0;
            }
            int major = 0; int minor = 0;
            CommonFunctions.GetMajorMinorChannel(channelNumber, ref major, ref minor);

            ILive pLiveAPI = HybridcastAPIFactory.GetLiveAPI();
            if (pLiveAPI == null)
            {
                PluginLogger.E("Error!!! Failed to get Live API.");
                return 0;
            }

            for (int k = 0; k < 2; k++)
            {
                List<LiveChannelAttribute> listLiveChannelAttribute = null;
                if (k == 0)
                {
                    pLiveAPI.GetFeaturedChannels(LiveContentActivity.LiveContentActivityHybridTv, out listLiveChannelAttribute);
                }
                else
                {
                    pLiveAPI.GetTunableChannelList(LiveContentActivity.LiveContentActivityHybridTv, out listLiveChannelAttribute);
                }
                
                // A list left null by the API skips that pass.
                if (listLiveChannelAttribute != null)
                {
                    foreach (LiveChannelAttribute attr in listLiveChannelAttribute)
                    {
                        // An exception on one attribute is logged and the scan moves on to the
                        // next attribute.
                        try
                        {
                            PluginLogger.I("attr.Major: " + attr.Major + ", attr.Minor: " + attr.Minor);
                            if ((attr.Major == major) && (attr.Minor == minor))
                            {
                                IServiceFinder pServiceFinder = HybridcastAPIFactory.GetServiceFinderAPI();

                                // Without a service finder, serviceId keeps its earlier value,
                                // which is 0 unless a previous pass matched.
                                if (pServiceFinder != null)
                                {
                                    pServiceFinder.GetServiceIDByLiveChannel(LiveContentActivity.LiveContentActivityHybridTv, attr, out ulong service_id);
                                    serviceId = service_id;
                                }
                                PluginLogger.I("serviceId: " + serviceId);
                                break;
                            }
                        }
                        catch (Exception e)
                        {
                            PluginLogger.E(e.Message);
                        }
                    }
                }
            }

            return serviceId;
        }

        /// <summary>
        /// A supplied tcServiceId is used as is. Otherwise it is derived from the provider and
        /// service IDs, and the pair is checked with GetTCServiceIdForVC; a failed check returns
        /// false before any deep link is sent. Also returns false when the TV Plus API is
        /// unavailable.
        /// </summary>
        public static bool TuneTVPlusChannel(string tcServiceId, string providerId, string serviceId, string linkType, string programId, string title)
        {
            string strtcServiceId;

            if (!string.IsNullOrEmpty(tcServiceId))
            {
                strtcServiceId = tcServiceId;
            }
            else
            {
                strtcServiceId = CommonFunctions.GetTCServiceIdFromProviderIDAndServiceID(providerId, serviceId);

                JsonObject triplet_set = new JsonObject { { "provider_id", providerId }, { "service_id", serviceId } };
                if (!CommonFunctions.GetTCServiceIdForVC(triplet_set))
                {
                    PluginLogger.E("Invalid Service Id!!. Failed to TVPlus Tune.");
                    return false;
                }
            }

            // cert_flag is fixed to "Yes". Null arguments are stored as JSON null values in the
            // serialized payload.
            JsonObject deeplink_jsondata = new JsonObject
            {
                { "TCServiceId", strtcServiceId },
                { "cert_flag", "Yes" },
                { "link_type", linkType },
                { "provider_id", providerId },
                { "service_id", serviceId },
                { "program_id", programId },
                { "title", title }
            };

            ITVPlus pTVPlusAPI = HybridcastAPIFactory.GetTVPlusAPI();
            bool ret = false;
            if (pTVPlusAPI != null)
            {
                ret = pTVPlusAPI.SetDeepLink(deeplink_jsondata.ToString());
                PluginLogger.I("deepLinkResult = " + ret);
            }

            return ret;
        }
    }
}
