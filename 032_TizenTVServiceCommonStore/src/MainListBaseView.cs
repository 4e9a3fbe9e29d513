/*
 * Builds and drives one horizontal list row of the store's main view. The five-argument RenderView
 * stores the layout, category and position, then lets a subclass create the ListHEx through
 * RenderListView. It then configures that list and subscribes to its list events, its item clicks
 * and the rotation-changed event. Focus events from the list lead to KPI event logs and, when TTS
 * is on, to spoken guidance built from the focused item and the list title. Rotation changes
 * decide whether the ad view is viewable. State that carries across events is preViousName,
 * inSameList and the last focused item index, and DestroyView undoes the subscriptions and
 * disposes the list.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

using Tizen.Applications;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.Sso;
using Tizen.Uix.Tts;
using static Tizen.TV.Service.CommonStore.MainViewCollection;
using Tizen.TV.Service.CommonStore;
using LitJson;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// One instance backs one list row; a subclass supplies the actual list through RenderListView
    /// and may override the render, destroy and click hooks.
    /// </summary>
    internal class MainListBaseView : IBaseView
    {
        public int ListIndex
        {
            get => listIndex;
            set => listIndex = value;
        }
        /// <summary>
        /// Kept as a string because it is only concatenated as the denominator of "appposition" in
        /// the CATEGORY_FOCUS log, for example "4/10".
        /// </summary>
        public string ListItemCount { get; set; }
        /// <summary>
        /// Zero-based position among displayed lists; KPI logs add one and pair it with
        /// AppsKPILogger.displayListCount, so 1 with a count of 5 becomes "2/5".
        /// </summary>
        public int DisplayListIndex { get; set; }
        public ListHEx ListHView { get { return listHView; } }

        public string TitleText { get { return categoryItem.title; } }

        public CategoryItem CategoryItem { get { return categoryItem; } }

        protected Layout parentLayout;
        protected CategoryItem categoryItem;
        protected ListHEx listHView;
        protected List<object> collection;
        /// <summary>
        /// totalListCount is read only by RotateChangeEvent, where more than four lists switches
        /// the Sero-mode ad rule to depend on listIndex.
        /// </summary>
        protected int listIndex, totalListCount;
        /// <summary>
        /// Matched by substring ("PromotedAppsList", "CategoryList", "GenreList") to choose the KPI
        /// and voice branches, so it must be set before list events arrive.
        /// </summary>
        protected string ListName;
        protected List<List<object>> dataList = new List<List<object>>();
        /// <summary>
        /// Set by OnListEvent just before PlayVoiceGuide; true selects the short voice text that
        /// omits the list title and item count.
        /// </summary>
        private bool inSameList;
        private string curListName = "";
        /// <summary>
        /// Filled from the list's focused indices on each qualifying FocusChanged event;
        /// itemIndexForKPI is reused later as the app position in CATEGORY_FOCUS, so it holds the
        /// last focus seen rather than a fresh one.
        /// </summary>
        private int groupIndexForKPI;
        private int itemIndexForKPI;
        /// <summary>
        /// Instance storage, so each view only fills the slot at its own listIndex; indices outside
        /// 0..14 are never stored, and lookups for them fall back to null or an empty title.
        /// </summary>
        private string[] listTitleArray = new string[15];

        /// <summary>
        /// Holds the part of the last focused component name before its first comma. It starts at
        /// "enterMain" and becomes "leave" when focus leaves a list, so the next focus is compared
        /// against a marker rather than a real list prefix.
        /// </summary>
        private string preViousName = "enterMain";

        public MainListBaseView()
        {
        }

        #region IBaseView implement functions
        /// <summary>
        /// The parameterless IBaseView members do nothing here; rendering happens in the
        /// five-argument overload below.
        /// </summary>
        public void RenderView(ViewInfo viewInfo = null)
        {
        }

        public void ShowView(ViewInfo viewInfo = null)
        {

        }
        public void HideView(ViewInfo viewInfo = null)
        {
        }

        /// <summary>
        /// Unsubscribes the click, list and rotation handlers before disposing, so no event reaches
        /// a disposed list. The null check and the reset to null make a second call do nothing.
        /// </summary>
        public virtual void DestroyView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            if (null != listHView)
            {
                listHView.ItemClickEvent -= OnListItemPressed;
                listHView.ListEvent -= OnListEvent;
                EventMediator.Remove("EVENT_ROTATION_CHANGED", RotateChangeEvent);

                CommonFunctions.ComponentDispose(listHView);
                listHView = null;
            }
        }

        public void ResumeView(ViewInfo viewInfo = null)
        {
        }

        public void PauseView(ViewInfo viewInfo = null)
        {
        }
        #endregion

        /// <summary>
        /// Fields are assigned before RenderListView so an override can read categoryItem and
        /// listIndex. After RenderListView returns, listHView must be non-null, because every
        /// following line dereferences it.
        /// </summary>
        public virtual void RenderView(Layout parentView, List<object> collection, CategoryItem categoryItem, int listIndex, int listCount)
        {
            parentLayout = parentView;
            AppsLogger.Log("RenderView", AppsLogger.LogLevel.LOG_ERROR);
            this.collection = collection;
            this.categoryItem = categoryItem;
            this.listIndex = listIndex;
            totalListCount = listCount;
            RenderListView(this.categoryItem.title, listIndex);

            AppsLogger.Log("index value : " + listIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // Guards the fixed 15-slot title array; a title for a list at index 15 or above is
            // simply not recorded.
            if (listIndex >= 0 && listIndex < listTitleArray.Length)
            {
                listTitleArray[listIndex] = this.categoryItem.title;
                AppsLogger.Log("listTitle :" + listTitleArray[listIndex], AppsLogger.LogLevel.LOG_ERROR);
            }
            listHView.Padding = new Extents((ushort)OSDDefines.COMMON_PADDING_LEFT, (ushort)OSDDefines.COMMON_PADDING_RIGHT, 0, 0);
            listHView.LayoutParam.ExpandWidthToUIArea = true;
            listHView.ClippingEnabled = false;
            listHView.SubtitleMotionType = "Push";
            listHView.PressFeedbackEnabled = true;
            listHView.ListEvent += OnListEvent;
            listHView.CacheSize = 4;

            // Tells the list which main-view row it is.
            listHView.MainListIndex = listIndex;

            listHView.AutoFocusEnabled = false;
            listHView.Focusable = false;

            // Item clicks are wired here and list events just above; DestroyView removes both, so
            // the pairing must stay in step.
            AddLinearEvent();

            EventMediator.On("EVENT_ROTATION_CHANGED", RotateChangeEvent);
        }

        /// <summary>
        /// Routes three event kinds: FocusChanged feeds genre KPI and voice guidance, FocusMoveOut
        /// logs CATEGORY_FOCUS, and InitFinished on the promoted list triggers the
        /// recommended-impression log.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log("ListEventType : " + e.EventType.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // The logging treats param[0] as the source group and param[2] as the target; on
            // FocusMoveOut param[2] is logged as the direction instead.
            int invokeListIndex = e.param[0];
            int movedItemIndex = e.param[2];

            AppsLogger.Log("listIndex = " + listIndex.ToString()
                                            + ",FromGroupIndex = " + invokeListIndex.ToString()
                                            + ",ToGroupIndex = " + movedItemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (e.EventType == ListBase.ListEventType.FocusChanged)
            {
                // The event data is expected to be an object array whose second element is the
                // newly focused component; a different type yields null and falls into the leave
                // branch.
                Tizen.TV.FLUX.Component.Component curComponent = ((object[])e.data)[1] as Tizen.TV.FLUX.Component.Component;
                AppsLogger.Log("currentFocus : " + curComponent, AppsLogger.LogLevel.LOG_ERROR);
                // A -1 in param[2] or param[3], or no focused component, counts as focus leaving
                // this list, which resets preViousName to "leave".
                if (e.param[2] != -1 && e.param[3] != -1
                    && curComponent != null)
                {
                    ListHView.GetFocusedItemIndex(out groupIndexForKPI, out itemIndexForKPI);
                    AppsLogger.Log("itemIndexForKPI : " + itemIndexForKPI.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    string curViewName = curComponent.Name;
                    AppsLogger.Log("curViewName :" + curViewName, AppsLogger.LogLevel.LOG_ERROR);


                    if (curViewName.Contains("Genre"))
                    {
                        JsonData jsonCategory = new JsonData();
                        // The recommended list takes a position ahead of the others when it has
                        // data, so listIndex 2 logs "3" then, but "2" when the recommended list is
                        // empty.
                        if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                        {
                            jsonCategory["categoryposition"] = (listIndex + 1).ToString();
                        }
                        else
                        {
                            jsonCategory["categoryposition"] = listIndex.ToString();
                        }
                        AppsKPILogger.AddEventLog("GENREFOCUSED", jsonCategory);
                    }
                    if (DeviceInfo.Instance.TTSOn)
                    {
                        AppsLogger.Log("preViewName : " + preViousName, AppsLogger.LogLevel.LOG_ERROR);
                        // IsTheSameView also updates preViousName, so it has to run exactly once
                        // per focus change and before PlayVoiceGuide reads the outcome.
                        if (!IsTheSameView(curComponent))
                        {
                            // TTS : move to another list
                            AppsLogger.Log("not same list, need read more information", AppsLogger.LogLevel.LOG_ERROR);
                            inSameList = false;
                        }
                        else
                        {
                            // Tts : move in same list
                            AppsLogger.Log("same list", AppsLogger.LogLevel.LOG_ERROR);
                            inSameList = true;
                        }
                        PlayVoiceGuide();
                        return;
                    }
                }
                else
                {
                    AppsLogger.Log("leave list ", AppsLogger.LogLevel.LOG_ERROR);
                    preViousName = "leave";
                }
            }
            else if (e.EventType == ListBase.ListEventType.FocusMoveOut)
            {
                AppsLogger.Log("this.ListName = " + ListName + ", FocusMoveOut  direction = " + e.param[2].ToString() + ", listIndex : " + listIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                // menu name
                JsonData jsonCategory = new JsonData();
                // Uses the title stored at render time, or null when listIndex is outside the
                // array.
                jsonCategory["categoryname"] = (listIndex >= 0 && listIndex < listTitleArray.Length) ? listTitleArray[listIndex] : null;
                jsonCategory["categoryposition"] = ((DisplayListIndex + 1).ToString() + "/" + AppsKPILogger.displayListCount.ToString());
                jsonCategory["appposition"] = ((itemIndexForKPI + 1).ToString() + "/" + ListItemCount);
                // sso status
                if (SSOWrapper.GetSSOLoginState() == 0)
                {
                    jsonCategory["ssostatus"] = "n";
                }
                else
                {
                    jsonCategory["ssostatus"] = "y";
                }

                AppsKPILogger.AddEventLog("CATEGORY_FOCUS", jsonCategory);
            }
            else if (e.EventType == ListBase.ListEventType.InitFinished && ListName.Contains("MainView.PromotedAppsList"))
            {
                AppsLogger.Log("AppsKPILogger.bFirstShowRecommended = " + AppsKPILogger.bFirstShowRecommended.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                // On the first showing, the impression is deferred until
                // EVENT_SEND_RECOMMENDED_IMPRESSIONG fires; clearing the flag makes every later
                // init send at once through the direct call below.
                if (AppsKPILogger.bFirstShowRecommended)
                {
                    AppsLogger.Log("case 1", AppsLogger.LogLevel.LOG_ERROR);
                    // first time show Main View and Recomnmended init finish
                    EventMediator.On("EVENT_SEND_RECOMMENDED_IMPRESSIONG", OnSendRecommendedImpression);
                    AppsKPILogger.bFirstShowRecommended = false;
                }
                else
                {
                    AppsLogger.Log("case 2", AppsLogger.LogLevel.LOG_ERROR);
                    // second time show Main View and Recomnmended init finish
                    OnSendRecommendedImpression(null);
                }
            }
        }

        /// <summary>
        /// Sends one RECOMMENDED_IMPRESSION log only while
        /// AppsKPILogger.bNeedRecommendedImpressionKPI is true and clears it afterwards, so
        /// repeated triggers add nothing until something sets the flag again.
        /// </summary>
        private void OnSendRecommendedImpression(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            try
            {
                List<string> apps_id_list = new List<string>();
                if (RecommendedAppsCollection.Instance.GetDataList().Count > 0 && AppsKPILogger.bNeedRecommendedImpressionKPI)
                {
                    foreach (ListItemModel element in RecommendedAppsCollection.Instance.GetDataList())
                    {
                        // Null entries are skipped, so three items with one null produce an
                        // app_list of two comma-joined ids, such as "a,c".
                        if (element != null)
                        {
                            apps_id_list.Add(element.Id);
                            AppsLogger.Log("recommended appId: " + element.Id, AppsLogger.LogLevel.LOG_ERROR);
                        }
                    }
                    JsonData recommendedImpression = new JsonData();
                    recommendedImpression["category_title"] = listTitleArray[listIndex];
                    recommendedImpression["category_position"] = ((DisplayListIndex + 1).ToString() + "/" + AppsKPILogger.displayListCount.ToString());
                    // The caller ID is used when it is non-blank; otherwise the AddToHomePkgName
                    // from DeviceInfo fills the "pp" field.
                    recommendedImpression["pp"] = !string.IsNullOrWhiteSpace(CommonFunctions.GetCallerID()) ? CommonFunctions.GetCallerID() : DeviceInfo.GetInstance().AddToHomePkgName;
                    recommendedImpression["app_list"] = string.Join(",", apps_id_list);

                    AppsKPILogger.AddEventLog("RECOMMENDED_IMPRESSION", recommendedImpression);

                    AppsKPILogger.bNeedRecommendedImpressionKPI = false;
                }
                else
                {
                    AppsLogger.Log("there is no recommended list,  or no need to send impression KPI", AppsLogger.LogLevel.LOG_ERROR);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message, AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Acts only when this list holds focus, which shows as both focused indices being
        /// non-negative; it then triggers EVENT_UPDATE_AD_VIEWABLE with -1 (logged as show) or 1
        /// (logged as not show).
        /// </summary>
        private void RotateChangeEvent(object obj)
        {
            int groupIndex, itemFindex;
            listHView.GetFocusedItemIndex(out groupIndex, out itemFindex);
            if (groupIndex >= 0 && itemFindex >= 0)
            {
                AppsLogger.Log("This list Has Focus,  listIndex = " + listIndex.ToString() + ", focused item : (" + groupIndex + "," + itemFindex + ").", AppsLogger.LogLevel.LOG_ERROR);
                // In Sero mode, four or fewer lists always send -1. With more lists the first
                // three rows send -1 and listIndex 3 or higher sends 1, so six lists focused at
                // index 3 send 1.
                if (DeviceInfo.Instance.IsSeroMode)
                {
                    if (totalListCount <= 4)
                    {
                        AppsLogger.Log("ADView always show", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                    }
                    else if (totalListCount > 4)
                    {
                        if (listIndex >= 3)
                        {
                            AppsLogger.Log("ADView not show", AppsLogger.LogLevel.LOG_ERROR);
                            EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", 1);
                        }
                        else if (listIndex < 3)
                        {
                            AppsLogger.Log("ADView show", AppsLogger.LogLevel.LOG_ERROR); ;
                            EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                        }
                    }
                }
                else
                {
                    // Outside Sero mode only the first row sends -1, later rows send 1, and a
                    // negative listIndex sends nothing.
                    if (listIndex == 0)
                    {
                        AppsLogger.Log("ADView show", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", -1);
                    }
                    else if (listIndex >= 1)
                    {
                        AppsLogger.Log("ADView not show", AppsLogger.LogLevel.LOG_ERROR);
                        EventMediator.Trigger("EVENT_UPDATE_AD_VIEWABLE", 1);
                    }
                }
            }
        }  

        /// <summary>
        /// Builds the sentence for the focused item and hands it to VoiceGuideMgr. It returns
        /// silently when a popup is showing, the bridge is not a ListHBridge, either focused index
        /// is negative, or the item is not a ListItemModel.
        /// </summary>
        private void PlayVoiceGuide()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (PopupController.IsPopupShow())
            {
                AppsLogger.Log("popup is showing, no need play voice: ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            AppsLogger.Log("previousViewName :" + preViousName, AppsLogger.LogLevel.LOG_ERROR);
            int groupIndex;
            int itemIndex;
            listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex & itemIndex :" + groupIndex.ToString() + " & " + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            ListHBridge bridge = listHView.GetBridge() as ListHBridge;
            if (bridge == null)
            {
                return;
            }
            if (groupIndex < 0 || itemIndex < 0)
            {
                AppsLogger.Log("Index was out of range. Must be non-negative", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
                
            ListItemModel item = bridge.GetData(groupIndex, itemIndex) as ListItemModel;
            if (item == null)
            {
                AppsLogger.Log("model is null", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            curListName = this.ListName;
            AppsLogger.Log("curListName :" + curListName, AppsLogger.LogLevel.LOG_ERROR);

            string listItemCount = "";
            // The promoted row announces the basic and recommended collections together, so 3
            // basic and 5 recommended apps put "8" into the "{0}" slot; other rows count only
            // group 0 of the bridge.
            if (curListName.Contains("PromotedAppsList"))
            {
                var BasicCount = BasicAppsCollection.Instance.DataList.Count;
                var RecoCount = RecommendedAppsCollection.Instance.DataList.Count;
                listItemCount = StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", (BasicCount+RecoCount).ToString()) + ", ";
            }
            else
            {
                listItemCount =  StoreResources.GetText("COM_SID_POPUP_WIDGET_SHOW_GUIDE").Replace("{0}", bridge.GetItemCount(0).ToString()) + ", ";
            }
            StringBuilder voiceText = new StringBuilder();
            string mainText = item.MainText;
            string subText = "";
            subText = item.SubText;

            AppsLogger.Log("subText: " + subText, AppsLogger.LogLevel.LOG_ERROR);

            string installedText = StoreResources.GetText("COM_TV_SID_INSTALLED") + ", ";
            string categoryList = StoreResources.GetText("COM_SID_CATEGORY_KR_CA") + ", ";
            string notAvaiAllApps = StoreResources.GetText("TV_SID_VOICE_GUIDE_NOT_AVAIIL_ALL_APPS");
            string appId = item.Id;

            string listTitleVoiceText = "";
            // Falls back to an empty title when listIndex is outside the array, so the spoken text
            // still forms, just without a list name.
            if (listIndex >= 0 && listIndex < listTitleArray.Length)
            {
                listTitleVoiceText = listTitleArray[listIndex];
            }
            AppsLogger.Log("listTitleVoiceText : " + listTitleVoiceText, AppsLogger.LogLevel.LOG_ERROR);

            // Within the same list only the item is read: main and sub text for category or genre
            // lists, main text plus the installed label for installed apps, otherwise main text
            // alone.
            if (inSameList)
            {
                AppsLogger.Log("in same list ", AppsLogger.LogLevel.LOG_ERROR);
                if (curListName.Contains("CategoryList") || curListName.Contains("GenreList"))
                {
                    voiceText.Clear().Append(mainText).Append(subText).Append(",");
                }
                else if (WasWrapper.IsInstalledApp(appId))
                {
                    voiceText.Clear().Append(mainText).Append(",").Append(StoreResources.GetText("COM_TV_SID_INSTALLED"));
                }
                else
                {
                    voiceText.Clear().Append(mainText);
                }
            }
            else
            {
                AppsLogger.Log("not in same list ", AppsLogger.LogLevel.LOG_ERROR);
                // On entering a different list the text adds the list title, the category label,
                // the item count and the not-available notice. The very first entry also prefixes
                // the store title and clears IsFirstEnterIntoApps, so the prefix is spoken once.
                if (VoiceGuideMgr.Instance.IsFirstEnterIntoApps)
                {
                    VoiceGuideMgr.Instance.IsFirstEnterIntoApps = false;
                    var storeTitle = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS") + ",";
                    if (curListName.Contains("CategoryList") || curListName.Contains("GenreList"))
                    {
                        voiceText.Clear().Append(storeTitle).Append(listTitleVoiceText).Append(" ").Append(categoryList).Append(listItemCount).Append(mainText).Append(",").Append(subText).Append(",").Append(notAvaiAllApps);
                    }
                    else if (WasWrapper.IsInstalledApp(appId))
                    {
                        voiceText.Clear().Append(storeTitle).Append(listTitleVoiceText).Append(" ").Append(categoryList).Append(listItemCount).Append(mainText).Append(",").Append(installedText).Append(notAvaiAllApps);
                    }
                    else
                    {
                        voiceText.Clear().Append(storeTitle).Append(listTitleVoiceText).Append(" ").Append(categoryList).Append(listItemCount).Append(mainText).Append(",").Append(notAvaiAllApps);
                    }
                }
                else
                {
                    if (curListName.Contains("CategoryList") || curListName.Contains("GenreList"))
                    {
                        voiceText.Clear().Append(listTitleVoiceText).Append(" ").Append(categoryList).Append(listItemCount).Append(mainText).Append(",").Append(subText).Append(",").Append(notAvaiAllApps);
                    }
                    else if (WasWrapper.IsInstalledApp(appId))
                    {
                        voiceText.Clear().Append(listTitleVoiceText).Append(" ").Append(categoryList).Append(listItemCount).Append(mainText).Append(",").Append(installedText).Append(notAvaiAllApps);
                    }
                    else
                    {
                        voiceText.Clear().Append(listTitleVoiceText).Append(" ").Append(categoryList).Append(listItemCount).Append(mainText).Append(",").Append(notAvaiAllApps);
                    }
    
                }
            }
            AppsLogger.Log("voice text :" + voiceText, AppsLogger.LogLevel.LOG_ERROR);
            VoiceGuideMgr.Instance.VoiceGuide(voiceText.ToString(), false);
        }

        /// <summary>
        /// Compares the component name up to its first comma with preViousName. A name such as
        /// "A,2" gives "A", and a name without a comma gives an empty prefix. On a mismatch it
        /// stores the new prefix and returns false, so the next focus in that same list returns
        /// true.
        /// </summary>
        private bool IsTheSameView(Tizen.TV.FLUX.Component.Component curComponent)
        {
            AppsLogger.Log("curComponent name : " + curComponent.Name, AppsLogger.LogLevel.LOG_ERROR);
            string curViewName = curComponent.Name;
            string subString = "";
            if (curViewName.Contains(","))
            {
                subString = curViewName.Substring(0, curViewName.IndexOf(','));
                AppsLogger.Log("subString : " + subString, AppsLogger.LogLevel.LOG_ERROR);
            }

            if (!preViousName.Equals(subString))
            {
                preViousName = subString;
                AppsLogger.Log("preViewName : " + preViousName, AppsLogger.LogLevel.LOG_ERROR);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Hook for subclasses to create and assign listHView; the base version only logs, which
        /// leaves listHView null for the rest of RenderView.
        /// </summary>
        protected virtual void RenderListView(string titleText, int listIndex)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
        }

        protected void AddLinearEvent()
        {
            listHView.ItemClickEvent += OnListItemPressed;
        }

        /// <summary>
        /// Only "Execute" and "Click" events with a named item view are recorded; the name goes to
        /// RecommendedAppsCollection.Instance.MainViewClickedItemName, and overrides that keep this
        /// behaviour need to call the base.
        /// </summary>
        protected virtual void OnListItemPressed(object sender, ListBase.ItemClickEventArgs e)
        {
            if (e.Type == "Execute" || e.Type == "Click")
            {
                if (e.ItemView != null
                    && e.ItemView.Name != null)
                {
                    AppsLogger.Log("Current clicked item name = " + e.ItemView.Name, AppsLogger.LogLevel.LOG_ERROR);
                    // Store clicked view info
                    RecommendedAppsCollection.Instance.MainViewClickedItemName = e.ItemView.Name;
                }
            }
        }

    }
}
