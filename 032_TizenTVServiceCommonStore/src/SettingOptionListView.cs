/*
 * Builds and runs the pop-up option menu for one app entry of a horizontal settings list. The menu
 * is a transparent vertical layout holding a ListOption whose starting labels depend on device
 * type and firmware, and they are reconciled with the app's state whenever UpdateListText runs.
 * optionListDataList mirrors the list's data, and each action is located by searching it for its
 * label text, so indexes shift when add-to-home is inserted at the top or beta and inspector items
 * are added or removed. RenderView creates the views and subscribes to the event mediator;
 * UpdateInfo re-targets the menu; ShowView and HideView attach and detach handlers; DestroyView
 * unsubscribes and disposes. A PIN popup's acceptance comes back through EVENT_PIN_ACCEPTED, where
 * two flags decide whether it opens details, shows the delete popup or toggles the app lock.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Holds per-app state (itemModel, appModel, position in settingList) that is swapped by
    /// UpdateInfo, so one instance can serve successive app items without being rebuilt.
    /// </summary>
    internal class SettingOptionListView
    {
        private Layout parentLayout;
        private Layout optionBgLayout;
        private ListOption optionList;
        private ListItemModel itemModel = null;
        private AppModel appModel = null;
        /// <summary>
        /// The horizontal list that owns the app item this menu belongs to; used for focus moves,
        /// for the focus to return to after DetailView, and for the item count in MoveRight.
        /// </summary>
        private ListHEx settingList;
        private SettingViewModel settingViewModel;
        /// <summary>
        /// One-shot 30 ms timer started from OnRelayout; restarting it on each relayout means a
        /// burst of relayouts produces a single refresh event after the last one.
        /// </summary>
        private global::Tizen.NUI.Timer updatePositionTimer = null;
        /// <summary>
        /// One-shot 100 ms timer that opens the delete popup after a PIN is accepted for a locked
        /// app.
        /// </summary>
        private global::Tizen.NUI.Timer showDeletePopupTimer = null;
        /// <summary>
        /// One-shot timer that navigates to DetailView after a PIN is accepted for an age-locked
        /// app.
        /// </summary>
        private global::Tizen.NUI.Timer showDetailTimer = null;

        /// <summary>
        /// Set to true just before navigating to DetailView from NavigateToDetail or
        /// ReinstallItemPress; read and reset from outside through IsOptionViewDetail.
        /// </summary>
        private bool IsViewDetail = false;
        /// <summary>
        /// Set after the PIN popup is shown for View details; OnPinAccepted consumes it only when
        /// the accepted id matches appModel.AppId.
        /// </summary>
        public bool isViewDetailItemPress = false;
        /// <summary>
        /// Kept as a field, so if reading the app info fails or the result is null,
        /// ReinstallItemPress uses whatever value the previous call left.
        /// </summary>
        private bool is_need_update = false;
        /// <summary>
        /// Base labels chosen by GetText; they fix the initial order of optionListDataList and
        /// therefore the initial item indexes.
        /// </summary>
        private string[] texts = { };
        /// <summary>
        /// True from PIN acceptance until NavigateToDetail finishes; while it is set,
        /// ViewDetailItemPress returns early instead of asking for the PIN again.
        /// </summary>
        private bool pinAccepted = false;
        /// <summary>
        /// Used both as the visible label and as the lookup key for the inspector item, so the two
        /// must stay identical.
        /// </summary>
        private string OpenInspectorStr = "Open With Inspector";

        /// <summary>
        /// X position for the list, already shifted by SETTING_OPTION_LIST_POSTITON_OFFSET in
        /// UpdateInfo and applied later by MoveOptionList.
        /// </summary>
        private int linearItemX = 0;
        /// <summary>
        /// Set when the PIN popup is opened from Delete; OnPinAccepted then schedules the delete
        /// popup instead of toggling the lock.
        /// </summary>
        public bool isDeleteItemClick = false;

        /// <summary>
        /// Local copy of the list's item data; positions in it are used directly as item indexes
        /// for DisableItem, UpdateData and click matching, so every change here is followed by
        /// optionList.ResetData with a copy of it.
        /// </summary>
        private List<ListOption.ItemData> optionListDataList = null;

        public SettingOptionListView(SettingViewModel viewModel)
        {
            settingViewModel = viewModel;
        }

        public ListOption OptionList
        {
            get
            {
                return optionList;
            }
        }

        /// <summary>
        /// The setter moves the "EVENT_ID_&lt;app id&gt;" subscription from the previous app to the
        /// new one, so this instance receives install events only for the app it currently shows;
        /// assigning null just drops the old subscription.
        /// </summary>
        public ListItemModel ItemModel
        {
            get
            {
                return itemModel;
            }

            set
            {
                if (itemModel != null)
                {
                    AppsLogger.Log("[SettingOptionListView] remove lisenter:EVENT_ID_" + itemModel.Id, AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.Remove("EVENT_ID_" + itemModel.Id, OnEventHandler);
                }

                itemModel = value;

                if (itemModel != null)
                {
                    AppsLogger.Log("[SettingOptionListView] add lisenter:EVENT_ID_" + itemModel.Id, AppsLogger.LogLevel.LOG_ERROR);
                    EventMediator.On("EVENT_ID_" + itemModel.Id, OnEventHandler);
                }
            }
        }

        public bool IsOptionViewDetail
        {
            get
            {
                return IsViewDetail;
            }

            set
            {
                IsViewDetail = value;
            }
        }

        /// <summary>
        /// True between ShowView and HideView; ShowView and OnActive use it to avoid attaching
        /// click and key handlers twice.
        /// </summary>
        public bool IsShowing { get; set; }

        /// <summary>
        /// Index of this app's item in group 0 of settingList; drives left/right focus moves, the
        /// return focus after DetailView and the one-based KPI position.
        /// </summary>
        public int LinearItemIndex { get; set; }

        /// <summary>
        /// ItemModel must be assigned before the appModel lookup, and the background layout must
        /// exist before RenderOptionList adds the list into it. The list-focus and data-count
        /// subscriptions are made only here and removed only in DestroyView, so they stay active
        /// while the menu is hidden. ShowView at the end registers the global listeners again,
        /// which AddEventListener tolerates because it removes them first.
        /// </summary>
        public void RenderView(Layout parent, ListItemModel model)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            parentLayout = parent;
            ItemModel = model;
            appModel = AppModelContainer.GetAppModel(ItemModel.Id);

            RenderOptionBgLayout();
            RenderOptionList();

            AddEventListener();
            EventMediator.On(EventDefines.EVENT_SETTING_LIST_FOCUS, OnSettingListFocus);
            EventMediator.On(EventDefines.EVENT_SETTING_CHECK_DATA_COUNT, CheckDataListCount);

            ShowView();
        }

        /// <summary>
        /// Width fills the parent and height follows the children, so the background grows with the
        /// list; OnRelayout hooks every size change to recompute the list height and schedule a
        /// position refresh.
        /// </summary>
        private void RenderOptionBgLayout()
        {
            optionBgLayout = new Layout(LayoutTypes.LINEAR_VERTICAL);
            optionBgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            optionBgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FitToChildren;
            optionBgLayout.LayoutParam.Padding.Left = OSDDefines.SETTING_OPTION_BG_PADDING_LEFT;
            optionBgLayout.LayoutParam.Padding.Top = OSDDefines.SETTING_OPTION_BG_PADDING_TOP;

            optionBgLayout.BackgroundColor = global::Tizen.NUI.Color.Transparent;

            optionBgLayout.Relayout += OnRelayout;
            parentLayout.Add(optionBgLayout);
            parentLayout.UpdateLayout();
        }

        /// <summary>
        /// Picks the four starting labels. On LFD models the first is add-to-task-bar on flip
        /// products or add-to-favorites otherwise, followed by Delete, Reinstall and View details.
        /// On other models the labels are Delete, Lock, Reinstall and View details. Perf or debug
        /// firmware appends the inspector label as a fifth.
        /// </summary>
        private void GetText()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (CommonStatusFunction.IsLFDModel())
            {
                if (CommonStatusFunction.IsFlipProduct())
                {
                    texts = new string[] { StoreResources.GetText("COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR"), StoreResources.GetText("COM_SID_DELETE"), StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
                }
                else
                {
                    texts = new string[] { StoreResources.GetText("COM_SID_HELP_ADDTOFAVORITES_KR_FAV"), StoreResources.GetText("COM_SID_DELETE"), StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
                }
            }
            else
            {
                texts = new string[] { StoreResources.GetText("COM_SID_DELETE"), StoreResources.GetText("SID_LOCK_KR_HOTEL"), StoreResources.GetText("TV_SID_REINSTALL"), StoreResources.GetText("TV_SID_VIEW_DETAILS") };
            }

            bool bperfFw = CommonStatusFunction.IsPerfOrDebugFirmware();
            AppsLogger.Log("IsPerfOrDebugFirmware : " + bperfFw.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (bperfFw)
            {
                AddInspectorText();
            }
        }

        /// <summary>
        /// Creates the list with one item per label in texts; click and key handlers are not
        /// attached here but by ShowView.
        /// </summary>
        private void RenderOptionList()
        {
            AppsLogger.Log("RenderOptionList", AppsLogger.LogLevel.LOG_ERROR);
            GetText();

            optionList = new ListOption("P_ListOption_01");
            optionList.Padding = new global::Tizen.NUI.Extents((ushort)OSDDefines.LIST_OPTION_PADDING_LEFT, (ushort)OSDDefines.LIST_OPTION_PADDING_RIGHT, (ushort)OSDDefines.LIST_OPTION_PADDING_TOP, (ushort)OSDDefines.LIST_OPTION_PADDING_BOTTOM);
            optionList.Name = "SettingView.OptionList";
            optionList.BackgroundColor = global::Tizen.NUI.Color.Transparent;
            optionList.UnitSizeWidth = OSDDefines.SETTING_OPTION_LIST_W;
            optionList.ItemHeight = OSDDefines.SETTING_OPTION_LIST_ITEM_H;
            AppsLogger.Log("texts.Length : " + texts.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            // In Sero mode the height is ITEM_H times the label count plus an offset, for example
            // five labels give 5 * ITEM_H + OFFSET; otherwise a fixed height is used.
            // UpdateListOptionHeight later recomputes it from the real item count.
            optionList.UnitSizeHeight = DeviceInfo.Instance.IsSeroMode ? OSDDefines.SETTING_OPTION_LIST_ITEM_H * texts.Length + OSDDefines.SETTING_OPTION_LIST_OFFSET_HEIGHT : OSDDefines.SETTING_OPTION_LIST_H;
            optionList.ListEvent += OnOptionListEvent;
            optionList.ItemDividerEnabled = true;

            // Built in the same order as texts, so index i here is item i of the list.
            optionListDataList = new List<ListOption.ItemData> { };
            for (var i = 0; i < texts.Length; i++)
            {
                ListOption.ItemData itemData = new ListOption.ItemData
                {
                    MainText = texts[i]
                };
                optionListDataList.Add(itemData);
            }

            optionList.AddData(optionListDataList);
            optionBgLayout.Add(optionList);
            optionList.UpdateLayout();
        }

        /// <summary>
        /// Re-targets the menu to another app and item position; the list moves at once if it
        /// exists, and linearItemX keeps the shifted x for MoveOptionList. Labels are not refreshed
        /// here; that happens on the next Show or UpdateListText.
        /// </summary>
        public void UpdateInfo(ListItemModel model, int x, int itemIndex, ListHEx linearView)
        {
            AppsLogger.Log("UpdateInfo itemIndex:" + itemIndex.ToString() + ",x:" + x.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            ItemModel = model;
            appModel = AppModelContainer.GetAppModel(ItemModel.Id);

            linearItemX = x - OSDDefines.SETTING_OPTION_LIST_POSTITON_OFFSET;
            settingList = linearView;
            LinearItemIndex = itemIndex;

            if (optionList)
            {
                optionList.UnitPositionX = x - OSDDefines.SETTING_OPTION_LIST_POSTITON_OFFSET;
            }
        }

        /// <summary>
        /// Hides the list and removes the global listeners and the click and key handlers, but
        /// keeps the list object and the per-app install subscription, so ShowView can reverse it.
        /// </summary>
        public void HideView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            HideOptionList();
            IsShowing = false;
            RemoveEventListener();

            if (null != optionList)
            {
                optionList.ItemClickEvent -= OnItemClickEvent;
                optionList.KeyEvent -= OnOptionKeyEvent;
            }
        }

        /// <summary>
        /// Unsubscribes every handler this class registered, disposes the list and its background
        /// and clears the data. optionListDataList is used without a null check, so RenderView must
        /// have run before this.
        /// </summary>
        public void DestroyView()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveEventListener();
            EventMediator.Remove(EventDefines.EVENT_SETTING_LIST_FOCUS, OnSettingListFocus);
            EventMediator.Remove(EventDefines.EVENT_SETTING_CHECK_DATA_COUNT, CheckDataListCount);
            if (itemModel != null)
            {
                EventMediator.Remove("EVENT_ID_" + itemModel.Id, OnEventHandler);
            }

            if (null != optionList)
            {
                optionList.ItemClickEvent -= OnItemClickEvent;
                optionList.KeyEvent -= OnOptionKeyEvent;
                optionList.ListEvent -= OnOptionListEvent;

                CommonFunctions.ComponentDispose(optionList);
                optionList = null;
            }

            if (null != optionBgLayout)
            {
                optionBgLayout.Relayout -= OnRelayout;
                CommonFunctions.ComponentDispose(optionBgLayout);
                optionBgLayout = null;
            }

            optionListDataList.Clear();
            optionListDataList = null;
            settingList = null;
        }

        /// <summary>
        /// Click and key handlers are added only when moving from hidden to shown, so repeated
        /// calls do not stack them. The global listeners are re-registered on every call because
        /// AddEventListener removes them first.
        /// </summary>
        public void ShowView()
        {
            AppsLogger.Log("IsShowing = " + IsShowing.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (optionList != null)
            {
                if (!IsShowing)
                {
                    ShowOptionList(CommonStatusFunction.IsSystemAniSupported());
                    optionList.ItemClickEvent += OnItemClickEvent;
                    optionList.KeyEvent += OnOptionKeyEvent;
                }
            }
            AddEventListener();
            IsShowing = true;
        }

        /// <summary>
        /// Refreshes items, labels and height before showing, so a reused menu shows the current
        /// app's options; optionList must already exist.
        /// </summary>
        public void ShowOptionList(bool bAni = false)
        {
            UpdateListText();
            optionList.Show();
        }

        public void HideOptionList(bool bAni = false)
        {
            AppsLogger.Log("bAni = " + bAni.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (null != optionList)
            {
                optionList.Hide();

            }
        }

        /// <summary>
        /// Applies the position stored by UpdateInfo, then refreshes and shows the list; optionList
        /// must already exist.
        /// </summary>
        public void MoveOptionList(bool bAni = false)
        {
            AppsLogger.Log("bAni = " + bAni.ToString() + ",LinearItemX:" + linearItemX.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            optionList.UnitPositionX = linearItemX;

            UpdateListText();
            optionList.Show();
        }

        private void AddEventListener()
        {
            // Removing first makes registration idempotent: after any number of calls each handler
            // is subscribed once.
            RemoveEventListener();

            EventMediator.On(EventDefines.EVENT_PIN_ACCEPTED, OnPinAccepted);
            EventMediator.On(EventDefines.EVENT_DELETE_APP_POPUP_HIDE, UpdateItemState);
            EventMediator.On(EventDefines.EVENT_ON_ACTIVE, OnActive);
            EventMediator.On(EventDefines.EVENT_ON_DEACTIVE, OnDeactive);
            EventMediator.On(EventDefines.EVENT_APP_NUMBER_CHANGE, OnAppNumChanged);
            EventMediator.On(EventDefines.EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED, OnBetaAppTargetTypeChanged);

        }

        private void RemoveEventListener()
        {
            EventMediator.Remove(EventDefines.EVENT_PIN_ACCEPTED, OnPinAccepted);
            EventMediator.Remove(EventDefines.EVENT_DELETE_APP_POPUP_HIDE, UpdateItemState);
            EventMediator.Remove(EventDefines.EVENT_ON_ACTIVE, OnActive);
            EventMediator.Remove(EventDefines.EVENT_ON_DEACTIVE, OnDeactive);
            EventMediator.Remove(EventDefines.EVENT_APP_NUMBER_CHANGE, OnAppNumChanged);
            EventMediator.Remove(EventDefines.EVENT_BETATEST_APP_TARGET_GRPUP_TYPE_CHANGED, OnBetaAppTargetTypeChanged);

        }

        private void OnBetaAppTargetTypeChanged(object para)
        {

            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            UpdateListText();
        }

        /// <summary>
        /// Acts only while SettingView is the current view and its model has a data list. When the
        /// shared app collection is empty, it hides the menu and announces that no downloaded app
        /// remains.
        /// </summary>
        private void CheckDataListCount(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if ("SettingView" == CommonFunctions.GetCurrentViewName())
            {
                if (settingViewModel.DataList != null)
                {
                    AppsLogger.Log("MyAppsCollection.Instance.DataList.Count : " + MyAppsCollection.Instance.DataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    if (MyAppsCollection.Instance.DataList.Count == 0)
                    {
                        HideOptionList();
                        EventMediator.Trigger(EventDefines.EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP);
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: CheckDataList first adds or removes items, UpdateItems then labels
        /// and enables items at their final indexes, and the height is sized last to the final item
        /// count. Passing a model also moves the install-event subscription to that app.
        /// </summary>
        public void UpdateListText(ListItemModel model = null)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (model != null)
            {
                ItemModel = model;
            }
            CheckDataList();
            UpdateItems();
            UpdateListOptionHeight();
        }

        /// <summary>
        /// Appends the inspector label to texts, for example four labels become five.
        /// </summary>
        private void AddInspectorText()
        {
            ArrayList arrayList = new ArrayList(texts.ToList());
            arrayList.Add(OpenInspectorStr);
            texts = (string[])arrayList.ToArray(typeof(string));
            AppsLogger.Log("texts.Length : " + texts.Length.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Only changes the local copy; the caller must follow with ResetData. With specialIndex
        /// the item goes to index 0, which shifts every existing item down by one. Does nothing
        /// when the list has not been created.
        /// </summary>
        private void AddListItemData(string textStr, bool specialIndex = false)
        {
            if (optionList != null)
            {
                ListOption.ItemData itemData = new ListOption.ItemData();
                itemData.MainText = textStr;
                if (specialIndex)
                {
                    AppsLogger.Log("Insert addToHome item and ResetData ", AppsLogger.LogLevel.LOG_ERROR);
                    optionListDataList.Insert(0, itemData);
                }
                else
                {
                    optionListDataList.Add(itemData);
                }
            }
        }

        private void PrintOptionListData()
        {
            for (int i = 0; i < optionListDataList.Count; i++)
            {
                AppsLogger.Log($"optionListDataList {i} is {optionListDataList[i].MainText}", AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Returns the first position whose label matches, or -1 when there is none or the data
        /// list is null. In add-to-home mode the match is a substring search for
        /// CommonFunctions.GetStrOfAddTo() and textStr is only logged, so labels whose wording
        /// varies are still found.
        /// </summary>
        private int GetItemIndexOfListOption(string textStr, bool bAddToHome = false)
        {

            int itemIndex = -1;
            if (optionListDataList != null)
            {
                for (var i = 0; i < optionListDataList.Count; ++i)
                {
                    var storedDataObj = optionListDataList[i];
                    if (bAddToHome)
                    {
                        // Substring match: any label containing the add-to text counts, and the
                        // first such item wins.
                        if (storedDataObj.MainText.IndexOf(CommonFunctions.GetStrOfAddTo()) > -1)
                        {
                            itemIndex = i;
                            break;
                        }
                    }
                    else if (storedDataObj.MainText.Equals(textStr))
                    {
                        itemIndex = i;
                        break;
                    }
                }
            }

            AppsLogger.Log("textStr :" + textStr + ", itemIndex = " + itemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return itemIndex;
        }

        /// <summary>
        /// Runs the four item reconciliations in sequence; each one may reset the list data, so
        /// later checks search the already-updated list.
        /// </summary>
        private void CheckDataList()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (optionList != null)
            {
                AppsLogger.Log("optionList.NumOfItem = " + optionList.NumOfItem.ToString() + ", optionListDataList.Length = " + optionListDataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                CheckAddToHomeItem();

                CheckOpenWithInspector();

                CheckReviewForBetaTest();

                CheckLeaveForBetaTest();
                AppsLogger.Log("optionList.NumOfItem = " + optionList.NumOfItem.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            }
        }

        /// <summary>
        /// Returns a new list holding the same ItemData references, which ResetData receives. When
        /// optionListDataList is null the lifted comparison with a null Count is false, so an empty
        /// list is returned.
        /// </summary>
        private List<ListOption.ItemData> getDataBeforeReset()
        {
            List<ListOption.ItemData> listItemData = new List<ListOption.ItemData>();
            for (var i = 0; i < optionListDataList?.Count; ++i)
            {
                listItemData.Add(optionListDataList[i]);
            }
            return listItemData;
        }

        /// <summary>
        /// Inserts the add-to-home item at the top when CommonOperation says it should be shown and
        /// it is missing, and removes it when it is present but no longer needed. For example
        /// [Delete, Lock, Reinstall, View details] becomes [add-to-home label, Delete, Lock,
        /// Reinstall, View details], and every old index grows by one.
        /// </summary>
        private void CheckAddToHomeItem()
        {
            string categoryStr = CommonFunctions.GetAddToHomeFullStr(ItemModel);
            AppsLogger.Log("AppWidgeCategory: " + ItemModel.AppWidgeCategory + ", categoryStr: " + categoryStr, AppsLogger.LogLevel.LOG_ERROR);
            int addToHomeIndex = GetItemIndexOfListOption(categoryStr, true);

            if (CommonOperation.IsNeedDisplayAddToHome(itemModel.Id, itemModel.AppWidgeCategory))
            {
                if (addToHomeIndex == -1)
                {
                    AppsLogger.Log("Add addToHome item ", AppsLogger.LogLevel.LOG_ERROR);
                    AddListItemData(categoryStr, true);
                    optionList.ResetData(getDataBeforeReset());
                    optionList.UpdateLayout();
                }
            }
            else if (addToHomeIndex != -1)
            {
                AppsLogger.Log("Remove addToHome item ", AppsLogger.LogLevel.LOG_ERROR);
                optionListDataList.RemoveAt(addToHomeIndex);
                optionList.ResetData(getDataBeforeReset());
                optionList.UpdateLayout();
            }
        }

        /// <summary>
        /// Only on release firmware, the inspector item is added at the end for apps installed from
        /// USB and removed otherwise. On other firmware the item added by GetText is left as it is.
        /// </summary>
        private void CheckOpenWithInspector()
        {
            if (CommonStatusFunction.IsReleaseFirmware())
            {
                bool bNeedAddInspector = WasWrapper.IsAppInsatalledFromUsb(itemModel.Id);
                int inspectorIndex = GetItemIndexOfListOption(OpenInspectorStr);

                AppsLogger.Log("bNeedAddInspector :" + bNeedAddInspector.ToString() + ", itemIndex :" + inspectorIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (bNeedAddInspector)
                {
                    if (inspectorIndex == -1)
                    {
                        AddListItemData(OpenInspectorStr);
                        optionList.ResetData(getDataBeforeReset());
                        optionList.UpdateLayout();
                    }
                }
                else
                {
                    if (inspectorIndex != -1)
                    {
                        optionListDataList.RemoveAt(inspectorIndex);
                        optionList.ResetData(getDataBeforeReset());
                        optionList.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Skipped on LFD models. A non-beta app loses the Reviews item. A beta app gains it at the
        /// end only when its beta version is installed. A beta app without the beta version
        /// installed keeps whatever state the list already has.
        /// </summary>
        private void CheckReviewForBetaTest()
        {
            if (CommonStatusFunction.IsLFDModel())
            {
                AppsLogger.Log("LFDModel, nothing to do", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            int reviewIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.DREAM_SAPPS_BUTTON_REVIEWS_7));
            AppsLogger.Log("reviewIndex :" + reviewIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (!BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
            {
                if (reviewIndex != -1)
                {
                    AppsLogger.Log("this app is not beta test app, need remove 'review'.", AppsLogger.LogLevel.LOG_ERROR);
                    optionListDataList.RemoveAt(reviewIndex);
                    optionList.ResetData(getDataBeforeReset());
                    optionList.UpdateLayout();
                }
            }
            if (BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
            {
                if (BetaTestDataManager.Instance.IsBetaVersionInstalled(itemModel.Id))
                {
                    if (reviewIndex == -1)
                    {
                        AppsLogger.Log("this app is beta test app, need add 'review'.", AppsLogger.LogLevel.LOG_ERROR);
                        AddListItemData(StoreResources.GetText(StoreResources.STR_ID.DREAM_SAPPS_BUTTON_REVIEWS_7));
                        optionList.ResetData(getDataBeforeReset());
                        optionList.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as the Reviews item, applied to the Leave item: skipped on LFD, removed for
        /// non-beta apps, and added at the end for beta apps with the beta version installed.
        /// </summary>
        private void CheckLeaveForBetaTest()
        {
            if (CommonStatusFunction.IsLFDModel())
            {
                AppsLogger.Log("LFDModel, nothing to do", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            int leaveIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.COM_SID_BCW_CCOCT_LEAVE));
            AppsLogger.Log("leaveIndex :" + leaveIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (!BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
            {
                if (leaveIndex != -1)
                {
                    AppsLogger.Log("this app is not beta test app, need remove 'leave'.", AppsLogger.LogLevel.LOG_ERROR);
                    optionListDataList.RemoveAt(leaveIndex);
                    optionList.ResetData(getDataBeforeReset());
                    optionList.UpdateLayout();
                }
            }
            if (BetaTestDataManager.Instance.IsBetaTestApp(itemModel.Id))
            {
                if (BetaTestDataManager.Instance.IsBetaVersionInstalled(itemModel.Id))
                {
                    if (leaveIndex == -1)
                    {
                        AppsLogger.Log("this app is beta test app, need add 'leave'.", AppsLogger.LogLevel.LOG_ERROR);
                        AddListItemData(StoreResources.GetText(StoreResources.STR_ID.COM_SID_BCW_CCOCT_LEAVE));
                        optionList.ResetData(getDataBeforeReset());
                        optionList.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Each option is located by its label and enabled or disabled according to
        /// CommonOperation.CheckOptionAvailable for this app; options not present in the list are
        /// skipped. The add-to-home item also gets its label rewritten, and the lock item toggles
        /// between Lock and Unlock through UpdateLockText.
        /// </summary>
        private void UpdateItems()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            bool bAvailable;
            int addToHomeIndex = GetAddToHomeIndex();
            if (addToHomeIndex != -1)
            {
                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_ADD_TO_HOME, itemModel);

                ListOption.ItemData itemData = new ListOption.ItemData();
                itemData.MainText = CommonFunctions.GetAddToHomeFullStr(itemModel);

                optionList.UpdateData(addToHomeIndex, itemData);
                optionList.DisableItem(addToHomeIndex, !bAvailable);
            }

            var deleteIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.COM_SID_DELETE));
            if (deleteIndex != -1)
            {
                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_DELETE, itemModel);

                optionList.DisableItem(deleteIndex, !bAvailable);
            }

            var lockIndex = GetLockItemIndex();
            if (lockIndex != -1)
            {

                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_LOCK, itemModel);

                if (lockIndex != -1)
                {
                    UpdateLockText(lockIndex);
                    optionList.DisableItem(lockIndex, !bAvailable);
                }
            }

            var reInstallIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.TV_SID_REINSTALL));
            if (reInstallIndex != -1)
            {
                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_REINSTALL, itemModel);

                optionList.DisableItem(reInstallIndex, !bAvailable);
            }

            var viewDetailIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.TV_SID_VIEW_DETAILS));
            if (viewDetailIndex != -1)
            {
                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_VIEW_DETAILS, itemModel);
                optionList.DisableItem(viewDetailIndex, !bAvailable);
            }

            var inspectorIndex = GetItemIndexOfListOption(OpenInspectorStr);
            if (inspectorIndex != -1)
            {
                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_OPEN_WITH_INSPECTOR, itemModel);
                optionList.DisableItem(inspectorIndex, !bAvailable);
            }

            var reviewIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.DREAM_SAPPS_BUTTON_REVIEWS_7));
            if (reviewIndex != -1)
            {
                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_REVIEW, itemModel);
                optionList.DisableItem(reviewIndex, !bAvailable);
            }

            var leaveIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.COM_SID_BCW_CCOCT_LEAVE));
            if (leaveIndex != -1)
            {
                bAvailable = CommonOperation.CheckOptionAvailable((int)CommonDefines.AppsOptionType.OPTION_LEAVE, itemModel);
                optionList.DisableItem(leaveIndex, !bAvailable);
            }

        }

        /// <summary>
        /// Returns -1 without searching when no add-to-home label exists for the model; otherwise
        /// it uses the substring search.
        /// </summary>
        private int GetAddToHomeIndex()
        {
            string categoryStr = CommonFunctions.GetAddToHomeFullStr(itemModel);
            int addToHomeIndex = -1;
            if (categoryStr != null)
            {
                addToHomeIndex = GetItemIndexOfListOption(categoryStr, true);
            }
            AppsLogger.Log("addToHomeIndex :" + addToHomeIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            return addToHomeIndex;
        }

        private void UpdateAddToHomeText(int index, bool bAvailable)
        {
            if (!bAvailable)
            {
                if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(itemModel.Id))
                {
                    string strAddToHome = StoreResources.GetText(StoreResources.STR_ID.COM_TV_SID_ADD_TO_HOME);
                    if (CommonStatusFunction.IsLFDModel())
                    {
                        if (CommonStatusFunction.IsFlipProduct())
                        {
                            strAddToHome = StoreResources.GetText(StoreResources.STR_ID.COM_SID_B2BAPPS_CDAPR_ADD_TO_TASK_BAR);
                        }
                        else
                        {
                            strAddToHome = StoreResources.GetText(StoreResources.STR_ID.COM_SID_HELP_ADDTOFAVORITES_KR_FAV);
                        }
                    }

                    ListOption.ItemData itemData = new ListOption.ItemData();
                    itemData.MainText = strAddToHome;
                    optionList.UpdateData(index, itemData);
                }
                optionList.DisableItem(index, true);
                return;
            }


            bool isAvailable = false;
            if (HomeCategoryManager.Instance.IsHomeCategoryVconfExist()
                && HomeCategoryManager.Instance.IsCategoryExistOnHomeCatVconf(ItemModel.AppWidgeCategory))
            {
                isAvailable = HomeCategoryManager.Instance.IsAvailableAddToCategory(ItemModel.AppWidgeCategory, ItemModel.Id);
            }
            else
            {
                bool isSystemApp = false;
                CommonOperation.IsAvailableAddToHome(itemModel.Id, out isAvailable, out isSystemApp);
            }
            AppsLogger.Log("isAvailable :" + isAvailable.ToString()
                , AppsLogger.LogLevel.LOG_ERROR);
            ListOption.ItemData addToHomeItemData = new ListOption.ItemData();
            if (CommonStatusFunction.IsTheWallSupport())
            {
                addToHomeItemData.MainText = isAvailable ? StoreResources.GetText(StoreResources.STR_ID.WALL_SID_ADD_TO_HOME) : StoreResources.GetText(StoreResources.STR_ID.WALL_SID_ADDED_HOME);
            }
            else
            {
                AppsLogger.Log("AppWidgeCategory: " + ItemModel.AppWidgeCategory, AppsLogger.LogLevel.LOG_ERROR);
                addToHomeItemData.MainText = HomeCategoryManager.Instance.GetTargetCategoryStr(itemModel.AppWidgeCategory, itemModel.Id);
            }
            optionList.UpdateData(index, addToHomeItemData);
            optionList.DisableItem(index, !isAvailable);
        }

        /// <summary>
        /// The lock item can show either Lock or Unlock, so both labels are searched and Lock's
        /// position is preferred when both are found.
        /// </summary>
        private int GetLockItemIndex()
        {
            int index = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.SID_LOCK_KR_HOTEL));

            int unlockindex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.COM_SID_UNLOCK_M_UNLOCK));
            if (index == -1)
            {
                return unlockindex;
            }
            else
            {
                return index;
            }

        }

        /// <summary>
        /// An age-locked app always reads Unlock. Otherwise Unlock appears only when parental lock
        /// is on and the app is locked; for example, with parental lock off and IsLock true the
        /// label is Lock.
        /// </summary>
        private void UpdateLockText(int lockIndex)
        {
            ListOption.ItemData itemData = new ListOption.ItemData();
            if (BrazilLockController.Instance.IsNeedShowLockImage(appModel.LimitedAge))
            {
                itemData.MainText = StoreResources.GetText(StoreResources.STR_ID.COM_SID_UNLOCK_M_UNLOCK);
            }
            else
            {
                itemData.MainText = DeviceInfo.Instance.bParentalLock && appModel.IsLock ? StoreResources.GetText(StoreResources.STR_ID.COM_SID_UNLOCK_M_UNLOCK) : StoreResources.GetText(StoreResources.STR_ID.SID_LOCK_KR_HOTEL);
            }
            optionList.UpdateData(lockIndex, itemData);
        }

        /// <summary>
        /// Puts focus back on this menu's app item in group 0 of settingList, but only while
        /// SettingView is current.
        /// </summary>
        private void OnSettingListFocus(object para)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if ("SettingView" == CommonFunctions.GetCurrentViewName())
            {
                if (settingList != null)
                {
                    StoreFocusController.SetListFocus(settingList, 0, LinearItemIndex);
                }
            }
        }

        /// <summary>
        /// Handles install events published for this app. The payload must be JsonData whose appID
        /// matches the current app, and the list must exist. Cancelled or failed downloads and
        /// finished or failed installs re-evaluate all items; a download start disables every item
        /// except View details.
        /// </summary>
        private void OnEventHandler(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            JsonData data = obj as JsonData;
            if (data == null || (string)data["appID"] != itemModel.Id || null == optionList)
            {
                return;
            }

            string eventType = (string)data["eventType"];

            if (eventType == AppsInstallState.EVENT_DOWNLOAD_CANCELED || eventType == AppsInstallState.EVENT_DOWNLOAD_FAILED || eventType == AppsInstallState.EVENT_INSTALL_SUCCESS || eventType == AppsInstallState.EVENT_INSTALL_FAILED)
            {
                AppsLogger.Log("update textitem for reinstall", AppsLogger.LogLevel.LOG_ERROR);
                UpdateListText();
            }
            else if (eventType == AppsInstallState.EVENT_DOWNLOAD_START)
            {
                AppsLogger.Log("disable textitem for reinstall start", AppsLogger.LogLevel.LOG_ERROR);
                DisableListForReInstall();
            }
        }

        /// <summary>
        /// Re-shows the menu on activation only if it exists and is currently hidden.
        /// </summary>
        private void OnActive(object obj)
        {
            AppsLogger.Log("IsShowing = " + IsShowing.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (null != optionList)
            {
                if (!IsShowing)
                {
                    ShowView();
                }
            }
        }

        /// <summary>
        /// Also clears both pending-PIN flags, so a later PIN acceptance is not taken as a Delete
        /// or View details request.
        /// </summary>
        private void OnDeactive(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (null != optionList)
            {
                HideView();
                isDeleteItemClick = false;
                isViewDetailItemPress = false;
            }
        }

        /// <summary>
        /// Any open popup is hidden first. The refresh event is sent only while the application is
        /// in the foreground, where the state is compared through its enum name.
        /// </summary>
        private void OnAppNumChanged(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            var bPopUp = PopupController.IsPopupShow();
            var focus = optionList.HasFocus();
            if (bPopUp)
            {
                PopupController.HideView();
            }
            if (((AppController.APP_STATE)(AppController.GetAppState())).ToString() == AppController.APP_STATE.FOREGROUND.ToString())
            {
                AppsLogger.Log("App Num Changed,  update option list position!", AppsLogger.LogLevel.LOG_ERROR);
                EventMediator.Trigger(EventDefines.EVENT_SETTING_OPTION_LIST_REFRESH);
            }
        }

        /// <summary>
        /// Replaces any pending delete-popup timer with a new one-shot timer; the default delay is
        /// 100 ms.
        /// </summary>
        private void StartTimer(uint millisecond = 100)
        {
            StopTimer();
            AppsLogger.Log("CreateTimer! " + millisecond.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            showDeletePopupTimer = new global::Tizen.NUI.Timer(millisecond);
            showDeletePopupTimer.Tick += ShowDeletePopupTimerTick;
            showDeletePopupTimer.Start();
        }

        private void StopTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (showDeletePopupTimer != null)
            {
                showDeletePopupTimer.Stop();
                showDeletePopupTimer.Tick -= ShowDeletePopupTimerTick;
                showDeletePopupTimer.Dispose();
                showDeletePopupTimer = null;
            }
        }

        /// <summary>
        /// Returning false stops the NUI timer, so the popup opens once per StartTimer call.
        /// </summary>
        private bool ShowDeletePopupTimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            ShowDeleteMyAppsPopup();
            return false;
        }

        /// <summary>
        /// Replaces any pending detail timer with a new one-shot timer; OnPinAccepted passes 10 ms.
        /// </summary>
        private void StartNavigateToDetailTimer(uint millisecond = 10)
        {
            StopNavigateToDetailTimer();
            AppsLogger.Log("CreateTimer! " + millisecond.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            showDetailTimer = new global::Tizen.NUI.Timer(millisecond);
            showDetailTimer.Tick += ShowDetailTimerTick;
            showDetailTimer.Start();
        }

        private void StopNavigateToDetailTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (showDetailTimer != null)
            {
                showDetailTimer.Stop();
                showDetailTimer.Tick -= ShowDetailTimerTick;
                showDetailTimer.Dispose();
                showDetailTimer = null;
            }
        }

        /// <summary>
        /// Returning false makes the navigation fire once.
        /// </summary>
        private bool ShowDetailTimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            NavigateToDetail();
            return false;
        }

        /// <summary>
        /// Routes an accepted PIN by priority: a pending View details request for the same app
        /// schedules navigation; otherwise a pending Delete schedules the delete popup; otherwise
        /// the lock state is toggled. The toggle is written through WasWrapper, mirrored in
        /// appModel, published as JSON to the app-icon vconf key, and the lock label is refreshed.
        /// </summary>
        private void OnPinAccepted(object o)
        {
            AppsLogger.Log("before is_lock :" + appModel.IsLock.ToString() + ", isDeleteItemClick : " + isDeleteItemClick.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            if (isViewDetailItemPress == true)
            {
                if (appModel.AppId == (o?.ToString()))
                {
                    isViewDetailItemPress = false;
                    pinAccepted = true;
                    StartNavigateToDetailTimer(10);
                    return;
                }
            }

            if (isDeleteItemClick == true)
            {
                StartTimer(100);

                isDeleteItemClick = false;
                return;
            }

            // 1 means lock and 0 means unlock, so a locked app (IsLock true) sends 0 and ends with
            // IsLock false.
            int isLocked = appModel.IsLock ? 0 : 1;
            WasWrapper.SetAppLock(itemModel.Id, isLocked);
            appModel.IsLock = isLocked == 1 ? true : false;

            // Produces {"From":"AppStore","LockApp":[{"appLock":<new state>,"appId":<app id>}]}
            // for the vconf key.
            JsonData appLockJson = new JsonData();
            appLockJson.Add("appLock", appModel.IsLock);
            appLockJson.Add("appId", appModel.AppId);

            JsonData isLockedJsonData = new JsonData();
            isLockedJsonData.Add("From", "AppStore");
            isLockedJsonData["LockApp"] = new JsonData();
            isLockedJsonData["LockApp"].SetJsonType(JsonType.Array);
            isLockedJsonData["LockApp"].Add(appLockJson);

            VconfWrapper.SetString(CommonDefines.VCONF_APPSTORE_APP_ICON, isLockedJsonData.ToJson());
            int lockIndex = GetLockItemIndex();
            if (lockIndex != -1)
            {
                UpdateLockText(lockIndex);
            }
            AppsLogger.Log("after is_lock :" + appModel.IsLock.ToString(), AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Recomputes the height for the current item count, then schedules a delayed refresh event
        /// so the position is updated once the layout settles.
        /// </summary>
        private void OnRelayout(object sender, EventArgs e)
        {
            AppsLogger.Log(" OnRelayout ,UnitSizeHeight: " + optionList.UnitSizeHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            UpdateListOptionHeight();
            AppsLogger.Log(" optionList.UnitSizeHeight:" + optionList.UnitSizeHeight.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            CreateTimer();
        }

        private void CreateTimer()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            RemoveTimer();

            updatePositionTimer = new global::Tizen.NUI.Timer(30);
            updatePositionTimer.Tick += TimerTick;
            updatePositionTimer.Start();
        }

        public void RemoveTimer()
        {
            if (null != updatePositionTimer)
            {
                updatePositionTimer.Stop();
                updatePositionTimer.Tick -= TimerTick;
                updatePositionTimer.Dispose();
                updatePositionTimer = null;
            }
        }

        /// <summary>
        /// Sends the refresh event once, then stops and disposes its own timer; returning false
        /// also stops it.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            EventMediator.Trigger(EventDefines.EVENT_SETTING_OPTION_LIST_REFRESH);
            RemoveTimer();

            return false;
        }

        /// <summary>
        /// Sizes the list from the live item count: in Sero mode six items give 6 * ITEM_H +
        /// OFFSET; otherwise the fixed height is used.
        /// </summary>
        public void UpdateListOptionHeight()
        {
            AppsLogger.Log("update listoption height", AppsLogger.LogLevel.LOG_ERROR);
            if (optionList != null)
            {
                AppsLogger.Log("optionList.NumOfItem :" + optionList.NumOfItem.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                optionList.UnitSizeHeight = DeviceInfo.Instance.IsSeroMode ? OSDDefines.SETTING_OPTION_LIST_ITEM_H * optionList.NumOfItem + OSDDefines.SETTING_OPTION_LIST_OFFSET_HEIGHT : OSDDefines.SETTING_OPTION_LIST_H;
                optionList.UpdateLayout();
            }
        }

        /// <summary>
        /// Shared KPI payload: appposition is one-based (LinearItemIndex 0 gives "1"), and
        /// ssostatus is "n" when the SSO login state is 0, otherwise "y".
        /// </summary>
        private JsonData SetKpiDesOnSettingOptionListView()
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            JsonData jsonData = new JsonData();
            jsonData["appid"] = itemModel.Id;
            jsonData["appposition"] = (LinearItemIndex + 1).ToString();

            jsonData["ssostatus"] = SSOWrapper.GetSSOLoginState() == 0 ? "n" : "y";
            return jsonData;
        }

        /// <summary>
        /// For FocusChange, param[0..1] hold the old position and param[2..3] the new one, and data
        /// is an object array of the old and new item components. Voice guidance plays only when
        /// the new position is valid in both coordinates.
        /// </summary>
        private void OnOptionListEvent(object sender, ListBase.ListEventArgs e)
        {
            AppsLogger.Log(" ", AppsLogger.LogLevel.LOG_ERROR);
            if (null == optionList)
            {
                return;
            }

            if (e.EventType == ListBase.ListEventType.FocusChange)
            {
                AppsLogger.Log("setting option list view focus change", AppsLogger.LogLevel.LOG_ERROR);
                AppsLogger.Log($"{optionList.Name} FocusChange  from:  {e.param[0]}, {e.param[1]} {((e.data as object[])[0] as Component)?.Name}" +
                                $" to: {e.param[2]}, {e.param[3]} {((e.data as object[])[1] as Component)?.Name}....", AppsLogger.LogLevel.LOG_ERROR);
                if (e.param[2] > -1 && e.param[3] > -1)
                {
                    PlayVoiceGuide((e.data as object[])[1]);
                }
            }
        }

        /// <summary>
        /// Speaks "&lt;label&gt;,&lt;button&gt;" and adds ",&lt;disabled&gt;" for a disabled item;
        /// TTS must be on. A focused item that is not a TextTileSingleLine contributes an empty
        /// label.
        /// </summary>
        private void PlayVoiceGuide(object data)
        {
            if (!DeviceInfo.Instance.TTSOn)
            {
                AppsLogger.Log("TTS is off", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            var TextItem = data as TextTileSingleLine;
            StringBuilder tts = new StringBuilder();
            tts.Append(TextItem?.MainText);
            tts.Append(",");
            tts.Append(StoreResources.GetText(StoreResources.STR_ID.TV_SID_BUTTON));
            if (null != TextItem && TextItem.Disabled)
            {
                tts.Append(",");
                tts.Append(StoreResources.GetText(StoreResources.STR_ID.TV_SID_DISABLED));
            }
            VoiceGuideMgr.Instance.VoiceGuide(tts.ToString(), false);
        }

        /// <summary>
        /// Every option's index is recomputed by label at click time, so the dispatch follows items
        /// added or removed since rendering; each handler runs when the clicked index equals its
        /// option's current index.
        /// </summary>
        public void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {

            AppsLogger.Log(" itemIndex :" + e.ItemIndex.ToString() + ",sender:" + sender, AppsLogger.LogLevel.LOG_ERROR);
            Component itemView = e.ItemView as Component;
            AppsLogger.I(" itemView :" + itemView);

            if (itemView == null || null == optionList)
            {
                AppsLogger.Log(" itemView/optionlist is null ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            AppsLogger.Log(" optionListDataList.Count :" + optionListDataList.Count.ToString(), AppsLogger.LogLevel.LOG_ERROR);

            int addToHomeIndex = GetAddToHomeIndex();
            if (addToHomeIndex != -1)
            {
                if (e.ItemIndex == addToHomeIndex)
                {
                    AddToHomePress(itemView);
                }
            }

            var deleteIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.COM_SID_DELETE));
            if (deleteIndex != -1)
            {
                if (e.ItemIndex == deleteIndex)
                {
                    DeleteItemPress(itemView);
                }
            }

            var lockIndex = GetLockItemIndex();
            if (lockIndex != -1)
            {
                if (e.ItemIndex == lockIndex)
                {

                    LockItemPress(itemView);

                }
            }

            var reInstallIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.TV_SID_REINSTALL));
            if (reInstallIndex != -1)
            {
                if (e.ItemIndex == reInstallIndex)
                {
                    ReinstallItemPress(itemView);
                }
            }

            var viewDetailIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.TV_SID_VIEW_DETAILS));
            if (viewDetailIndex != -1)
            {
                if (e.ItemIndex == viewDetailIndex)
                {
                    ViewDetailItemPress(itemView);
                }
            }

            var inspectorIndex = GetItemIndexOfListOption(OpenInspectorStr);
            if (inspectorIndex != -1)
            {
                if (e.ItemIndex == inspectorIndex)
                {
                    OnPressInspector(itemView, appModel);
                }
            }

            var leaveIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.COM_SID_BCW_CCOCT_LEAVE));
            if (leaveIndex != -1)
            {
                if (e.ItemIndex == leaveIndex)
                {
                    CommonOperation.OnPressLeave(itemView, ItemModel, appModel);
                }
            }

            var reviewIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.DREAM_SAPPS_BUTTON_REVIEWS_7));
            if (reviewIndex != -1)
            {
                if (e.ItemIndex == reviewIndex)
                {
                    CommonOperation.OnPressReview(itemView, ItemModel, appModel);
                }
            }
            AppsLogger.Log("end", AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// Does nothing for a disabled item or a missing model. With a non-empty app_tizen_id it
        /// stores that id under the inspect vconf key and then launches the app; with an empty id
        /// nothing is stored or launched.
        /// </summary>
        private void OnPressInspector(Component textItem, AppModel model)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (textItem == null || model == null)
            {
                return;
            }

            if (textItem.Disabled)
            {
                AppsLogger.Log(" Open With Inspector is Disabled ", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }

            string inspectId = model.app_tizen_id;
            AppsLogger.Log("inspectId : " + inspectId, AppsLogger.LogLevel.LOG_ERROR);
            if (inspectId != null && inspectId.Length > 0)
            {
                VconfWrapper.SetString(CommonDefines.DB_INSPECT, inspectId);
                LaunchWrapper.LaunchApp(ItemModel.Id, "", "");
            }
            AppsLogger.Log("vconf value : " + VconfWrapper.GetString(CommonDefines.DB_INSPECT), AppsLogger.LogLevel.LOG_ERROR);
        }

        /// <summary>
        /// The KPI event is logged even when the action is then skipped because the app is
        /// installing. Before the call the return focus is set to group 0, item 1.
        /// </summary>
        public void AddToHomePress(Component itemView)
        {
            AppsLogger.Log("AddToHomePress", AppsLogger.LogLevel.LOG_ERROR);
            if (itemView == null)
            {
                return;
            }

            AppsKPILogger.AddEventLog("SETTINGSADDTOHOME", SetKpiDesOnSettingOptionListView());
            if (!WasWrapper.IsInstallingApp(itemModel.Id))
            {
                var currentFocus = StoreFocusController.GetCurrentFocus();
                currentFocus.FocusWidgetGroupIndex = 0;
                currentFocus.FocusWidgetItemIndex = 1;

                CommonOperation.AddToHome(itemModel.Id, itemModel.MainText, appModel.AppIconUrl, currentFocus);
            }
            else
            {
                AppsLogger.Log("AddToHome disable", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
        }

        /// <summary>
        /// Logs KPI, then a disabled item shows the cannot-delete message. A locked app first gets
        /// the PIN popup and isDeleteItemClick, so OnPinAccepted opens the delete popup 100 ms
        /// after acceptance. An unlocked app gets the delete popup directly.
        /// </summary>
        public void DeleteItemPress(Component itemView)
        {
            AppsLogger.Log("delete itemIndex: " + LinearItemIndex.ToString(), AppsLogger.LogLevel.LOG_ERROR);
            if (itemView == null)
            {
                return;
            }
            JsonData json = new JsonData();
            json["appid"] = itemModel.Id;
            json["appposition"] = (LinearItemIndex + 1).ToString();

            AppsKPILogger.AddEventLog("SETTINGSDELETE", json);
            var currentFocus = StoreFocusController.GetCurrentFocus();
            currentFocus.FocusWidgetGroupIndex = 0;
            currentFocus.FocusWidgetItemIndex = 0;

            if (!itemView.Disabled)
            {
                var isLocked = appModel.IsLock;
                AppsLogger.Log("isLocked :" + isLocked.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                if (isLocked == true)
                {
                    AppsLogger.Log("show pin pop up : " + itemModel.MainText, AppsLogger.LogLevel.LOG_ERROR);
                    JsonData pinJson = new JsonData();
                    pinJson["isLocked"] = isLocked;
                    pinJson["appId"] = itemModel.Id;

                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, currentFocus, pinJson);
                    isDeleteItemClick = true;
                }
                else
                {
                    ShowDeleteMyAppsPopup();
                }
            }
            else
            {
                AppsLogger.Log("can't delete App", AppsLogger.LogLevel.LOG_ERROR);
                JsonData msgBoxJson = new JsonData();
                msgBoxJson["msgBoxType"] = (int)CommonDefines.MSGBOX_TYPE.APP_CANNOT_DELETED_POPUP;

                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, currentFocus, msgBoxJson);
            }
        }

        /// <summary>
        /// Builds a DELETE_POPUP message box with the app title and an app_list array holding one
        /// {app_id} entry.
        /// </summary>
        private void ShowDeleteMyAppsPopup()
        {
            AppsLogger.Log("delete App : " + itemModel.MainText, AppsLogger.LogLevel.LOG_ERROR);
            var currentFocus = StoreFocusController.GetCurrentFocus();
            currentFocus.FocusWidgetGroupIndex = 0;
            currentFocus.FocusWidgetItemIndex = 0;

            JsonData msgBoxJson = new JsonData();
            msgBoxJson["msgBoxType"] = (int)CommonDefines.MSGBOX_TYPE.DELETE_POPUP;
            msgBoxJson["app_title"] = itemModel.MainText;
            msgBoxJson["app_list"] = new JsonData();
            msgBoxJson["app_list"].SetJsonType(JsonType.Array);

            JsonData appInfo = new JsonData();
            appInfo["app_id"] = itemModel.Id;

            msgBoxJson["app_list"].Add(appInfo);
            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, currentFocus, msgBoxJson);
        }

        /// <summary>
        /// Logs KPI with the current lock state as "y" or "n". An enabled item opens the PIN popup
        /// without setting either flag, so an acceptance toggles the lock in OnPinAccepted. A
        /// disabled item shows nothing for an age-locked app and a cannot-lock message otherwise.
        /// </summary>
        public void LockItemPress(Component itemView)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (itemView == null)
            {
                return;
            }

            JsonData json = new JsonData();
            json["appid"] = itemModel.Id;
            json["appposition"] = (LinearItemIndex + 1).ToString();
            json["islock"] = appModel.IsLock ? "y" : "n";

            AppsKPILogger.AddEventLog("SETTINGSLOCK", json);

            var currentFocus = StoreFocusController.GetCurrentFocus();
            currentFocus.FocusWidgetGroupIndex = 0;
            currentFocus.FocusWidgetItemIndex = 2;
            if (!itemView.Disabled)
            {
                var isLocked = appModel.IsLock;

                AppsLogger.Log("isLocked :" + isLocked.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                JsonData pinJson = new JsonData();
                pinJson["isLocked"] = isLocked;
                pinJson["appId"] = itemModel.Id;

                PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, currentFocus, pinJson);
            }
            else
            {
                AppsLogger.Log("can't locked", AppsLogger.LogLevel.LOG_ERROR);
                if (BrazilLockController.Instance.IsNeedShowLockImage(appModel.LimitedAge))
                {
                    AppsLogger.Log("Current app is age locked, no need display popup", AppsLogger.LogLevel.LOG_ERROR);
                }
                else
                {
                    AppsLogger.Log("can't locked", AppsLogger.LogLevel.LOG_ERROR);
                    JsonData msgBoxJson = new JsonData();
                    msgBoxJson["msgBoxType"] = (int)CommonDefines.MSGBOX_TYPE.OK_ONLY_POPUP;
                    msgBoxJson["title"] = StoreResources.GetText(StoreResources.STR_ID.SID_LOCK_UNLOCK_KR_LOCK);
                    msgBoxJson["contentText"] = StoreResources.GetText(StoreResources.STR_ID.TV_SID_THIS_APP_CANNOT_LOCKED);

                    PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, currentFocus, msgBoxJson);
                }
            }
        }

        /// <summary>
        /// When update notification is supported and the app info reports an update, the user is
        /// sent to DetailView instead of reinstalling. Otherwise any auto-update failure record for
        /// the app is removed and the install starts. Both paths stop when the network check fails,
        /// and a disabled item only shows a cannot-reinstall message.
        /// </summary>
        public void ReinstallItemPress(Component itemView)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (itemView == null)
            {
                return;
            }

            AppsKPILogger.AddEventLog("SETTINGSREINSTALL", SetKpiDesOnSettingOptionListView());
            if (!itemView.Disabled)
            {
                try
                {
                    JsonData appInfoJson = WasWrapper.GetAppInfo(itemModel.Id);
                    if (appInfoJson != null)
                    {
                        // bool.Parse throws on anything but a true or false text; the catch below
                        // logs that and keeps the previous is_need_update.
                        is_need_update = bool.Parse(appInfoJson["is_need_update"].ToString());
                    }
                    AppsLogger.Log("is_need_update : " + is_need_update.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                }
                catch (Exception e)
                {
                    AppsLogger.Log("exception : " + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);

                }
                if (CommonStatusFunction.IsSupportUpdateNotification() && is_need_update)
                {
                    AppsLogger.Log("This country supports UpdateNotification.", AppsLogger.LogLevel.LOG_ERROR);
                    var currentFocus = StoreFocusController.GetCurrentFocus();
                    currentFocus.FocusWidgetGroupIndex = 0;
                    currentFocus.FocusWidgetItemIndex = CommonStatusFunction.IsLFDModel() ? 3 : 4;
                    if (!NetWorkWrapper.CheckNetWork(currentFocus))
                    {
                        return;
                    }

                    IsViewDetail = true;

                    // The current-view parameter records settingList, group 0 and LinearItemIndex
                    // so the settings list can refocus this app's item on return.
                    ViewInfo nextviewInfo = new ViewInfo();
                    nextviewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent() as Layout;
                    nextviewInfo.navigateViewInfo.ViewID = "DetailView";

                    AppsViewInfo currentview = new AppsViewInfo();
                    currentview.FocusWidget = settingList;
                    currentview.FocusWidgetGroupIndex = 0;
                    currentview.FocusWidgetItemIndex = LinearItemIndex;
                    AppsViewInfo detailview = new AppsViewInfo();
                    detailview.AppID = itemModel.Id;
                    nextviewInfo.currentViewInfo.Parameter = currentview;
                    nextviewInfo.navigateViewInfo.Parameter = detailview;

                    Router.GetInstance().Navigate("DetailView", nextviewInfo);
                }
                else
                {
                    AppsLogger.Log("Reinstall app", AppsLogger.LogLevel.LOG_ERROR);
                    if (AutoUpdateWrapper.AutoUpdateFailedDict.ContainsKey(itemModel.Id))
                    {
                        AppsLogger.Log("remove UpdateFailed appID = " + itemModel.Id, AppsLogger.LogLevel.LOG_ERROR);
                        AutoUpdateWrapper.AutoUpdateFailedDict.Remove(itemModel.Id);
                    }
                    var currentFocus = StoreFocusController.GetCurrentFocus();
                    currentFocus.FocusWidgetGroupIndex = 0;
                    currentFocus.FocusWidgetItemIndex = 4;
                    if (!NetWorkWrapper.CheckNetWork(currentFocus))
                    {
                        return;
                    }

                    InstallMgr.InstallApp(itemModel.Id, itemModel.MainText, appModel.app_size, false, appModel.AppIconUrl);
                }
            }
            else
            {
                AppsLogger.Log("can't Reinstall", AppsLogger.LogLevel.LOG_ERROR);
                JsonData msgBoxJson = new JsonData();
                msgBoxJson["msgBoxType"] = (int)CommonDefines.MSGBOX_TYPE.OK_ONLY_POPUP;
                msgBoxJson["title"] = StoreResources.GetText(StoreResources.STR_ID.TV_SID_REINSTALL);
                msgBoxJson["contentText"] = StoreResources.GetText(StoreResources.STR_ID.COM_TV_SID_APP_CANNOT_REINSTALLED);

                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, msgBoxJson);
            }
        }

        /// <summary>
        /// Logs KPI, then for an enabled item checks the network. When age lock is supported it
        /// reads the app's age limit. If that limit requires a lock image, a PIN popup is shown and
        /// isViewDetailItemPress is set so OnPinAccepted navigates after acceptance; otherwise it
        /// navigates at once. A disabled item shows a no-details message.
        /// </summary>
        public void ViewDetailItemPress(Component itemView)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            if (itemView == null)
            {
                return;
            }
            JsonData json = new JsonData();
            json["appid"] = itemModel.Id;
            json["appposition"] = (LinearItemIndex + 1).ToString();
            AppsKPILogger.AddEventLog("SETTINGSVIEWDETAILS", json);

            if (!itemView.Disabled)
            {
                AppsLogger.Log("view details", AppsLogger.LogLevel.LOG_ERROR);
                var currentFocus = StoreFocusController.GetCurrentFocus();
                currentFocus.FocusWidgetGroupIndex = 0;
                currentFocus.FocusWidgetItemIndex = CommonStatusFunction.IsLFDModel() ? 4 : 5;
                if (!NetWorkWrapper.CheckNetWork(currentFocus))
                {
                    return;
                }
                string limitAge = "";
                if (BrazilLockController.Instance.IsAgeLockSupport())
                {
                    try
                    {
                        JsonData appInfoJson = WasWrapper.GetAppInfo(itemModel.Id);
                        if (appInfoJson != null)
                        {
                            limitAge = appInfoJson["app_age_limit"]?.ToString();
                        }
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("exception :" + e.ToString(), AppsLogger.LogLevel.LOG_ERROR);
                    }
                }
                if (BrazilLockController.Instance.IsNeedShowLockImage(limitAge))
                {
                    if (pinAccepted)
                    {
                        AppsLogger.Log("fix pinAccepted,it need time to navigate to detail,if quick click, it show pin pop up again", AppsLogger.LogLevel.LOG_ERROR);
                        return;
                    }

                    JsonData pinJson = new JsonData
                    {
                        ["popupType"] = Convert.ToInt32(CommonDefines.PopupType.PinPopup),
                        ["title"] = itemModel.MainText,
                        ["appId"] = itemModel.Id,
                        ["limitAge"] = limitAge
                    };

                    PopupController.ShowPopup(CommonDefines.PopupType.PinPopup, currentFocus, pinJson);
                    isViewDetailItemPress = true;
                }
                else
                {
                    NavigateToDetail();
                }

            }
            else
            {
                AppsLogger.Log("can not view detail", AppsLogger.LogLevel.LOG_ERROR);
                JsonData msgBoxJson = new JsonData();
                msgBoxJson["msgBoxType"] = (int)CommonDefines.MSGBOX_TYPE.OK_ONLY_POPUP;
                msgBoxJson["title"] = StoreResources.GetText(StoreResources.STR_ID.TV_SID_VIEW_DETAILS);
                msgBoxJson["contentText"] = StoreResources.GetText(StoreResources.STR_ID.COM_TV_SID_APP_HAS_NOT_DETAILS);

                PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, null, msgBoxJson);
            }
        }

        /// <summary>
        /// Sets IsViewDetail, passes the current focus and the return position in settingList with
        /// the target app id, and navigates to DetailView. pinAccepted is cleared afterwards so the
        /// next View details press asks for the PIN again.
        /// </summary>
        private void NavigateToDetail()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            IsViewDetail = true;

            ViewInfo nextviewInfo = new ViewInfo();
            nextviewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent() as Layout;
            nextviewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            nextviewInfo.navigateViewInfo.ViewID = "DetailView";

            AppsViewInfo currentview = new AppsViewInfo();
            currentview.FocusWidget = settingList;
            currentview.FocusWidgetGroupIndex = 0;
            currentview.FocusWidgetItemIndex = LinearItemIndex;
            AppsViewInfo detailview = new AppsViewInfo();
            detailview.AppID = itemModel.Id;
            nextviewInfo.currentViewInfo.Parameter = currentview;
            nextviewInfo.navigateViewInfo.Parameter = detailview;

            Router.GetInstance().Navigate("DetailView", nextviewInfo);
            pinAccepted = false;
        }

        /// <summary>
        /// Only key-down Left and Right are consumed, and their meaning is swapped when the layout
        /// is reversed; other keys return false so the list keeps its own handling, such as up and
        /// down movement.
        /// </summary>
        private bool OnOptionKeyEvent(object source, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            AppsLogger.Log("[KeyPressedName] : " + e.Key.KeyPressedName + " [KeyState] : " + e.Key.State, AppsLogger.LogLevel.LOG_ERROR);

            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left")
                {
                    if (DeviceInfo.Instance.IsReversed)
                    {
                        MoveRight();
                    }
                    else
                    {
                        MoveLeft();
                    }
                    return true;
                }
                else if (e.Key.KeyPressedName == "Right")
                {
                    if (DeviceInfo.Instance.IsReversed)
                    {
                        MoveLeft();
                    }
                    else
                    {
                        MoveRight();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves focus to the previous app item when one exists: from index 3 focus goes to item 2,
        /// and at index 0 nothing happens. The option list's focus is reset to item 0 before the
        /// move.
        /// </summary>
        private void MoveLeft()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            int cnt = 0;
            Bridge bridge = settingList.GetBridge();
            if (bridge != null)
            {
                cnt = bridge.GetItemCount(0);
            }

            if (LinearItemIndex > 0)
            {
                StoreFocusController.SetOptionListFocus(OptionList, 0);
                var itemIndex = LinearItemIndex - 1;
                StoreFocusController.SetListFocus(settingList, 0, itemIndex);
            }
        }

        /// <summary>
        /// Moves focus to the next app item when one exists. With 5 items, index 4 stays put;
        /// without a bridge the count is 0, so no move happens.
        /// </summary>
        private void MoveRight()
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);
            var totalItemCounnt = 0;
            Bridge bridge = settingList.GetBridge();
            if (bridge != null)
            {
                totalItemCounnt = bridge.GetItemCount(0);
            }
            if (LinearItemIndex < totalItemCounnt - 1)
            {
                StoreFocusController.SetOptionListFocus(OptionList, 0);
                var itemIndex = LinearItemIndex + 1;
                StoreFocusController.SetListFocus(settingList, 0, itemIndex);
            }
        }

        /// <summary>
        /// During a reinstall download, View details stays enabled and every other item is
        /// disabled.
        /// </summary>
        private void DisableListForReInstall()
        {
            AppsLogger.Log("DisableListForReInstall", AppsLogger.LogLevel.LOG_ERROR);
            int viewDetailIndex = GetItemIndexOfListOption(StoreResources.GetText(StoreResources.STR_ID.TV_SID_VIEW_DETAILS));
            if (viewDetailIndex != -1)
            {
                optionList.DisableItem(viewDetailIndex, false);
            }

            for (int i = 0; i < optionListDataList.Count; i++)
            {
                if (i != viewDetailIndex)
                {
                    optionList.DisableItem(i, true);
                }
            }
        }

        /// <summary>
        /// The payload must be a bool, since the cast throws on anything else. False disables every
        /// item; true re-evaluates all items through UpdateListText.
        /// </summary>
        private void UpdateItemState(object obj)
        {
            AppsLogger.Log("", AppsLogger.LogLevel.LOG_ERROR);

            bool bEnable = (bool)obj;
            if (null != optionList)
            {
                if (false == bEnable)
                {
                    for (int i = 0; i < optionListDataList.Count; i++)
                    {
                        optionList.DisableItem(i, true);
                    }
                }
                else
                {
                    UpdateListText();
                }

            }
        }

        private void ShowFailToUninstallMsgBox(object obj)
        {
            AppsLogger.Log("fail to Uninstall", AppsLogger.LogLevel.LOG_ERROR);
            JsonData json = new JsonData();
            json["msgBoxType"] = (int)CommonDefines.MSGBOX_TYPE.APP_CANCEL_UNINSTALL; ;
            var currentFocus = StoreFocusController.GetCurrentFocus();

            PopupController.ShowPopup(CommonDefines.PopupType.MessageBox, currentFocus, json);
        }
    }
}
