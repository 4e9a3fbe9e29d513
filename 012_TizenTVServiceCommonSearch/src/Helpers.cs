using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.System;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Always-on voice (AOV): when the TV was woken by voice, the search window is raised to the
    /// notification level, and the AOV service is told when the search opens normally.
    /// </summary>
    internal class AOVController
    {
        public static AOVController Instance { get; } = new AOVController();

        private bool raised;

        private AOVController()
        {
        }

        public bool IsAOVModeOn()
        {
            return VconfWrapper.Instance.GetIntVconf(VconfWrapper.IntKeys.AOV_MODE) == 1;
        }

        public void RaiseUpWindowToNotiLevel()
        {
            if (!IsAOVModeOn())
            {
                return;
            }
            raised = true;
            Window.Instance.Raise();
            SearchLogger.Log("[AOV] window raised to notification level");
        }

        public void RestoreWindowLevel()
        {
            if (raised && !IsAOVModeOn())
            {
                RestoreWindowLevelForcibily();
            }
        }

        public void RestoreWindowLevelForcibily()
        {
            raised = false;
            SearchLogger.Log("[AOV] window level restored");
        }

        public void SendNormalOpenEventToAOVService()
        {
            Vconf.SetInt("memory/multi-assistant/aov_normal_open", 1);
        }

        /// <summary>Leaving the normal power state ends the AOV mode of this search.</summary>
        public void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            SearchLogger.Log("[AOV] power state: " + e?.CurState);
            RestoreWindowLevelForcibily();
        }
    }

    /// <summary>The moves of the search views: the background follows the keyboard; the partial view grows to full screen.</summary>
    internal class ViewAnimation
    {
        public static ViewAnimation Instance { get; } = new ViewAnimation();

        public bool IsPartialToFullAnimating { get; private set; }

        /// <summary>Nothing is drawn here, so the view takes the end value at once ("PositionX" or "PositionY").</summary>
        public void AnimateTo(View view, string property, int targetValue, int durationMs)
        {
            if (view == null)
            {
                return;
            }
            if (property == "PositionX")
            {
                view.Position2D = new Position2D(targetValue, view.Position2D.Y);
            }
            else if (property == "PositionY")
            {
                view.Position2D = new Position2D(view.Position2D.X, targetValue);
            }
        }

        public void PartialToFullViewAnimationStart(View root)
        {
            IsPartialToFullAnimating = true;
            if (root != null)
            {
                root.Position2D = new Position2D(root.Position2D.X, 0);
            }
        }

        public void PartialToFullViewAnimationEnd()
        {
            IsPartialToFullAnimating = false;
        }
    }

    /// <summary>The up arrow that opens the full view from the partial one: not shown over the ambient or art store screens.</summary>
    internal static class UpArrow
    {
        public static bool CheckArrowShowCondition()
        {
            return !TVStatusGetter.Instance.IsAmbientOrArtStoreType();
        }
    }

    /// <summary>The thumbnails of recent selections, cached by the image cache plug-in in the search's cache folder.</summary>
    internal class RecentSelectionImageCache
    {
        public static RecentSelectionImageCache Instance { get; } = new RecentSelectionImageCache();

        private readonly IUtilityPlugInBase plugin;

        private RecentSelectionImageCache()
        {
            try
            {
                plugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("ImageCachePlugin", "com.quavilor.tv.SAFCommonPlugin",
                    "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/SAFImageCachePlugin.dll",
                    "SAFImageCachePlugin.dll", "Tizen.TV.Service.ImageCachePlugin.ImageCachePlugin");
                plugin?.CallAPI("InitEnv", new object[] { Tizen.Applications.Application.Current?.DirectoryInfo.Cache + "recent_selection_cache/" });
            }
            catch (Exception e)
            {
                SearchLogger.E("create ImageCachePlugin failed: " + e.Message);
            }
        }

        public void AddImage(string url, bool save)
        {
            if (plugin == null || string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                plugin.CallAPI("AddImage", new object[] { url, save });
            }
            catch (Exception e)
            {
                SearchLogger.E("AddImage failed: " + e.Message);
            }
        }

        /// <summary>The cached file of the image, or the URL itself while it is not cached.</summary>
        public string GetCachedImagePath(string url)
        {
            try
            {
                string path = plugin?.CallAPI("GetCachedImagePath", new object[] { url }) as string;
                return string.IsNullOrEmpty(path) ? url : path;
            }
            catch (Exception e)
            {
                SearchLogger.E("GetCachedImagePath failed: " + e.Message);
                return url;
            }
        }
    }

    /// <summary>The network state and its change callback.</summary>
    internal class NetworkUtil
    {
        public static NetworkUtil Instance { get; } = new NetworkUtil();

        private bool registered;

        public Tizen.Network.Connection.ConnectionState GetCurrentNetworkState()
        {
            return FunctionProvider.Instance.GetNetworkState() ? Tizen.Network.Connection.ConnectionState.Connected : Tizen.Network.Connection.ConnectionState.Disconnected;
        }

        public bool GetIsNetworkChangedCallbackRegistered() => registered;

        public void RegisterNetworkEvent()
        {
            registered = true;
        }

        public void UnregisterNetworkEvent()
        {
            registered = false;
        }
    }

    /// <summary>Bixby (voice assistant) connection of the search: it is told the TV's state when the search shows.</summary>
    internal class BixbyMgr
    {
        public static BixbyMgr Instance { get; } = new BixbyMgr();

        private ViewManager viewManager;

        public void Init(ViewManager manager)
        {
            viewManager = manager;
        }

        /// <summary>Sends the TV's state (country, channel lock, search server) to the voice assistant.</summary>
        public void GetTVInfo()
        {
            string info = "country=" + SystemSettingsWrapper.Instance.GetCountrycode() + ";channel_lock=" + VconfWrapper.GetCHLock();
            Vconf.SetString("memory/bixby/searchall_tvinfo", info);
        }

        public void Deinitialize()
        {
            viewManager = null;
        }
    }

    /// <summary>The TV information panel of the voice results.</summary>
    internal class TvInfoView
    {
        public static TvInfoView Instance { get; } = new TvInfoView();

        public bool IsShown { get; private set; }

        public void HideTvInfo()
        {
            IsShown = false;
        }
    }

    /// <summary>The search's text-to-speech client.</summary>
    internal class TtsWrapper
    {
        private static readonly TtsWrapper instance = new TtsWrapper();

        public static TtsWrapper GetInstance() => instance;

        public void Init()
        {
            SearchLogger.Log("tts initialized");
        }

        public void Deinitialize()
        {
            SearchLogger.Log("tts deinitialized");
        }
    }

    /// <summary>
    /// Downloads a result's http image once in the background; the tile shows the default
    /// thumbnail until the file is there.
    /// </summary>
    internal class ImageDownloadManager : IDisposable
    {
        public static ImageDownloadManager Instance { get; } = new ImageDownloadManager();

        private static readonly global::System.Net.Http.HttpClient client = new global::System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Dictionary<string, string> downloaded = new Dictionary<string, string>();

        public void DownloadOnceOnThumbnailBaseView(ThumbBaseView view, string url)
        {
            if (downloaded.TryGetValue(url, out string file))
            {
                if (file != null) view.MainImageResourceURL = file;
                return;
            }
            downloaded[url] = null;
            var ui = global::System.Threading.SynchronizationContext.Current;
            _ = global::System.Threading.Tasks.Task.Run(async () =>
            {
                try
                {
                    byte[] bytes = await client.GetByteArrayAsync(url).ConfigureAwait(false);
                    string path = global::System.IO.Path.Combine(global::System.IO.Path.GetTempPath(), "search_" + (uint)url.GetHashCode() + ".img");
                    global::System.IO.File.WriteAllBytes(path, bytes);
                    ui?.Post(_ =>
                    {
                        downloaded[url] = path;
                        if (!view.Disposed) view.MainImageResourceURL = path;
                    }, null);
                }
                catch (Exception e)
                {
                    SearchLogger.E("download failed: " + e.Message);
                    ui?.Post(_ => { if (!view.Disposed) view.MarkAsFailed(); }, null);
                }
            });
        }

        public void Dispose()
        {
            downloaded.Clear();
        }
    }

    /// <summary>The voice utterance recommender: told what the search shows, so it can suggest what to say next.</summary>
    internal class UtteranceRecommenderController
    {
        public enum URState
        {
            landingPageState,
            partialResultState,
            partialNoResultState,
            fullResultState,
        }

        public static UtteranceRecommenderController Instance { get; } = new UtteranceRecommenderController();

        public URState State { get; private set; } = URState.landingPageState;

        public void SetState(URState state)
        {
            State = state;
            Vconf.SetString("memory/bixby/ur_state", state.ToString());
        }

        /// <summary>Keeps the hints of the language and the time they were made, for the next start.</summary>
        public void UpdateCustomizedVoiceHintCacheAsync(string lang)
        {
            SearchStorage.Instance.SetItem("voicehint_cache_lang", lang ?? "");
            SearchStorage.Instance.SetItem("voicehint_cache_time", TimeMgr.GetCurUtcTimestamp().ToString(global::System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    /// <summary>The debug popup of the voice results (voice query and answer), for debug firmware.</summary>
    internal class BixbyDebugPopup : PopupBaseView
    {
        private RootLayout bgView;
        private PopupBottom popup;

        public override void ShowPopup(JsonData data, RootLayout rootLayout, HidePopupcallback callback)
        {
            hidecallback = callback;
            bgView = rootLayout;
            popup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "bixbyDebugPopup",
                TitleText = data.ContainsKey("title") ? (string)data["title"] : "",
            };
            popup.ButtonEvent += (s, e) => HidePopup();
            bgView?.Add(popup);
        }

        public override void HidePopup()
        {
            popup?.Unparent();
            popup?.Dispose();
            popup = null;
            hidecallback?.Invoke();
        }
    }

    /// <summary>The hint phrases of the voice hint list by country, and the award names a voice query may name.</summary>
    internal static class VoiceConstants
    {
        public static readonly string[] NAMED_AWARDS = { "Oscar", "Academy Award", "Emmy", "Golden Globe", "Grammy", "BAFTA", "Cannes" };

        public static class VoiceHint
        {
            public static readonly string[] US = { "Find action movies", "Show me comedies", "Search for cooking shows", "Find movies with Tom Hanks", "Show me documentaries" };
            public static readonly string[] GB = { "Find action films", "Show me comedies", "Search for cookery programmes", "Find films with Emma Thompson", "Show me documentaries" };
            public static readonly string[] IN = { "Find action movies", "Show me cricket", "Search for Bollywood movies", "Find comedy shows", "Show me documentaries" };
            public static readonly string[] KR = { "액션 영화 찾아줘", "코미디 보여줘", "요리 프로그램 검색해줘", "다큐멘터리 보여줘", "드라마 찾아줘" };
            public static readonly string[] DE = { "Finde Actionfilme", "Zeige mir Komödien", "Suche nach Kochsendungen", "Zeige mir Dokumentationen", "Finde Krimis" };
            public static readonly string[] IT = { "Trova film d'azione", "Mostrami commedie", "Cerca programmi di cucina", "Mostrami documentari", "Trova serie poliziesche" };
            public static readonly string[] ES = { "Busca películas de acción", "Muéstrame comedias", "Busca programas de cocina", "Muéstrame documentales", "Busca series policíacas" };
            public static readonly string[] FR = { "Trouve des films d'action", "Montre-moi des comédies", "Cherche des émissions de cuisine", "Montre-moi des documentaires", "Trouve des séries policières" };
            public static readonly string[] BR = { "Encontre filmes de ação", "Mostre comédias", "Procure programas de culinária", "Mostre documentários", "Encontre novelas" };
        }
    }
}
