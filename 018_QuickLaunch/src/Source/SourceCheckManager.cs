/*
 * Works out what the TV is showing and sorts it into a quick-launch source (QLSource) and an AI
 * hint source, then records the result as KPI context. Initialize runs one detection pass. It
 * reads the full-screen app id from vconf and takes one of four paths: the TV viewer's broadcast
 * source, the standalone TV app, the audio-focused zone in multiview, or a generic app case. The
 * two results, currentAppId and contextForKPI are instance state that the public getters read
 * later, and Terminate resets them. GetDeviceType only decides while aiHintSource is None, so an
 * earlier decision in the pass is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.System.RscManCenter;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SourceList;
using QuickLaunch.Kpi;
using static QuickLaunch.Data.KPI.KPIDataConstants;

using Vconf = Tizen.TV.System.Vconf;

namespace QuickLaunch.Source
{
    class SourceCheckManager : Singleton<SourceCheckManager>
    {
        /// <summary>
        /// Vconf keys read by GetFullScreenAppId and IsMultiViewMode; the HbbTV key is read only
        /// when the full-screen app is the HbbTV app.
        /// </summary>
        private string VCONF_KEY_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        private string VCONF_KEY_HBBTV_APP_ID = "memory/hbbtv/app_tizen_id";
        private string VCONF_KEY_MULTISCREEN_INFO = "memory/multiscreen/info";

        private string APP_ID_HBBTV = "org.tizen.hbbtv";
        private string APP_ID_TVPLUS_APP = "HEPsqFNie0.tvplusstandalone";

        /// <summary>
        /// Results of the last detection pass; both keep their values until the next
        /// CheckCurrentSource or Terminate.
        /// </summary>
        private QLSource qlSource;
        private AIHintSource aiHintSource;

        /// <summary>
        /// currentAppId is overwritten by GetFullScreenAppId and, in multiview, by the focused
        /// zone's app, and IsDefaultServiceCase tests it. contextForKPI only grows during a pass
        /// and is cleared only by Terminate.
        /// </summary>
        private string currentAppId = string.Empty;
        private string contextForKPI = string.Empty;

        private string aiHintAppListFilePath = Tizen.Applications.Application.Current.DirectoryInfo.Resource
                                + "AppList.txt";
        /// <summary>
        /// Order matters: GetTVVIewerAppID uses an entry's index as the viewer id, so
        /// org.tizen.tv-viewer-sub3 maps to 3.
        /// </summary>
        private static readonly List<string> TvViewerList = new List<string>
                                                            {
                                                                "org.tizen.tv-viewer",
                                                                "org.tizen.tv-viewer-sub1",
                                                                "org.tizen.tv-viewer-sub2",
                                                                "org.tizen.tv-viewer-sub3",
                                                                "org.tizen.tv-viewer-sub4",
                                                                "org.tizen.tv-viewer-sub5",
                                                                "org.tizen.tv-viewer-sub6"
                                                            };
        /// <summary>
        /// Static, so every instance shares it; IsDefaultServiceCase fills it on first use through
        /// ReadDefaultServiceApp.
        /// </summary>
        private static List<string> DefaultNotServiceAppList = new List<string>();
        /// <summary>
        /// Runs one detection pass without clearing anything first. Calling it twice without
        /// Terminate appends a second app id to the old context. A hint left over from the earlier
        /// pass also makes GetDeviceType skip its lookup.
        /// </summary>
        public void Initialize()
        {
            CheckCurrentSource();
        }

        /// <summary>
        /// Restores the starting state CheckCurrentSource expects, with aiHintSource at None and an
        /// empty context.
        /// </summary>
        public void Terminate()
        {
            qlSource = QLSource.ETC;
            aiHintSource = AIHintSource.None;
            currentAppId = string.Empty;
            contextForKPI = string.Empty;
        }

        /// <summary>
        /// Every hint except STB collapses to LiveTV, so a Game or App hint still yields "livetv";
        /// only STB yields "stb".
        /// </summary>
        public string GetSourceForChannelHint()
        {
            return ((aiHintSource == AIHintSource.STB) ? AIHintSource.STB : AIHintSource.LiveTV).ToString().ToLowerInvariant();
        }

        public bool IsSTBSource()
        {
            bool isSTB = (aiHintSource == AIHintSource.STB) ? true : false;
            return isSTB;
        }

        /// <summary>
        /// Lowercased enum name, e.g. AIHintSource.LiveTV becomes "livetv".
        /// </summary>
        public string GetAIHintSource()
        {
            return aiHintSource.ToString().ToLowerInvariant();
        }

        /// <summary>
        /// Also true for HDMI set-top boxes that GetDeviceType marks only as QLSource.STB, even
        /// though IsSTBSource is false for them.
        /// </summary>
        public bool IsChannelKeyCase()
        {
            bool isLiveTVOrSTBCase = (qlSource == QLSource.TV) || (qlSource == QLSource.STB);
            Log.E($"QLSource : {qlSource}, IsChannelKeyCase : {isLiveTVOrSTBCase}");
            return isLiveTVOrSTBCase;
        }

        public QLSource GetCurrentSource()
        {
            Log.E($" {this.qlSource}");
            return this.qlSource;
        }
        /// <summary>
        /// Branch order sets precedence: a TV viewer in full screen wins over multiview, and the
        /// app case is the fallback. The KPI context is built as app id, then ":" plus the hint,
        /// then ":" plus the source type. For example, the main viewer on the tuner gives
        /// "org.tizen.tv-viewer:livetv:tuner".
        /// </summary>
        private void CheckCurrentSource()
        {
            Log.E("==== Check Current Source Start ====");

            Tizen.TV.Broadcast.TVService.Types.Source sourceType = SourceUtility.UNKNOWN_SOURCE_TYPE;
            // Also starts the KPI context, because GetFullScreenAppId appends the id to
            // contextForKPI.
            string fullScreenAppId = GetFullScreenAppId();

            // An empty id from a failed read makes IsFullScreenAppIsTVViewer read vconf again,
            // which appends to contextForKPI a second time.
            if (IsFullScreenAppIsTVViewer(fullScreenAppId))
            {
                // Id 0 is org.tizen.tv-viewer's position in TvViewerList; it is queried even when
                // the full-screen app is a sub viewer.
                SourceUtility.GetTVViewerSourceType(0, out sourceType);

                // On the tuner the TV/LiveTV pair is set first, so the following GetDeviceType
                // returns early; other inputs go through the device-type lookup.
                if (sourceType == Tizen.TV.Broadcast.TVService.Types.Source.TUNER)
                {
                    UpdateTVSource();
                }

                GetDeviceType(sourceType);
            }
            else if (fullScreenAppId == APP_ID_TVPLUS_APP)
            {
                UpdateTVSource();
            }
            else if (IsMultiViewMode())
            {
                GetSourceAndDeviceTypeMultiviewCase();
            }
            else
            {
                UpdateSourcesAppCase();
            }

            if(aiHintSource != AIHintSource.None)
                contextForKPI += ":" + aiHintSource.ToString().ToLowerInvariant();

            // Only the TV viewer branch assigns this local, so the multiview and app paths add no
            // source-type part.
            if (sourceType != SourceUtility.UNKNOWN_SOURCE_TYPE)
                contextForKPI += ":" + sourceType.ToString().ToLowerInvariant();

            // The same context string is recorded under both KPI categories.
            Singleton<KPIDataLogger>.GetInstance().SetData(KPIDataCategory.EV003, "context", contextForKPI);
            Singleton<KPIDataLogger>.GetInstance().SetData(KPIDataCategory.EV004, "context", contextForKPI);
            
            Log.E($"QLSource : {qlSource}, AI Hint Source : {aiHintSource}");

            Log.E("==== Check Current Source End ====");
        }

        private void UpdateTVSource()
        {
            qlSource = QLSource.TV;
            aiHintSource = AIHintSource.LiveTV;
        }

        /// <summary>
        /// Decides only when no hint exists yet. The device type comes from the source list through
        /// SourceUtility; values not listed below map to Others.
        /// </summary>
        private void GetDeviceType(Tizen.TV.Broadcast.TVService.Types.Source sourceType)
        {
            if(aiHintSource != AIHintSource.None)
            {
                Log.E("No need to get device type because already ai hint decided.");
                return;
            }

            DeviceType type = (DeviceType)SourceUtility.GetDeviceTypeBySourceType(sourceType);
            Log.E($"DeviceType : {type}");

            switch (type)
            {
                case DeviceType.DEVICE_TYPE_GAME:
                    aiHintSource = AIHintSource.Game;
                    break;
                
                case DeviceType.DEVICE_TYPE_PC:
                    aiHintSource = AIHintSource.PC;
                    break;

                // All four STB variants set QLSource.STB, which makes IsChannelKeyCase true. Only
                // DEVICE_TYPE_STB and DEVICE_TYPE_HDMI_STB_MHL set the STB hint. The other two
                // leave aiHintSource as it was (None after Terminate), so GetSourceForChannelHint
                // gives "livetv" for them.
                case DeviceType.DEVICE_TYPE_STB:
                case DeviceType.DEVICE_TYPE_STB_HDMI:
                case DeviceType.DEVICE_TYPE_STB_HDMI_MHL:
                case DeviceType.DEVICE_TYPE_HDMI_STB_MHL:
                    if (type == DeviceType.DEVICE_TYPE_STB ||
                        type == DeviceType.DEVICE_TYPE_HDMI_STB_MHL)
                    {
                        aiHintSource = AIHintSource.STB;
                    }

                    qlSource = QLSource.STB;

                    break;

                case DeviceType.DEVICE_TYPE_DONGLE_STICK_PC:
                case DeviceType.DEVICE_TYPE_HOME_THEATER:
                case DeviceType.DEVICE_TYPE_SOUND_DEVICE:
                    aiHintSource = AIHintSource.HTS;
                    break;

                default:
                    aiHintSource = AIHintSource.Others;
                    break;
            }
        }

        private bool IsTVViewer(string appID)
        {
            return TvViewerList.Contains(appID);
        }

        /// <summary>
        /// An empty argument triggers a new vconf read through GetFullScreenAppId, with its side
        /// effects on currentAppId and contextForKPI.
        /// </summary>
        private bool IsFullScreenAppIsTVViewer(string appId = "")
        {
            if (appId == string.Empty)
            {
                appId = GetFullScreenAppId();
            }
            return IsTVViewer(appId);
        }

        /// <summary>
        /// Sets currentAppId and appends it to contextForKPI on every call; after an exception the
        /// appended value is empty. When the HbbTV app holds the screen, the id stored under the
        /// HbbTV key replaces it. If that key is empty, the HbbTV app id is kept.
        /// </summary>
        private string GetFullScreenAppId()
        {
            try
            {
                currentAppId = Vconf.GetString(VCONF_KEY_FULLSCREEN_APPID);
                Log.E(VCONF_KEY_FULLSCREEN_APPID + " : " + currentAppId);

                if (currentAppId == APP_ID_HBBTV)
                {
                    currentAppId = Vconf.GetString(VCONF_KEY_HBBTV_APP_ID);
                    Log.E(VCONF_KEY_HBBTV_APP_ID + " : " + currentAppId);

                    if (string.IsNullOrEmpty(currentAppId))
                    {
                        currentAppId = APP_ID_HBBTV;
                    }
                }
            }
            catch (Exception e)
            {
                Log.E(e.Message);
                currentAppId = string.Empty;
            }
            
            this.contextForKPI += currentAppId;
            return currentAppId;
        }

        /// <summary>
        /// Reached by any full-screen app that is neither a TV viewer nor the standalone TV app,
        /// outside multiview.
        /// </summary>
        private void UpdateSourcesAppCase()
        {
            Log.E("");
            qlSource = QLSource.ETC;
            aiHintSource = AIHintSource.App;
        }

        /// <summary>
        /// A plain substring test, so only the compact text "mode":"on" with no spaces counts. A
        /// null value or a read exception means not multiview.
        /// </summary>
        public bool IsMultiViewMode()
        {
            bool isMultiView = false;

            try
            {
                string multiviewInfo = Vconf.GetString(VCONF_KEY_MULTISCREEN_INFO);
                isMultiView = multiviewInfo != null
                              && multiviewInfo.Contains("\"mode\":\"on\"");
            }
            catch (Exception e)
            {
                Log.E(e.Message);
            }
            Log.E($"{isMultiView}");
            return isMultiView;
        }

        /// <summary>
        /// Takes the zone that holds audio focus and classifies its app the same way
        /// CheckCurrentSource does for full screen. currentAppId becomes that zone's app, so
        /// IsDefaultServiceCase then tests it instead of the full-screen app. Nothing changes when
        /// the zone list is null or no zone id matches.
        /// </summary>
        private void GetSourceAndDeviceTypeMultiviewCase()
        {
            int audioZoneFocused;

            // A non-zero return is only logged; the out value is still used for the zone lookup
            // below.
            if (RscCenter.GetAudioFocus(out audioZoneFocused) != 0)
            {
                Log.E("fail to get focused zone");
            }
            Log.E($"multiview current focused zone : {audioZoneFocused}");

            List<RscZone> zoneList = RscCenter.GetZoneList();

            if (null != zoneList)
            {
                RscZone focusedZone = zoneList.Find(zone => zone.GetZoneId() == audioZoneFocused);
                if (null != focusedZone && null != focusedZone)
                {
                    currentAppId = focusedZone.GetAppId();
                    Log.E("multiview current focused zone : " + currentAppId);

                    if (IsTVViewer(currentAppId))
                    {
                        Tizen.TV.Broadcast.TVService.Types.Source sourceType;
                        // A sub viewer passes its list index as the viewer id, so sub2 queries
                        // viewer 2.
                        SourceUtility.GetTVViewerSourceType(GetTVVIewerAppID(currentAppId), out sourceType);

                        if (sourceType == Tizen.TV.Broadcast.TVService.Types.Source.TUNER)
                        {
                            UpdateTVSource();
                        }

                        GetDeviceType(sourceType);
                    }
                    else
                    {
                        UpdateSourcesAppCase();
                    }
                }
            }
        }

        /// <summary>
        /// Maps a viewer app id to its TvViewerList index; ids not in the list map to 0, the index
        /// of org.tizen.tv-viewer.
        /// </summary>
        private int GetTVVIewerAppID(string appId)
        {
            if (TvViewerList.Contains(appId))
            {
                return TvViewerList.IndexOf(appId);
            }
            return TvViewerList.IndexOf("org.tizen.tv-viewer");
        }

        /// <summary>
        /// Loads AppList.txt one app id per line, drops duplicates and returns true. If the file is
        /// missing, the built-in list is used and it returns false. A read error also returns false
        /// and keeps any lines read before it. An empty file leaves the list empty, so
        /// IsDefaultServiceCase reads the file again on every call.
        /// </summary>
        private bool ReadDefaultServiceApp()
        {
            Log.E("Reading Default Service App data");
            DefaultNotServiceAppList.Clear();

            if (new global::System.IO.FileInfo(aiHintAppListFilePath).Exists)
            {
                try
                {
                    using (global::System.IO.StreamReader streamReader = new global::System.IO.StreamReader(aiHintAppListFilePath))
                    {
                        string line;

                        while ((line = streamReader.ReadLine()) != null)
                        {
                            if (!DefaultNotServiceAppList.Contains(line))
                                DefaultNotServiceAppList.Add(line);
                        }

                        foreach(string app in DefaultNotServiceAppList)
                        {
                            Log.E(app);
                        }
                    }
                    return true;
                }
                catch(Exception e)
                {
                    Log.E(e.ToString());
                    return false;
                }
            }
            else
            {
                Log.E(aiHintAppListFilePath + " file not found. use default");

                // Replaces the static list object rather than adding to the cleared one.
                DefaultNotServiceAppList = new List<string>()
                {
                    "com.quavilor.tv.cobalt-yt",
                    "com.quavilor.tv.cobalt-yttv",
                    "PvWgqxV3Xa.YouTubeTV",
                    "9Ur5IzDKqV.TizenYouTube",
                    "org.tizen.netflix-app",
                    "org.tizen.ignition",
                    "org.tizen.primevideo",
                    "evKhCgZelL.AmazonIgnitionLauncher2",
                    "com.quavilor.tv.airplay-app",
                    "com.quavilor.tv.airplay-app-2",
                    "com.quavilor.tv.aria-video",
                    "com.quavilor.tv.aria-dummy",
                    "org.tizen.apple.apple-music-dummy",
                    "org.tizen.apple.apple-music",
                    "GR7TWEBh5d.BBCSounds",
                    "DqEoaplKlw.bbchybrid",
                    "73iTZRTc34.Stan",
                    "as6cYRgkPy.Binge",
                    "gw9qm48u5h.bingepro",
                    "dTzBJFdRyA.BingeKorea",
                    "VwdfiU0JsZ.TataPlayBinge",
                    "vDKLkNtTnF.BINGETV",
                    "MCmYXNxgcu.DisneyPlus",
                    "Di0N6xZMEA.disneyplus",
                    "fiZNCxMSEA.hotstar",
                    "AwJZqXfE51.DisneyPlusHotstar",
                    "skysh0WTIM.SkyShowtime",
                    "n6S2SUpfXh.Sky",
                    "J0zX4W0EmB.SkyX",
                    "Mo5FtpAjGy.Skyonline",
                    "TLryVtCJTE.SkyMediaPlayer",
                    "b8Mq93mWNw.SkyQ",
                    "uM63Wq7UPQ.SkyQ",
                    "UFZA2CEUH3.SKY",
                    "Iot64lCZhF.SkyOnline",
                    "lHzkQDHWUR.NowTVEurope",
                    "jcz0WrZYdy.NOWTV",
                    "1Qb6IoAcGC.NowTV",
                    "cMayyd7lOh.SkyNewsArabiaProduction"
                };
                return false;
            }
        }
        /// <summary>
        /// False when currentAppId is on the not-serviced list, true otherwise, including for an
        /// empty id. Loads the list only while it is empty.
        /// </summary>
        public bool IsDefaultServiceCase()
        {
            if (DefaultNotServiceAppList.Count == 0)
            {
                ReadDefaultServiceApp();
            }
            if (DefaultNotServiceAppList.Contains(currentAppId))
            {
                Log.E("Do not service default");
                return false;
            }
            else
            {
                Log.E("Default service case");
                return true;
            }
        }
    }
}
