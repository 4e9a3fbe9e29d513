/*
 * Keeps one process-wide, in-memory registry of app tile data, keyed first by app id and then by
 * instance id, and copies property values from platform sources onto those tiles. Callers add
 * tiles with AddTile, remove them by instance-id substring with RemoveTile, and query them with
 * IsTileExist or GetUpdatePropertyForApp. Every property write goes through UpdateTileProperty,
 * which applies one value to all tiles of an app. The refresh methods read app info from
 * WasWrapper, lock settings from VconfWrapper and age rules from BrazilLockManager, then pass each
 * value to UpdateTileProperty. Listeners hear of changes only when NotifyTileDataChanged raises
 * OnAppDataChangedEvent, and neither UpdateTileProperty nor UpdatePropertyForInstalledApp does
 * that themselves.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.CoBA.Common;
namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Callers reach the single shared instance through Instance; the constructor is private, so
    /// every caller works on the same nested dictionary.
    /// </summary>
    public class AppTileDataManager
    { 
        /// <summary>
        /// NotifyTileDataChanged raises this once per stored instance of an app, passing the
        /// instance id and the TileData held in the dictionary.
        /// </summary>
        public event AppsAppDataDelegate OnAppDataChangedEvent;
        /// <summary>
        /// Chooses which TileData member UpdateTileProperty writes and which of its three value
        /// arguments it uses: subtitle, limitedAge and app_widget_category take strValue,
        /// install_progress takes iValue, and the other handled members take bValue.
        /// </summary>
        public enum PropertyType
        {
            subtitle,
            app_widget_category,
            install_progress,
            is_need_show_progress,
            is_installed,
            is_lock,
            is_need_update,
            is_usb_installed,
            is_multi_screen2,
            is_hidden,
            is_reinstall,
            limitedAge,
            is_agelock,
            parental_lock,
            /// <summary>
            /// Status has no case in UpdateTileProperty, so passing it only logs the default error;
            /// is_hidden has an empty case and changes nothing.
            /// </summary>
            Status,
        };

        /// <summary>
        /// Signature for OnAppDataChangedEvent handlers.
        /// </summary>
        public delegate void AppsAppDataDelegate(string instanceID, TileData appTile);

        /// <summary>
        /// Two-level map: the outer key is the app id and the inner key is the instance id of each
        /// tile of that app. RemoveTile, IsTileExist and UpdatePropertyForParentalLock match
        /// instance ids by substring.
        /// </summary>
        private Dictionary<string, Dictionary<string, TileData>> AppsAllTileDic = new Dictionary<string, Dictionary<string, TileData>>();
        private AppTileDataManager() { 
            AppsCommonLogger.Info("");
        }
        /// <summary>
        /// Created eagerly during static initialization, before any caller can reach Instance.
        /// </summary>
        static AppTileDataManager instance = new AppTileDataManager();
        public static AppTileDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Empties the registry, with the same effect as ClearAllTileData but without its count
        /// log.
        /// </summary>
        public void Init() {
            AppsCommonLogger.Info("");
            AppsAllTileDic.Clear();
        }

        /// <summary>
        /// Stores a tile under appid and instanceID. Returns without a change on a null or empty
        /// id, a null tile, or the app id "DownloadedOption". A duplicate instance id under the
        /// same app replaces the earlier tile instead of failing, and any exception is logged and
        /// swallowed.
        /// </summary>
        public void AddTile(string appid, string instanceID, TileData appTile)
        {
            try{
                if (string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(instanceID) || appTile == null || appid.Equals("DownloadedOption")) return;

                AppsCommonLogger.Info("appid = " + appid + ", InstanceID = " + instanceID + ", title = "+ appTile.title);
                
                //first level key: appid
                if (AppsAllTileDic.ContainsKey(appid))
                {
                    //second level key: instanceID
                    if (AppsAllTileDic[appid].ContainsKey(instanceID))  
                    {
                        AppsCommonLogger.Error("\n\n\nError occur!!!  \ncan't exist same InstanceID!!!\n\n\n");
                        // Dictionary.Add throws on a key that is already present, so the old entry
                        // is removed first; the newer tile wins.
                        AppsAllTileDic[appid].Remove(instanceID);  
                        AppsAllTileDic[appid].Add(instanceID, appTile);
                        AppsCommonLogger.Error("Remove old TileData and replace with new TileData.");
                    }
                    else  
                    {
                        AppsCommonLogger.Info("Already contain appdata,  add another InstanceID");
                        AppsAllTileDic[appid].Add(instanceID, appTile);
                    }
                }
                else
                {
                    AppsCommonLogger.Info("appid not exist in Dic") ;
                    // First tile for this app: a new inner map is created with this tile as its
                    // only entry.
                    Dictionary<string, TileData> tmp = new Dictionary<string, TileData>();
                    tmp.Add(instanceID, appTile);
                    AppsAllTileDic.Add(appid, tmp);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Removes tiles of appid whose instance id contains categorytype as a case-sensitive
        /// substring, and drops the app's outer entry once no tile is left. Null or empty arguments
        /// return at once, and exceptions are logged.
        /// </summary>
        public void RemoveTile(string appid, string categorytype)
        {
            if (string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(categorytype)) return;

            try{
                AppsCommonLogger.Info("RemoveTile appid = " + appid + ", categorytype = " + categorytype );
                if(AppsAllTileDic.ContainsKey(appid)  &&   AppsAllTileDic[appid].Count>0) 
                {
                    var temp =AppsAllTileDic[appid];
                    foreach (KeyValuePair<string, TileData> appTileData in temp)
                    {
                        string instanceId = appTileData.Key;
                        // This is a substring match, not an equality test: categorytype
                        // "RECOMMENDED" matches any instance id that contains that text anywhere.
                        if (instanceId.Contains(categorytype))
                        {
                          AppsCommonLogger.Info("RemoveTile instanceid = " + instanceId);
                          AppsAllTileDic[appid].Remove(instanceId);
                          // Keeps an app key present only while it has at least one tile, so
                          // GetAppsAllTileCount counts only apps that still have tiles.
                          if (AppsAllTileDic[appid].Count <1) {
                              AppsAllTileDic.Remove(appid);
                          }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }
        /// <summary>
        /// Returns true as soon as one tile of appid has an instance id containing categorytype.
        /// Returns false for null or empty arguments, an unknown app, no match or an exception.
        /// </summary>
        public bool IsTileExist(string appid, string categorytype)
        {
            if (string.IsNullOrEmpty(appid) || string.IsNullOrEmpty(categorytype)) return false;

            try{
                AppsCommonLogger.Info("IsTileExist appid = " + appid + ", categorytype = " + categorytype );
                if(AppsAllTileDic.ContainsKey(appid)  &&   AppsAllTileDic[appid].Count>0)
                {
                    var temp = AppsAllTileDic[appid];
                    foreach (KeyValuePair<string, TileData> appTile in temp)
                    {
                        string instanceId = appTile.Key;
                        if (instanceId.Contains(categorytype))
                        {
                            AppsCommonLogger.Info("IsTileExist instanceid = " + instanceId);
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            AppsCommonLogger.Info("Tile not exist");
            return false;
        }

        /// <summary>
        /// Counts app ids, not tiles: two apps holding three tiles between them give 2.
        /// </summary>
        public int GetAppsAllTileCount() {
            return AppsAllTileDic.Count;
        }
        /// <summary>
        /// Writes one property to every tile stored under appid, taking the value from the argument
        /// the property type uses (see PropertyType) and ignoring the others, so callers pass "",
        /// false or -1 as fillers. An unknown app id does nothing. It does not raise
        /// OnAppDataChangedEvent, so call NotifyTileDataChanged afterwards for listeners to see the
        /// change.
        /// </summary>
        public void UpdateTileProperty(string appid, PropertyType propertytype, string strValue = "", bool bValue = false, int iValue = -1) {
            if (string.IsNullOrEmpty(appid))
                return;

            try{
                AppsCommonLogger.Info("UpdateTileProperty appid = " + appid + ", propertytype = " + propertytype.ToString() );
                if(AppsAllTileDic.ContainsKey(appid)  &&   AppsAllTileDic[appid].Count>0)
                {
                    var temp = AppsAllTileDic[appid];
                    // The same value goes to each instance, so after this call no two tiles of one
                    // app differ in this property.
                    foreach (KeyValuePair<string, TileData> appTile in temp)
                    {
                        switch (propertytype)
                        {
                            case PropertyType.subtitle:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", subtitle = " + strValue);
                                appTile.Value.subtitle = strValue;
                                break;
                            // iValue defaults to -1, so an install_progress update that leaves it
                            // out sets progress to -1.
                            case PropertyType.install_progress:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", install_progress = " + iValue.ToString());
                                appTile.Value.install_progress = iValue;
                                break;
                            case PropertyType.is_need_show_progress:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", is_need_show_progress = " + bValue.ToString());
                                appTile.Value.is_need_show_progress = bValue;
                                break;
                            case PropertyType.is_installed:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", is_installed = " + bValue.ToString());
                                appTile.Value.is_installed = bValue;
                                break;
                            case PropertyType.is_lock:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", is_lock = " + bValue.ToString());
                                appTile.Value.is_lock = bValue;
                                break;
                            case PropertyType.is_need_update:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", is_need_update = " + bValue.ToString());
                                appTile.Value.is_need_update = bValue;
                                break;
                            case PropertyType.is_reinstall:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", is_reinstall = " + bValue.ToString());
                                appTile.Value.is_reinstall = bValue;
                                break;
                            case PropertyType.is_usb_installed:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", is_usb_installed = " + bValue.ToString());
                                appTile.Value.is_usb_installed = bValue;
                                break;
                            case PropertyType.is_multi_screen2:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", is_multi_screen2 = " + bValue.ToString());
                                appTile.Value.is_multi_screen2 = bValue;
                                break;
                            case PropertyType.limitedAge:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", limitedAge = " + strValue);
                                appTile.Value.limitedAge = strValue;
                                break;
                            case PropertyType.is_agelock:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", agelock = " + bValue.ToString());
                                appTile.Value.is_agelock = bValue;
                                break;
                            case PropertyType.parental_lock:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", parental_lock = " + bValue.ToString());
                                appTile.Value.parental_lock = bValue;
                                break;
                            case PropertyType.app_widget_category:
                                AppsCommonLogger.Info("UpdateTileProperty InstanceID = " + appTile.Value.InstanceID + ", app_widget_category = " + strValue);
                                appTile.Value.app_widget_category = strValue;
                                break;
                            case PropertyType.is_hidden:
                                break;
                            // Reached for Status, which has no case of its own.
                            default:
                                AppsCommonLogger.Error("Error occur,  must set a propertytype");
                                break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

        }

        /// <summary>
        /// Refreshes every tile of an installed app from the info WasWrapper.GetAppInfo returns. It
        /// marks the tiles installed, sets the localized installed subtitle and clears reinstall.
        /// It then copies the lock, age-lock, update, USB, multi-screen, age-limit and
        /// widget-category values. Null info means no change, and listeners are not notified. An
        /// exception at any step is logged, and the steps after it are skipped.
        /// </summary>
        public void UpdatePropertyForInstalledApp(string appid)
        {
            if (string.IsNullOrEmpty(appid))
                return;
            try
            {
                JsonData _JD = WasWrapper.GetAppInfo(appid);
                if (_JD != null)
                {
                    UpdateTileProperty(appid, PropertyType.is_installed, "", true, -1);
                    UpdateTileProperty(appid, PropertyType.subtitle, AppsLanguageResources.GetText("COM_TV_SID_INSTALLED"), false, -1);
                    UpdateTileProperty(appid, PropertyType.is_reinstall, "", false, -1);

                    // Flags arrive as text, and the comparison is exact: only "0" and "False" mean
                    // false, while any other value, such as "1" or "True", means true.
                    bool is_lock = (_JD["is_lock"].ToString() == "0" || _JD["is_lock"].ToString() == "False") ? false : true;
                    UpdateTileProperty(appid, PropertyType.is_lock, "", is_lock, -1);

                    bool is_agelock = false;
                    // Age lock is set only when the info carries an age limit that
                    // BrazilLockManager says needs locking; otherwise the tiles are explicitly set
                    // to false.
                    if (_JD["app_age_limit"] != null)
                    {
                        string app_age_limit = _JD["app_age_limit"].ToString();
                        if (BrazilLockManager.Instance.IsNeedAgeLock(app_age_limit))
                        {
                            is_agelock = true;
                        }
                    }
                    UpdateTileProperty(appid, PropertyType.is_agelock, "", is_agelock, -1);

                    bool is_need_update = (_JD["is_need_update"].ToString() == "0" || _JD["is_need_update"].ToString() == "False") ? false : true;
                    UpdateTileProperty(appid, PropertyType.is_need_update, "", is_need_update, -1);

                    //usb installed app
                    bool is_usb = false;
                    // Any install path containing "/opt/media" counts as USB-installed. A missing
                    // path makes the null-conditional chain yield null, so the comparison is false
                    // and the flag stays false.
                    if ((_JD["app_installed_path"]?.ToString())?.IndexOf("/opt/media") > -1)
                    {
                        is_usb = true;
                    }
                    else
                    {
                        is_usb = false;
                    }
                    UpdateTileProperty(appid, PropertyType.is_usb_installed, "", is_usb, -1);

                    //multi-screen2
                    bool is_multi_screen2 = (_JD["is_multi_screen2"].ToString() == "0" || _JD["is_multi_screen2"].ToString() == "False") ? false : true;
                    UpdateTileProperty(appid, PropertyType.is_multi_screen2, "", is_multi_screen2, -1);

                    // The raw age limit is stored as well, so UpdatePropertyForAgeLimit can later
                    // judge the lock from limitedAge without fetching app info.
                    UpdateTileProperty(appid, PropertyType.limitedAge, _JD["app_age_limit"]?.ToString(), false, -1);
                    UpdateTileProperty(appid, PropertyType.app_widget_category, _JD["app_widget_category"]?.ToString() , false, -1);

                    // update progress with -1 for preinstalled, recommand app because this function called when re-entry
                    UpdateTileProperty(appid, PropertyType.install_progress, "", false, -1);                
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }


        }
        /// <summary>
        /// Copies the parental lock setting from VconfWrapper onto installed apps that have a tile
        /// whose instance id contains "RECOMMENDED", "DOWNLOADED" or "POPULAR_THIS_WEEK", then
        /// notifies listeners for that app. Apps with no such tile are left unchanged.
        /// </summary>
        public void UpdatePropertyForParentalLock()
        {
            try
            {
                AppsCommonLogger.Error("");
                if (AppsAllTileDic.Count <= 0) return;
                foreach (KeyValuePair<string, Dictionary<string, TileData>> appTileDict in AppsAllTileDic)
                {
                    string appid = appTileDict.Key;
                    foreach (KeyValuePair<string, TileData> appTileData in appTileDict.Value)
                    {
                        string instanceId = appTileData.Key;
                        if (instanceId.Contains("RECOMMENDED") || instanceId.Contains("DOWNLOADED") || instanceId.Contains("POPULAR_THIS_WEEK"))
                        {
                            // The check runs per matching instance, so an app with two matching
                            // tiles is updated and notified twice. Each write covers all of the
                            // app's tiles, including any outside those categories.
                            if (WasWrapper.IsInstalledApp(appid))
                            {
                                bool parental_lock = VconfWrapper.GetBool(AppsCommonDefine.DB_SETTING_PARENTAL_LOCK);
                                UpdateTileProperty(appid, PropertyType.parental_lock, "", parental_lock, -1);
                                NotifyTileDataChanged(appid);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }
        }
        /// <summary>
        /// Re-evaluates age locks for every stored app. It sets the converted age text as subtitle
        /// on the app whose instance id is "SETTING_AppsAppLock" and recomputes is_agelock from
        /// each tile's limitedAge. For installed apps it also reloads is_lock from platform info,
        /// then notifies listeners once per app.
        /// </summary>
        public void UpdatePropertyForAgeLimit()
        {
            try{
                AppsCommonLogger.Error("");
                if (AppsAllTileDic.Count <= 0) return;

                foreach (KeyValuePair<string, Dictionary<string, TileData>> appTileDict in AppsAllTileDic)
                {
                    AppsCommonLogger.Info("AppsAllTileDic count : " + AppsAllTileDic.Count.ToString());
                    string appid = appTileDict.Key;
                    foreach (KeyValuePair<string, TileData> appTileData in appTileDict.Value)
                    {
                        string limitedAge = appTileData.Value.limitedAge;

                        // Only an instance with exactly this id triggers the subtitle update, but
                        // UpdateTileProperty writes the text to every tile of that app.
                        if (appTileData.Key == "SETTING_AppsAppLock")
                        {
                            string age = VconfWrapper.GetString(AppsCommonDefine.DB_AGE_LOCK, true);
                            string lockText = AppsCommonFunction.Instance.GetConvertedLockText(age);
                            UpdateTileProperty(appid, PropertyType.subtitle, lockText, false, -1);
                        }

                        // The switch has only a default branch, so every tile takes it.
                        switch (limitedAge)
                        {
                            default:
                                // The result is written to all tiles of the app, not only to the
                                // tile whose limitedAge was checked.
                                if (BrazilLockManager.Instance.IsNeedShowLockImage(limitedAge))
                                {
                                    UpdateTileProperty(appid, PropertyType.is_agelock, "", true, -1);
                                }
                                else
                                {
                                    UpdateTileProperty(appid, PropertyType.is_agelock, "", false, -1);
                                }
                                break;
                        }

                        // Platform lock state is read again for each tile, so an installed app
                        // with n tiles queries WasWrapper n times.
                        if (WasWrapper.IsInstalledApp(appid))
                        {
                            JsonData _JD = WasWrapper.GetAppInfo(appid);
                            if (_JD != null)
                            {
                                bool is_lock = (_JD["is_lock"].ToString() == "0" || _JD["is_lock"].ToString() == "False") ? false : true;
                                UpdateTileProperty(appid, PropertyType.is_lock, "", is_lock, -1);
                            }
                        }
                    }
                    // This sits outside the inner loop, so each app is notified once, after all
                    // its tiles are processed.
                    NotifyTileDataChanged(appid);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }
        /// <summary>
        /// Raises OnAppDataChangedEvent once for each tile of appid, in the inner map's enumeration
        /// order. With no subscribers or an unknown app it does nothing. A handler that throws
        /// stops the remaining notifications for that app, and the exception is logged.
        /// </summary>
        public void NotifyTileDataChanged(string appid) {
            if (string.IsNullOrEmpty(appid))
                return;

            try{
                AppsCommonLogger.Info("NotifyTileDataChanged appid = " + appid);
                if(AppsAllTileDic.ContainsKey(appid)  &&   AppsAllTileDic[appid].Count>0)
                {
                    var temp = AppsAllTileDic[appid];
                    foreach (KeyValuePair<string, TileData> appTile in temp)
                    {
                        OnAppDataChangedEvent?.Invoke(appTile.Key, appTile.Value);
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Reports is_need_update from the first tile in the app's inner map. UpdateTileProperty
        /// writes this flag to all tiles of an app, so every tile holds the value it set last.
        /// Returns false for a blank or whitespace-only id, an unknown app or an exception.
        /// </summary>
        public bool GetUpdatePropertyForApp(string appId)
        {
            AppsCommonLogger.Info("appid = " + appId);
            bool is_need_update = false;
            try
            {
                if (!string.IsNullOrWhiteSpace(appId) && AppsAllTileDic.ContainsKey(appId) && AppsAllTileDic[appId].Count > 0)
                {
                    var temp = AppsAllTileDic[appId];
                    foreach (KeyValuePair<string, TileData> appTile in temp)
                    {
                        is_need_update = appTile.Value.is_need_update;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            AppsCommonLogger.Info("is_need_update: " + is_need_update.ToString());
            return is_need_update;
        }
        /// <summary>
        /// Empties the registry after logging the app count; listeners are not told.
        /// </summary>
        public void ClearAllTileData() {
            try{
                AppsCommonLogger.Info("ClearAllTileData");
                AppsCommonLogger.Info("Before clear,  Tiledata count = " + AppsAllTileDic.Count.ToString());
                AppsAllTileDic.Clear();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Queues a task on the ATThreadManager worker thread that logs the app count and returns
        /// null. The count is read when the task runs, not when it is queued.
        /// </summary>
        public void SaveAppTileDataToCache() {
            try{
                TaskFunction fn = (o) => {
                    AppsCommonLogger.Info("SaveAppTileDataToCache, Tiledata count =  " + AppsAllTileDic.Count.ToString());
                    return null;
                };

                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(new
                Tizen.TV.Service.CoBA.Common.WorkerTask(fn),null);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }

        }

        /// <summary>
        /// Logs the current app count and leaves the registry unchanged.
        /// </summary>
        public void ReadAppTileDataFromCache() {
            try{
                AppsCommonLogger.Info("ReadAppTileDataFromCache");
                AppsCommonLogger.Info("ReadAppTileDataFromCache, Tiledata count =  " + AppsAllTileDic.Count.ToString());
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }
    }
}
