/*
 * Caches Tizen vconf values for the search service and turns vconf change notifications into
 * service events. The private constructor uses reflection over the three nested key classes to
 * register every key in DB with a null value. The typed getters serve only keys registered this
 * way: the first read fetches from vconf, stores the value, and subscribes a callback that keeps
 * the cached copy current. The static getters are logging wrappers over the singleton Instance.
 * SetNotifyKeyChangedEvents has to be called separately to subscribe the handlers that raise
 * EventMediator events, set the parental-lock flag, refresh the category cache or recompute the
 * input panel width.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using Tizen.TV.System;
using Tizen.TV.Service.Flux.SAF;
using static Tizen.TV.Service.CommonSearch.StateMachine;
using Tizen.TV.FLUX;
using System.Globalization;
using System.Linq;

namespace Tizen.TV.Service.CommonSearch
{
    public class VconfWrapper
    {
        /// <summary>
        /// Single shared instance, built when the type is first used; the constructor is private,
        /// so every cached read goes through this object and its DB.
        /// </summary>
        public static VconfWrapper Instance = new VconfWrapper();

        /// <summary>
        /// Every public static field here is picked up by reflection in the constructor, so adding
        /// a field is enough to make GetStringVconf accept that key.
        /// </summary>
        public static class StringKeys
        {
            public static readonly string GPMURL_SEARCH = "rtc/db/comss/gpmurl/searchall";
            public static readonly string GPMURL_EDEN = "rtc/db/comss/gpmurl/eden";
            public static readonly string GPMURL_TERRA = "rtc/db/comss/gpmurl/terra";
            public static readonly string TVPLUS_SET_SERVICE_CALLER = "memory/applications/setservice_caller";
            public static readonly string EDEN_APPNAME = "db/first_screen/type";
            public static readonly string TARGETGROUPTAG_SEARCH = "rtc/db/comss/targetgrouptag/searchall"; // Showshelf
            public static readonly string TARGETGROUPTAG_TERRA = "rtc/db/comss/targetgrouptag/terra"; /* The application groups for Terra. */
            public static readonly string ATOKEN_STATUS = "db/volt/rest/atoken_state"; /* Get a_token for Eden */
            public static readonly string GAME_RATING_LOCK = "db/gamehome/ratinglockvalue";
            public static readonly string EDEN_CATEGORY_LIST = "db/eden/category/list";
            public static readonly string HOME_CATEGORY = "memory/eden/current_page"; // CategoryId
            public static readonly string HOME_TAB = "memory/eden/current_tab"; // TabId
            public static readonly string CURRENT_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
            public static readonly string CURRENT_ASSISTANT = "db/multi-assistant/default_assistant_appid";
            public static readonly string CURRENT_BIXBY_HINT = "db/multi-assistant/situational_hint_supported";
            public static readonly string UISIZE = "db/uifw/uisize";
            public static readonly string INPUT_PANEL_PORT_GEOMETRY = "memory/isf/input_panel_port_geometry";
            public static readonly string INPUT_PANEL_LAND_GEOMETRY = "memory/isf/input_panel_land_geometry";
        }

        /// <summary>
        /// Keys read through GetBoolVconf; the constructor registers them the same way as the
        /// string keys.
        /// </summary>
        public static class BoolKeys
        {
            public static readonly string CHANNEL_LOCK = "db/menu/broadcasting/channel_lock";
            public static readonly string HW_KEYBOARD_INPUT_DETECTED = "memory/isf/hw_keyboard_input_detected";
            public static readonly string AOV_NORMAL_OFF = "db/multi-assistant/aov_normal_off";
        }

        /// <summary>
        /// Keys read through GetIntVconf; the constructor registers them the same way as the other
        /// key classes.
        /// </summary>
        public static class IntKeys
        {
            public static readonly string VIRTUAL_SERVICES = "db/mw/number_of_virtualservices";
            public static readonly string APP_CHANGE = "memory/was/app_change";
            public static readonly string AOV_MODE = "db/multi-assistant/aov_mode";
        }

        /// <summary>
        /// Maps a vconf key to its cached boxed value. A null value means "registered but not read
        /// yet", and a key missing from the map means "not registered", which the getters report
        /// and answer with a default.
        /// </summary>
        Dictionary<string, Object> DB = new Dictionary<string, Object>();
        /// <summary>
        /// Per key, whether a change callback has already been subscribed, so each getter
        /// subscribes at most once per key.
        /// </summary>
        Dictionary<string, bool> DB_CallbackAdded = new Dictionary<string, bool>();
        /// <summary>
        /// Ids of the supported categories, or null until a list has been parsed with at least one
        /// category.
        /// </summary>
        List<string> EdenCategoryCache;

        /// <summary>
        /// Collects the fields of all three key classes into one list, then seeds both dictionaries
        /// from it. A key string that appears in two classes would share one slot, and the last
        /// write wins.
        /// </summary>
        VconfWrapper() {
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach(FieldInfo f in typeof(StringKeys).GetFields()){
                fields.Add(f);
            }
            foreach(FieldInfo f in typeof(BoolKeys).GetFields()){
                fields.Add(f);
            }
            foreach(FieldInfo f in typeof(IntKeys).GetFields()){
                fields.Add(f);
            }
            // f.Name is used only for logging; the field's string value is the actual vconf key.
            foreach(FieldInfo f in fields){
                String name = f.Name;
                string keyValue = (string)f.GetValue(null);
                SearchLogger.Log("Init vconf DB - " + name + ": " + keyValue);
                // Null marks the key as known but not yet fetched, which is the trigger for the
                // first real read in the getters.
                DB[keyValue] = null;
                DB_CallbackAdded[keyValue] = false;
            }
        }

        /// <summary>
        /// Lazily reads a registered string key and keeps it up to date. The first call stores
        /// Vconf.GetString's result, and later calls return the cached copy that the subscribed
        /// callback overwrites on every change. Unregistered keys return null after logging.
        /// </summary>
        public unsafe string GetStringVconf(string vconfKeyName){
            // VconfCallback will not be triggered if using "db/account/multidevice/..."

            // using DB to cache all vconf values
            if(DB.ContainsKey(vconfKeyName)){
                // If Vconf.GetString yields null, the entry stays null, so the next call reads
                // from vconf again and this call falls through to return null.
                if(DB[vconfKeyName] == null){
                    SearchLogger.Log("Getting vconf value at first time: " + vconfKeyName);
                    DB[vconfKeyName] = Vconf.GetString(vconfKeyName);
                }
                else{
                    SearchLogger.Log("Use cached vconf value: " + vconfKeyName);
                }

                // The flag makes sure only one callback is added per key, however many times the
                // key is read.
                if(DB_CallbackAdded.ContainsKey(vconfKeyName) && !DB_CallbackAdded[vconfKeyName]) {
                    SearchLogger.Log("Adding vconf callback for: " + vconfKeyName);
                    // The lambda captures vconfKeyName and writes the new string straight into DB,
                    // so later reads see changes without asking vconf again.
                    Vconf.NotifyKeyChanged(vconfKeyName, (node, userData) => {
                        VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
                        string keyName = Vconf.KeynodeGetName(ref key);
                        string value = Vconf.KeynodeGetStr(ref key);
                        SearchLogger.Log("[VconfCallback] changed key name : " + keyName + ", value: " + value);
                        DB[vconfKeyName] = value;
                    }, IntPtr.Zero);
                    DB_CallbackAdded[vconfKeyName] = true;
                }

                // A null entry at this point means the first read produced no value; that case
                // falls through to the final return and its log line.
                if(DB[vconfKeyName] != null){
                    return (string)DB[vconfKeyName];
                }
            }

            SearchLogger.Log("Please init vconf key first! keyName: " + vconfKeyName);
            return null;
        }

        /// <summary>
        /// Same cache-then-subscribe flow as GetStringVconf, for boolean keys; an unregistered key
        /// yields false, which is indistinguishable from a stored false.
        /// </summary>
        public unsafe bool GetBoolVconf(string vconfKeyName){
            // using DB to cache all vconf values
            if(DB.ContainsKey(vconfKeyName)){
                if(DB[vconfKeyName] == null){
                    SearchLogger.Log("Getting vconf value at first time: " + vconfKeyName);
                    // Whatever GetBool leaves in value is boxed and cached; a boxed bool is never
                    // null, so every later call takes the cached branch.
                    Vconf.GetBool(vconfKeyName, out bool value);
                    DB[vconfKeyName] = value;
                }
                else{
                    SearchLogger.Log("Use cached vconf value: " + vconfKeyName);
                }

                // Subscribes once per key; after this the cache changes only when the callback
                // runs.
                if(DB_CallbackAdded.ContainsKey(vconfKeyName) && !DB_CallbackAdded[vconfKeyName]) {
                    SearchLogger.Log("Adding vconf callback for: " + vconfKeyName);
                    Vconf.NotifyKeyChanged(vconfKeyName, (node, userData) => {
                        VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
                        string keyName = Vconf.KeynodeGetName(ref key);
                        int valueInt = Vconf.KeynodeGetBool(ref key);
                        SearchLogger.Log("[VconfCallback] changed key name : " + keyName + ", value: " + valueInt);
                        bool? value = null;
                        // The key node returns the boolean as an int, and any non-zero value
                        // counts as true: 0 becomes false, while 1 or 5 becomes true.
                        if(valueInt == 0){
                            value = false;
                        }
                        else{
                            value = true;
                        }
                        DB[vconfKeyName] = value;
                    }, IntPtr.Zero);
                    DB_CallbackAdded[vconfKeyName] = true;
                }

                // After the first fetch the entry is always a non-null boxed bool, so registered
                // keys always return here.
                if(DB[vconfKeyName] != null){
                    return (bool)DB[vconfKeyName];
                }
            }

            SearchLogger.Log("Please init vconf key first! keyName: " + vconfKeyName);
            return false;
        }

        /// <summary>
        /// Same cache-then-subscribe flow for integer keys; the callback stores KeynodeGetInt's
        /// result as the new cached value.
        /// </summary>
        public unsafe int GetIntVconf(string vconfKeyName){
            // using DB to cache all vconf values
            if(DB.ContainsKey(vconfKeyName)){
                if(DB[vconfKeyName] == null){
                    SearchLogger.Log("Getting vconf value at first time: " + vconfKeyName);
                    Vconf.GetInt(vconfKeyName, out int value);
                    DB[vconfKeyName] = value;
                }
                else{
                    SearchLogger.Log("Use cached vconf value: " + vconfKeyName);
                }

                if(DB_CallbackAdded.ContainsKey(vconfKeyName) && !DB_CallbackAdded[vconfKeyName]) {
                    SearchLogger.Log("Adding vconf callback for: " + vconfKeyName);
                    Vconf.NotifyKeyChanged(vconfKeyName, (node, userData) => {
                        VconfKeyNode key = Marshal.PtrToStructure<VconfKeyNode>(node);
                        string keyName = Vconf.KeynodeGetName(ref key);
                        int value = Vconf.KeynodeGetInt(ref key);
                        SearchLogger.Log("[VconfCallback] changed key name : " + keyName + ", value: " + value);
                        DB[vconfKeyName] = value;
                    }, IntPtr.Zero);
                    DB_CallbackAdded[vconfKeyName] = true;
                }

                // The entry is a boxed int once it has been fetched, so the unboxing cast matches
                // what was stored.
                if(DB[vconfKeyName] != null){
                    return (int)DB[vconfKeyName];
                }
            }

            SearchLogger.Log("Please init vconf key first! keyName: " + vconfKeyName);
            // An unregistered key returns 0, which callers cannot tell apart from a stored 0.
            return 0;
        }

        /// <summary>
        /// Returns the cached string for TARGETGROUPTAG_SEARCH, which may be null if the key has no
        /// value.
        /// </summary>
        public static string GetTargetgrouptagSearch()
        {
            string ret = Instance.GetStringVconf(VconfWrapper.StringKeys.TARGETGROUPTAG_SEARCH);
            SearchLogger.Log("targetgrouptag_search: " + ret);
            return ret;
        }

        /// <summary>
        /// Returns the cached string for TARGETGROUPTAG_TERRA, which may be null if the key has no
        /// value.
        /// </summary>
        public static string GetTargetgrouptagTerra()
        {
            string ret = Instance.GetStringVconf(VconfWrapper.StringKeys.TARGETGROUPTAG_TERRA);
            SearchLogger.Log("targetgrouptag_terra: " + ret);
            return ret;
        }


        /// <summary>
        /// Returns the cached AOV_NORMAL_OFF flag, and false if it cannot be served from the cache.
        /// </summary>
        public static bool GetAOVNormalOffState()
        {
            bool aov_normal_off_val = Instance.GetBoolVconf(VconfWrapper.BoolKeys.AOV_NORMAL_OFF);

            SearchLogger.Log("aov_normal_off: " + aov_normal_off_val.ToString());

            return aov_normal_off_val;
        }

        /// <summary>
        /// Reads EDEN_APPNAME through the cache and falls back to a fixed app id when the value is
        /// null or empty, so callers always get a non-empty name.
        /// </summary>
        public static string GetEdenAppName()
        {
            string edenAppname = Instance.GetStringVconf(VconfWrapper.StringKeys.EDEN_APPNAME);
            SearchLogger.Log("Get Vconf eden app name : " + edenAppname);
            if (string.IsNullOrEmpty(edenAppname))
            {
                edenAppname = "com.quavilor.tv.csfs";
            }
            SearchLogger.Log("Eden app name : " + edenAppname);
            return edenAppname;
        }

        /// <summary>
        /// Reads CHANNEL_LOCK through the cache; that same key is also subscribed in
        /// SetNotifyKeyChangedEvents, so one change can run several callbacks.
        /// </summary>
        public static bool GetCHLock()
        {
            bool val = Instance.GetBoolVconf(VconfWrapper.BoolKeys.CHANNEL_LOCK);
            SearchLogger.Log("value: " + val.ToString());
            return val;
        }

        /// <summary>
        /// Returns the cached GPMURL_EDEN value unchanged, null included.
        /// </summary>
        public static string GetEdenGpmurl()
        {
            string edenGpmurl = Instance.GetStringVconf(VconfWrapper.StringKeys.GPMURL_EDEN);
            SearchLogger.Log("value: " + edenGpmurl);
            return edenGpmurl;
        }

        public static string GetTerraGpmurl()
        {
            string terraGpmurl = Instance.GetStringVconf(VconfWrapper.StringKeys.GPMURL_TERRA);
            SearchLogger.Log("value: " + terraGpmurl);
            return terraGpmurl;
        }

        public static string GetSearchGpmurl()
        {
            string searchGpmurl = Instance.GetStringVconf(VconfWrapper.StringKeys.GPMURL_SEARCH);
            SearchLogger.Log("value: " + searchGpmurl);
            return searchGpmurl;
        }

        /// <summary>
        /// Subscribed to VIRTUAL_SERVICES; logs the changed key name and raises the channel-info
        /// change event without reading the new value.
        /// </summary>
        void OnUpDateVirtualServiceCB(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            var key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref key);
            SearchLogger.Log("changed name : " + keyName);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_CHANGE_CHANNEL_INFO);
        }

        /// <summary>
        /// Shared handler for GPMURL_EDEN, GPMURL_SEARCH and CHANNEL_LOCK; whichever of them
        /// changes, listeners get the same TV-info update event.
        /// </summary>
        void OnUpDateBixbyTVInfoDataVconfCB(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            var key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref key);
            SearchLogger.Log("changed name : " + keyName);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_TVINFO);
        }

        /// <summary>
        /// Refreshes the locked-state information for all domain apps before raising the app-state
        /// event, so the refresh is done by the time listeners are notified.
        /// </summary>
        void OnAppChanged(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            FunctionProvider.Instance.GetAllDomainAppLockedInfo(isMapVisibilityCheck: true);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_APP_STATE);
        }

        /// <summary>
        /// Updates the rating list in GHRatingLockPluginWrapper first, then raises the game-state
        /// event.
        /// </summary>
        void OnGameRatingLockChanged(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            GHRatingLockPluginWrapper.Instance.UpdateRatingList();
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_GAME_STATE);
        }

        /// <summary>
        /// Rebuilds EdenCategoryCache from the string carried by the change node. If the new value
        /// is unparsable or lists no categories, the previous cache is kept.
        /// </summary>
        void OnEdenCategoryChanged(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            var key = Marshal.PtrToStructure<VconfKeyNode>(node);
            string keyName = Vconf.KeynodeGetName(ref key);
            string vconfValue = Vconf.KeynodeGetStr(ref key);
            updateEdenCategoryCache(vconfValue);
        }

        /// <summary>
        /// Reads CURRENT_ASSISTANT directly from vconf, bypassing DB, and passes the current
        /// assistant app id along with the hint-list event.
        /// </summary>
        void OnVoiceAssistantChanged(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            string vconfValue = Vconf.GetString(StringKeys.CURRENT_ASSISTANT);
            SearchLogger.Log("vconfValue : " + vconfValue);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_VOICE_HINT_LIST, vconfValue);
        }

        /// <summary>
        /// Fires on the hint-support key but reads CURRENT_ASSISTANT, so both this and the previous
        /// handler send the same payload with the same event.
        /// </summary>
        void OnBixbyHintChanged(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            string vconfValue = Vconf.GetString(StringKeys.CURRENT_ASSISTANT);
            SearchLogger.Log("VA's name => : " + vconfValue);
            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_VOICE_HINT_LIST, vconfValue);
        }

        /// <summary>
        /// Parses the category list JSON and replaces EdenCategoryCache only when the "categories"
        /// array is non-empty, returning true in that case. Parse errors and empty arrays return
        /// false and leave the existing cache untouched.
        /// </summary>
        bool updateEdenCategoryCache(string vconfValue) {
            SafeJsonElement json = null;
            try {
                // Any exception from parsing, including one from a null input, is treated the same
                // as a null result.
                json = SafeJsonElement.Parse(vconfValue);
            }
            catch (Exception) {
                json = null;
            }
            if (json == null) {
                SearchLogger.Log("Err Parsing!");
                return false;
            }
            SearchLogger.Log("Parsed JSON: " + json.ToString());
            SearchLogger.Log("Count: " + json["categories"].Count);
            // With a count of 0 the old cache, possibly null, survives and the method returns
            // false.
            if (json["categories"].Count > 0) {
                // A fresh list replaces the old one instead of being appended to, so ids that were
                // removed from the vconf value disappear from the cache.
                EdenCategoryCache = new List<string>();
                for (int i = 0;i<json["categories"].Count;i++) {
                    // Entries without an "id" are skipped; for example, three entries where one
                    // has no id give a cache of two ids.
                    if (json["categories"][i]["id"] != null) {
                        EdenCategoryCache.Add((string)json["categories"][i]["id"]);
                    }
                }
                SearchLogger.Log("Categories: " + EdenCategoryCache.ToSafeJsonElement().ToString());
                return true;
            }
            return false;
        }

        /// <summary>
        /// On the first call, while the cache is null, this checks for an exact id in the list.
        /// Once the cache is filled, it checks the cached ids for an exact match as well.
        /// If loading fails the cache stays null and the list is read again
        /// on the next call.
        /// </summary>
        public bool IsCategorySupported(string cobaCategoryName) {
            // A null cache means no successful parse yet, so the list is read directly from vconf
            // rather than through DB, and the cache is filled as a side effect.
            if (EdenCategoryCache == null) {
                string vconfValue = Vconf.GetString(StringKeys.EDEN_CATEGORY_LIST);
                if (updateEdenCategoryCache(vconfValue)) {
                    if (EdenCategoryCache.Contains(cobaCategoryName))
                        return true;
                    else
                        return false;
                }
                else
                    return false;
            }
            else {
                // Comparison is ordinal and case-sensitive, so "Movies" does not match "movies".
                foreach (string id in EdenCategoryCache) {
                    if (id == cobaCategoryName) {
                        SearchLogger.Log("-----EdenCategoryCache:[" + id + "] Contains:[" + cobaCategoryName + "], return true.");
                        return true;
                    }
                }
                SearchLogger.Log("-----EdenCategoryCache not Contain:[" + cobaCategoryName + "], return false.");
                return false;
            }
        }

        /// <summary>
        /// Returns the cached HOME_CATEGORY string, which a subscribed callback keeps current after
        /// the first read.
        /// </summary>
        public static string GetHomeCategory()
        {
            string category = Instance.GetStringVconf(VconfWrapper.StringKeys.HOME_CATEGORY);
            SearchLogger.Log("value: " + category);
            return category;
        }

        /// <summary>
        /// Returns the cached HOME_TAB string, which a subscribed callback keeps current after the
        /// first read.
        /// </summary>
        public static string GetHomeTab()
        {
            string tab = Instance.GetStringVconf(VconfWrapper.StringKeys.HOME_TAB);
            SearchLogger.Log("value: " + tab);
            return tab;
        }

        /// <summary>
        /// Subscribes the event-raising handlers; nothing here touches DB, so these subscriptions
        /// exist alongside any callbacks the getters add for the same keys.
        /// </summary>
        public void SetNotifyKeyChangedEvents() {
            Vconf.NotifyKeyChanged(StringKeys.GPMURL_EDEN, OnUpDateBixbyTVInfoDataVconfCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(StringKeys.GPMURL_SEARCH, OnUpDateBixbyTVInfoDataVconfCB, IntPtr.Zero);
            // CHANNEL_LOCK is subscribed here and again further down for the parental-lock flag,
            // so one change both raises the TV-info event and sets the flag.
            Vconf.NotifyKeyChanged(BoolKeys.CHANNEL_LOCK, OnUpDateBixbyTVInfoDataVconfCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(IntKeys.VIRTUAL_SERVICES, OnUpDateVirtualServiceCB, IntPtr.Zero);
            Vconf.NotifyKeyChanged(IntKeys.APP_CHANGE, OnAppChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(StringKeys.GAME_RATING_LOCK, OnGameRatingLockChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(StringKeys.EDEN_CATEGORY_LIST, OnEdenCategoryChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(StringKeys.CURRENT_ASSISTANT, OnVoiceAssistantChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(StringKeys.CURRENT_BIXBY_HINT, OnBixbyHintChanged, IntPtr.Zero);

            // Testing for ratings(Parental lock defined in TV Settings)
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/tv_rating/tv_y", OnParentalLockChanged, IntPtr.Zero);           // TV_KEY_VCHIP_TVRATING_Y
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/tv_rating/tv_y7", OnParentalLockChanged, IntPtr.Zero);          // TV_KEY_VCHIP_TVRATING_Y7
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/tv_rating/tv_g", OnParentalLockChanged, IntPtr.Zero);           // TV_KEY_VCHIP_TVRATING_G
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/tv_rating/tv_pg", OnParentalLockChanged, IntPtr.Zero);          // TV_KEY_VCHIP_TVRATING_PG
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/tv_rating/tv_14", OnParentalLockChanged, IntPtr.Zero);          // TV_KEY_VCHIP_TVRATING_14
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma", OnParentalLockChanged, IntPtr.Zero);          // TV_KEY_VCHIP_TVRATING_MA
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/movie_rating", OnParentalLockChanged, IntPtr.Zero);             // TV_KEY_VCHIP_MV_RATING
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/movie_rating_nr", OnParentalLockChanged, IntPtr.Zero);          // TV_KEY_VCHIP_MV_RATING_NR
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/canadian_english_rating", OnParentalLockChanged, IntPtr.Zero);  // TV_KEY_VCHIP_CAEN_RATING
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program_rating_lock/canadian_french_rating", OnParentalLockChanged, IntPtr.Zero);   // TV_KEY_VCHIP_CAFR_RATING
            // Same key string as BoolKeys.CHANNEL_LOCK, added here so channel-lock changes also
            // count as parental-lock changes.
            Vconf.NotifyKeyChanged("db/menu/broadcasting/channel_lock", OnParentalLockChanged, IntPtr.Zero);                 // TV_KEY_VCHIP_CH_BLOCK
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program-rating-lock", OnParentalLockChanged, IntPtr.Zero);                      // TV_KEY_PROGRAM_RATING_LOCK

            // db/menu/broadcasting/program-rating-lock-dvb : TV_KEY_PROGRAM_RATING_DVB_LOCK 
            Vconf.NotifyKeyChanged("db/menu/broadcasting/program-rating-lock-dvb", OnParentalLockChanged, IntPtr.Zero);
            // UI size changed event
            Vconf.NotifyKeyChanged(StringKeys.UISIZE, OnUISizeChanged, IntPtr.Zero);

            // Both geometry keys are always subscribed, but each handler acts only for one value
            // of EnterPointState.isSeroTV.
            Vconf.NotifyKeyChanged(StringKeys.INPUT_PANEL_PORT_GEOMETRY, OnInputPanelPortGeometryChanged, IntPtr.Zero);
            Vconf.NotifyKeyChanged(StringKeys.INPUT_PANEL_LAND_GEOMETRY, OnInputPanelLandGeometryChanged, IntPtr.Zero);
        }


        /// <summary>
        /// Only sets a flag; the change is consumed later by polling IsParentalLockChanged.
        /// </summary>
        void OnParentalLockChanged(IntPtr node, IntPtr userData) {
            SearchLogger.Log("change vconf");
            parentalLockChanged = true;
        }

        /// <summary>
        /// Set by any of the rating or lock keys subscribed above and cleared on each read.
        /// </summary>
        bool parentalLockChanged;

        /// <summary>
        /// Read-and-clear: two calls with no change between them return true and then false, and
        /// several changes before one read are reported as a single true.
        /// </summary>
        public bool IsParentalLockChanged() {
            bool ret = parentalLockChanged;
            SearchLogger.Log("ret = " + ret.ToString());
            parentalLockChanged = false;
            return ret;
        }

        /// <summary>
        /// Raises COMMONSEARCH_EXIT only while the partial search result view is shown; in any
        /// other view a UI size change is ignored.
        /// </summary>
        void OnUISizeChanged(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");

            if(SearchResultViewState.shownViewType == Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE){
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_EXIT);
            }
        }

        /// <summary>
        /// Expects four comma-separated fields and uses the third as width and the fourth as
        /// height. Example "X,0,1920,300" gives width 1920 and height 300, so the result is
        /// IME_LEFT_PADDING plus PixelToUnit(1920).
        /// </summary>
        int ParseImeAreaWidth(string value){
            SearchLogger.Log("vconfValue = " + value);
            string[] value_parts = value.Split(','); // ISF_IMF_AREA_ORIENTATION_LANDSCAPE,0,0
            // Any other field count gives 0, which callers receive as the IME area width.
            if(value_parts.Length == 4){
                SearchLogger.Log("IME Width = " + value_parts[2]);
                SearchLogger.Log("IME Height = " + value_parts[3]);

                // Failed parses leave 0, which then fails the size check below and yields 0.
                int.TryParse(value_parts[2].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out int ime_width);
                int.TryParse(value_parts[3].Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out int ime_height);

                // memory/isf/input_panel_land_geometry is (0,0,0,0) when launching search.
                // Ecs launches ISF whether IME is displayed or not.
                if(ime_height > 1 && ime_width > 0){
                    // The values of the Inputpanel Width vconf are different at 100,125 resolution.
                    return CommonDefine.IME_LEFT_PADDING + (int)DisplayMetrics.Instance.PixelToUnit(ime_width);
                }
                else{
                    // Covers the all-zero geometry and any height of 1 or less or width of 0 or
                    // less.
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// Rereads the key from vconf instead of the change node, stores the computed width in
        /// EntryViewState, and broadcasts it only when isSeroTV is false.
        /// </summary>
        void OnInputPanelPortGeometryChanged(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");
            string vconfValue = Vconf.GetString(StringKeys.INPUT_PANEL_PORT_GEOMETRY);
            SearchLogger.Log("vconfValue = " + vconfValue);

            if(!EnterPointState.isSeroTV){
                EntryViewState.currentIMEAreaWidth = ParseImeAreaWidth(vconfValue);

                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, EntryViewState.currentIMEAreaWidth);
            }
        }

        /// <summary>
        /// Mirror of the portrait handler for the landscape key, acting only when isSeroTV is true,
        /// so only one of the two handlers updates the width on a given device.
        /// </summary>
        void OnInputPanelLandGeometryChanged(IntPtr node, IntPtr userData)
        {
            SearchLogger.Log("change vconf");
            string vconfValue = Vconf.GetString(StringKeys.INPUT_PANEL_LAND_GEOMETRY);
            SearchLogger.Log("vconfValue = " + vconfValue);

            if(EnterPointState.isSeroTV){
                EntryViewState.currentIMEAreaWidth = ParseImeAreaWidth(vconfValue);
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_IME_EARA_WIDTH_CHANGED, EntryViewState.currentIMEAreaWidth);
            }
        }
    }
}
