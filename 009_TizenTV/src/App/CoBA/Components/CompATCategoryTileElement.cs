/*
 * Backs one category tile in the apps tab with its preview JSON and keeps that tile's menu and
 * text current as system state changes. The constructor reads the tile's JSON from PreviewManager.
 * Depending on markers in the instance ID, it then subscribes to vconf keys for app installs,
 * launcher-list changes and the auto-update setting. Update copies the latest JSON into UIJson,
 * and the callbacks re-read the JSON, edit the menu or fields, and push the result through
 * ATPreviewManager.UpdateTileItemData. The fields elemData and layerComponent are shared by these
 * paths, and most handlers refresh elemData before using it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.CoBA.Components
{
    class CompATCategoryTileElement : Element
    {
        /// <summary>
        /// Captured once in the constructor; the "DOWNLOADED-0", "DOWNLOADED" and "RECOMMENDED"
        /// checks are substring tests on this value, while data lookups use Parent?.InstanceID at
        /// call time.
        /// </summary>
        private string strInstanceID = "";
        private string strTileType = "";
        /// <summary>
        /// Raw preview JSON for the tile; it may be null or empty when PreviewManager has nothing
        /// for the ID, which is why readers check it before JsonNode.Parse.
        /// </summary>
        private string elemData;
        /// <summary>
        /// The parent as a Component, or null when the parent is some other Entity; menu edits and
        /// tile updates go through its CurrentElement, and with null the ?. accesses yield null.
        /// </summary>
        private Component layerComponent;

        public CompATCategoryTileElement(Entity parent) : base(parent, null)
        {
            try
            {
                // The cast yields null when the parent is not a CompATCategoryTile; the
                // IsNullOrEmpty guard below then skips every listener registration.
                strInstanceID = (parent as CompATCategoryTile)?.InstanceID;
                layerComponent = Parent as Component;
                AppsCommonLogger.Info("InstanceID :" + strInstanceID);
                elemData = PreviewManager.GetInstance().Data(strInstanceID);
                string wasWgtCate = null;
                if (elemData != null)
                {
                    // Parse throws on malformed JSON and AsObject throws if the root is not an
                    // object; either lands in the catch, so the tile registers no listeners.
                    JsonObject jsonObject = JsonNode.Parse(elemData).AsObject();
                    if (jsonObject != null)
                    {
                        if (jsonObject["type"] != null)
                        {
                            strTileType = jsonObject["type"].ToFullString();
                            AppsCommonLogger.Info("TileType = " + strTileType);
                        }
                        if (jsonObject["extra_app_id"] != null)
                        {
                            jsonObject["extra_app_id"].ToFullString();
                        }
                        if (jsonObject["app_widget_category"] != null)
                        {
                            // Used only to choose which launcher-list key a downloaded tile
                            // watches.
                            wasWgtCate = jsonObject["app_widget_category"].ToFullString();
                        }
                    }
                }
                
                if (!string.IsNullOrEmpty(strInstanceID))
                {
                    // Only the "DOWNLOADED-0" tile reacts to installs and to launcher-list
                    // changes, so both subscriptions are made for it alone.
                    if (strInstanceID.Contains("DOWNLOADED-0"))
                    {
                        VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_INSTALL, OnAppInstalled);
                        AddEdenLauncherListChangeListener(wasWgtCate);
                    }
                    // Both conditions must hold; on devices without auto-upgrade support the
                    // settings tile never listens for the setting.
                    if (AppsCommonFunction.IsAutoUpgradeSupport() && (strInstanceID.Contains("SETTING_AppsAutoUpdate")))
                    {
                        VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_MENU_SMARTHUB_APP_AUTO_UPDATE, OnAutoUpdateStateChanged);
                    }
                }


            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("CompATCategoryTileElement exception = " + e.Message);
            }
        }

        /// <summary>
        /// Maps the tile's widget category to the vconf key listing apps placed in that launcher
        /// and registers OnEdenLauncherListChange for it; called from the constructor and again
        /// from OnAppInstalled. Example: "d/game.cnaot.category" falls into the game case and
        /// watches DB_GAME_HOME_LAUNCHER_LIST, while any unlisted category falls back to
        /// DB_EDEN_LAUNCHER_LIST, the same key as media. A null or empty category registers
        /// nothing.
        /// </summary>
        private void AddEdenLauncherListChangeListener(string wasWgtCate)
        {
            if (string.IsNullOrEmpty(wasWgtCate))
            {
                AppsCommonLogger.Error("wasWgtCate is NullOrEmpty, just return");
                return;
            }
            AppsCommonLogger.Info("wasWgtCate :" + wasWgtCate);
            switch (wasWgtCate)
            {
                case "d/media.category":
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange);
                    break;
                case "d/work.category":
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_WORKSPACE_LAUNCHER_LIST, OnEdenLauncherListChange);
                    break;
                case "d/game.category":
                case "d/game.cnaot.category":
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_GAME_HOME_LAUNCHER_LIST, OnEdenLauncherListChange);
                    break;
                case "d/lifeplus.category":
                case "d/lifeplus.aot.category":
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_LifePlus_LAUNCHER_LIST, OnEdenLauncherListChange);
                    break;
                case "d/art.category":
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_AMBIENT_LAUNCHER_LIST, OnEdenLauncherListChange);
                    break;
                default:
                    VconfWrapper.NotifyKeyChanged(AppsCommonDefine.DB_EDEN_LAUNCHER_LIST, OnEdenLauncherListChange);
                    break;
            }
        }

        /// <summary>
        /// Polls PreviewManager up to five times, pausing 10 ms after each blank result, so the
        /// worst case is four sleeps (about 40 ms) on the calling thread. If the fifth read is
        /// still blank, the method returns and UIJson keeps its previous value. On the first
        /// non-blank read, the downloaded tile also checks whether its menu should switch to
        /// Cancel.
        /// </summary>
        public override void Update()
        {
            AppsCommonLogger.Error("InstanceID:" + strInstanceID);

            try
            {
                for (int count = 5; count > 0; count--)
                {
                    elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                    if (string.IsNullOrWhiteSpace(elemData))
                    {
                        if (count == 1)
                        {
                            AppsCommonLogger.Error("PreviewManager Data for" + Parent?.InstanceID + " is null");
                            return;
                        }
                        else
                        {
                            global::System.Threading.Thread.Sleep(10);
                        }
                    }
                    else
                    {
                        if (strInstanceID.Contains("DOWNLOADED-0"))
                        {
                            // Only the downloaded tile has an install-progress menu to adjust, and
                            // this happens before UIJson is assigned below.
                            CheckUpdateMenuToCancel();
                        }
                        break;
                    }
                }
                
                // Reached only after a non-blank read, because a blank fifth attempt returns
                // above.
                UIJson = elemData;
                AppsCommonFunction.Instance.PrintfWholeStr("CompATCategoryTileElement UIJson", UIJson);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// When the tile's app is still installing and the menu has more than one entry, rebuilds
        /// the menu through ATLauncherCommon.ClearAndUpdateMenu. It also subscribes to install
        /// status events so OnAppInstallStatusChangedEvent can refresh the tile later.
        /// </summary>
        private void CheckUpdateMenuToCancel()
        {
            try
            {
                if (string.IsNullOrEmpty(elemData))
                {
                    return;
                }

                // The app ID comes from the just-loaded elemData; a missing extra_app_id gives
                // null, which is passed straight to IsAppInstalling.
                string tileAppId = JsonNode.Parse(elemData).AsObject()["extra_app_id"]?.ToFullString();
                AppsCommonLogger.Error("this.Menu.Count : " + this.Menu?.Count);
                if (InstallingAppManager.Instance.IsAppInstalling(tileAppId) && this.Menu != null && this.Menu.Count > 1)
                {
                    AppsCommonLogger.Error("update menu to [Cancel]");
                    ATLauncherCommon.ClearAndUpdateMenu(layerComponent, JsonNode.Parse(elemData).AsObject(), tileAppId);
                    // Removing before adding keeps this handler subscribed at most once from here
                    // even when Update runs repeatedly.
                    InstallingAppManager.Instance.OnAppInstallStatusChangedEvent -= OnAppInstallStatusChangedEvent;
                    InstallingAppManager.Instance.OnAppInstallStatusChangedEvent += OnAppInstallStatusChangedEvent;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// vconf callback for the auto-update setting; node and userData are ignored. It acts only
        /// if the tile's extra_app_id is "SETTING_AppsAutoUpdate". In that case it rewrites just
        /// the "subtitle" field with the current state text and pushes the edited JSON to
        /// ATPreviewManager.
        /// </summary>
        private void OnAutoUpdateStateChanged(IntPtr node, IntPtr userData)
        {
            AppsCommonLogger.Error("data:" + elemData);
            try
            {
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if (elemData == null)
                {
                    AppsCommonLogger.Error("OnAutoUpdateStateChanged elemData is null, just return");
                    return;
                }
                JsonObject jsonObject = JsonNode.Parse(elemData).AsObject();
                AppsCommonLogger.Error("VPATSettingOptionTile: extra_app_id : " + jsonObject["extra_app_id"]?.ToFullString());
                if (jsonObject["extra_app_id"] != null && jsonObject["extra_app_id"].ToFullString().Equals("SETTING_AppsAutoUpdate"))
                {
                    string newData = AppsCommonFunction.Instance.GetAutoUpdateStateText();
                    AppsCommonLogger.Error("New autoUpdateState : " + newData);
                    jsonObject["subtitle"] = newData;
                    Singleton<ATPreviewManager>.GetInstance().UpdateTileItemData(jsonObject, layerComponent?.CurrentElement);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// vconf callback for the last-installed app key. It acts only when the ID read from
        /// MEMORY_WAS_APP_INSTALL equals the tile's extra_app_id. Then the app is dropped from
        /// InstallingAppManager, the downloaded tile's menu is rebuilt, the tile data is pushed,
        /// and the launcher-list listener is registered again for the app's category.
        /// </summary>
        private void OnAppInstalled(IntPtr node, IntPtr userData)
        {
            try
            {
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if (elemData == null) {
                    AppsCommonLogger.Error("OnAppInstalled elemData is null, just return");
                    return;
                }
                JsonObject jsonObject = JsonNode.Parse(elemData).AsObject();
                if (jsonObject != null && jsonObject["extra_app_id"] != null)
                {
                    string tileAppId = jsonObject["extra_app_id"]?.ToFullString();
                    string installedAppID = VconfWrapper.GetString(AppsCommonDefine.MEMORY_WAS_APP_INSTALL);

                    // A blank vconf value matches no tile, so notifications where the key is empty
                    // change nothing.
                    if (!string.IsNullOrWhiteSpace(installedAppID) && tileAppId.Equals(installedAppID))
                    {
                        AppsCommonLogger.Error("tileAppId:" + tileAppId + ", installedAppID:" + installedAppID);
                        string instanceId = Parent?.InstanceID;
                        AppsCommonLogger.Error("instanceId = " + instanceId);
                        InstallingAppManager.Instance.RemoveInstallingApp(tileAppId);
                        if (instanceId.Contains("DOWNLOADED-0"))
                        {
                            ATLauncherCommon.ClearAndUpdateMenu(layerComponent, jsonObject, tileAppId);
                        }
                        Singleton<ATPreviewManager>.GetInstance().UpdateTileItemData(jsonObject, layerComponent?.CurrentElement);
                        AddEdenLauncherListChangeListener(jsonObject["app_widget_category"]?.ToString());
                    }

                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }
        }

        /// <summary>
        /// Handler for InstallingAppManager status events; obj is cast to the app ID string, and
        /// any other type makes the cast throw into the catch. For the tile whose extra_app_id
        /// matches, it rebuilds the menu (downloaded tile only) and republishes the tile data.
        /// </summary>
        private void OnAppInstallStatusChangedEvent(object obj)
        {
            try
            {
                AppsCommonLogger.Error("obj = " + obj);
                string tileAppId = (string)obj;
                if (string.IsNullOrEmpty(tileAppId))
                {
                    
                    return;
                }
                elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                if (elemData == null)
                {
                    AppsCommonLogger.Error("OnAppInstallStatusChangedEvent elemData is null, just return");
                    return;
                }
                JsonObject jsonObject = JsonNode.Parse(elemData).AsObject();
                if (jsonObject != null && jsonObject["extra_app_id"] != null)
                {
                    string appID = jsonObject["extra_app_id"]?.ToFullString();
                    if (appID.Equals(tileAppId))
                    {
                        if (strInstanceID.Contains("DOWNLOADED-0"))
                        {
                            ATLauncherCommon.ClearAndUpdateMenu(layerComponent, jsonObject, appID);
                        }
                        Singleton<ATPreviewManager>.GetInstance().UpdateTileItemData(jsonObject, layerComponent?.CurrentElement);

                        // Unsubscribes only when the instance ID itself contains the app ID as
                        // well as "DOWNLOADED" or "RECOMMENDED"; the "DOWNLOADED-0" tile keeps its
                        // subscription unless its ID also contains that app ID.
                        if (strInstanceID.Contains("DOWNLOADED") || strInstanceID.Contains("RECOMMENDED"))
                        {
                            if (strInstanceID.Contains(appID))
                            {
                                InstallingAppManager.Instance.OnAppInstallStatusChangedEvent -= OnAppInstallStatusChangedEvent;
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
        /// vconf callback for the launcher-list key chosen in AddEdenLauncherListChangeListener,
        /// and only the "DOWNLOADED-0" tile reacts. The app ID and category are read on the
        /// callback thread. The menu edit is then posted to the main thread, where
        /// DelayUpdateAddToHome adds or removes the Add to Home item.
        /// </summary>
        private void OnEdenLauncherListChange(IntPtr node, IntPtr userData)
        {
            try
            {
                if (!string.IsNullOrEmpty(strInstanceID) && strInstanceID.Contains("DOWNLOADED-0"))
                {
                    AppsCommonLogger.Error("OnEdenLauncherListChange Parent?.InstanceID = " + Parent?.InstanceID);
                    elemData = PreviewManager.GetInstance().Data(Parent?.InstanceID);
                    if (elemData != null)
                    {
                        JsonObject uiJsonInfoForEdenListChange = JsonNode.Parse(elemData).AsObject();
                        if (uiJsonInfoForEdenListChange != null && uiJsonInfoForEdenListChange["extra_app_id"] != null)
                        {
                            string tileAppId = uiJsonInfoForEdenListChange["extra_app_id"]?.ToString();
                            string tileAppWgtCategory = uiJsonInfoForEdenListChange["app_widget_category"]?.ToString();
                            AppsCommonLogger.Error("OnEdenLauncherListChange tileAppId = " + tileAppId);

                            if (string.IsNullOrWhiteSpace(tileAppId))
                            {
                                AppsCommonLogger.Error("tileAppId is empty,  just return.");
                                return;
                            }

                            Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>(DelayUpdateAddToHome, null);
                            // The local function captures tileAppId, tileAppWgtCategory and the
                            // parsed JSON, but fetches the menu list when it runs, not when it was
                            // posted.
                            void DelayUpdateAddToHome(FSEventManager.Object o)
                            {
                                List<MenuItem> menu = layerComponent?.CurrentElement?.Menu;
                                AppsCommonLogger.Error("menu.Count :" + menu?.Count);
                                //Check if there is any needed to update the menu map
                                if (menu != null)
                                {

                                    // The Add to Home item is kept at index 0: it is inserted
                                    // there, and both IsAddToHomeMenuExist and the removal below
                                    // look only at that slot. Example: with menu [A, B] and the
                                    // app absent from Home, the menu becomes [AddToHome, A, B].
                                    // Once the app appears in the list, RemoveAt(0) gives back [A,
                                    // B].
                                    if (IsNeedDisplayAddToHome(tileAppId, tileAppWgtCategory))
                                    {
                                        AppsCommonLogger.Error(tileAppId + " not exist in Home,  need show Addtohome button.");
                                        if (IsAddToHomeMenuExist() == false)
                                        {
                                            AppsCommonLogger.Error("AddAddToHomeMenu.");
                                            menu.Insert(0, new LauncherMenuAddToHome(layerComponent) as MenuItem);
                                            // Data is pushed only when the menu actually changed,
                                            // so repeated notifications with no change do not
                                            // republish the tile.
                                            Singleton<ATPreviewManager>.GetInstance().UpdateTileItemData(uiJsonInfoForEdenListChange, layerComponent?.CurrentElement);
                                        }
                                    }
                                    else
                                    {
                                        AppsCommonLogger.Error(tileAppId + " already exist in Home,  don't show Addtohome button.");
                                        if (IsAddToHomeMenuExist() == true)
                                        {
                                            AppsCommonLogger.Error("RemoveMenu.");
                                            menu.RemoveAt(0);
                                            Singleton<ATPreviewManager>.GetInstance().UpdateTileItemData(uiJsonInfoForEdenListChange, layerComponent?.CurrentElement);
                                        }
                                    }
                                }
                            }
                        }

                    }
                }

            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.ToString());
            }
            AppsCommonLogger.Error("OnEdenLauncherListChange end.");
        }

        /// <summary>
        /// Checks only the first menu entry's ID against "ATLauncherMenuAddToHome"; an empty or
        /// missing menu, or an exception such as a null ID, counts as absent.
        /// </summary>
        private bool IsAddToHomeMenuExist()
        {
            try
            {
                List<MenuItem> menu = layerComponent?.CurrentElement?.Menu;
                AppsCommonLogger.Error("menu.Count :" + menu?.Count);
                bool bAddToHomeMenuExist = false;
                if (menu != null && menu.Count > 0)
                {
                    if (menu[0].ID.Equals("ATLauncherMenuAddToHome"))
                    {
                        AppsCommonLogger.Error("ATLauncherMenuAddToHome exists.");
                        bAddToHomeMenuExist = true;
                    }
                }
                AppsCommonLogger.Error("bAddToHomeMenuExist :" + bAddToHomeMenuExist);
                return bAddToHomeMenuExist;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception :" + e.Message);
                return false;
            }

        }

        /// <summary>
        /// Prefers the per-category rule: when the home category vconf exists and lists this
        /// category, ATHomeCategoryManager decides. Otherwise the general
        /// AppsCommonFunction.IsAvailableAddToHome check is used and its category output is
        /// discarded. A null or empty app ID is never offered Add to Home.
        /// </summary>
        private bool IsNeedDisplayAddToHome(string tileAppId, string appWgtCategory)
        {
            if (string.IsNullOrEmpty(tileAppId))
            {
                return false;
            }
            bool bAvailable = false;
            if (ATHomeCategoryManager.Instance.IsHomeCategoryVconfExist() && ATHomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(appWgtCategory))
            {
                bAvailable = ATHomeCategoryManager.Instance.IsAvailableAddToCategory(appWgtCategory, tileAppId);
            }
            else
            {
                bool category = false;
                AppsCommonFunction.IsAvailableAddToHome(tileAppId, out bAvailable, out category);
            }
            AppsCommonLogger.Error("IsNeedDisplayAddToHome bAvailable :" + bAvailable);
            return bAvailable;
        }
    }
}
