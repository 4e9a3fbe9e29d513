/*
 * Builds the horizontal download list on the main screen from the main view model and turns
 * Enter-key presses on it into short clicks or long presses. A one-second timer started on key
 * Down decides the outcome: if it fires first, the focused item gets a long-press context menu
 * over a dim layer, otherwise the key Up runs the click action. Both paths send a KPI event log.
 * The key handler, timer callback and menu code share the press flags, the timer and the
 * long-pressed item index and model. The nested item view loads each tile's icon and retries it
 * when the tile gains focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    internal class MainDownloadListView : MainListBaseView
    {
        /// <summary>
        /// Subscribes to the two focus-reset events at construction time, before RenderListView has
        /// created listHView, which is why both handlers check listHView for null.
        /// </summary>
        public MainDownloadListView(FLUX.Component.Layout parent, string listname)
        {
            AppsLogger.Log("download list ListName = " + listname);
            ListName = listname;
            parentLayout = parent;
            mainViewModel = ViewModelContainer.GetViewModel("MainView") as MainViewModel;
            Service.Flux.SAF.EventMediator.On("EVENT_SETTING_LIST_FOCUS", OnResetListFocus);
            Service.Flux.SAF.EventMediator.On("EVENT_RESET_FOCUS_FOR_MODEL_REMOVED", OnResetFocusForDownloadingModelRemoved);
        }

        /// <summary>
        /// CreateDownloadDataList is called before DownloadDataList[0] is read, and ListItemCount
        /// comes from that first group, so the property must hold at least one group by then. The
        /// bridge is created before binding, and the DATA_LIST binding keeps the list in step with
        /// later changes to DownloadDataList. The list is added to the parent before UpdateLayout
        /// runs.
        /// </summary>
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("");
            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainDownload, "P_ListH_01");
            listHView.LayoutParam.WidthResizePolicy = FLUX.Component.ResizePolicyTypes.FillToParent;
            listHView.UnitSizeHeight = OSDDefines.MAIN_DOWNLOAD_LIST_H;
            listHView.ThemeBackgroundColorChip = OSDDefines.BACKGROUND_COLOR_CHIP_220;
            listHView.Name = ListName;
            listHView.DataList = mainViewModel.CreateDownloadDataList();
            AppsLogger.Log("mainViewModel.DownloadDataList.Count :" + mainViewModel.DownloadDataList[0].Count);
            ListItemCount = mainViewModel.DownloadDataList[0].Count.ToString();
            listHView.CreateBridge(title, listIndex, ListName);
            listHView.BindCollection(MyAppsCollection.Instance);
            listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, mainViewModel, "DownloadDataList");
            listHView.KeyEvent += OnKeyPressed;
            listHView.ItemClickEvent += OnListItemClickEvent;
            parentLayout.Add(listHView);
            listHView.UpdateLayout();
            AppsLogger.Log("end");
        }

        private MainViewModel mainViewModel;

        /// <summary>
        /// Set by LongPressOperation and passed to the menu when it is built and shown; it can be
        /// null if the bridge returned no item model.
        /// </summary>
        private ListItemModel longPressedItemModel = null;
        /// <summary>
        /// Built on the first long press and reused afterwards.
        /// </summary>
        private MainLongPressMenu longPressMenu = null;

        /* long  press relate */
        private Timer timer = null;
        /// <summary>
        /// Set once the timer has fired, so the key Up that follows is swallowed instead of also
        /// running a short click.
        /// </summary>
        private bool bLongPressEvent = false;
        /// <summary>
        /// True only after a key Down reached this list; an Up without it came from another widget
        /// and is ignored.
        /// </summary>
        private bool bDownEventMathed = false;
        /// <summary>
        /// Stays -1 until the first long press; OnResetListFocus also uses it to pick the item to
        /// refocus.
        /// </summary>
        private int longPressItemIndex = -1;
        /// <summary>
        /// Updated by RenderDim from the tile's scale and passed to UpdatePosition; if no scale is
        /// found it keeps its last value.
        /// </summary>
        private float itemScaleValue = 1f;  // focus item's scale value.

        /// <summary>
        /// Exceptions are only logged. If the constructor throws, longPressMenu stays null and
        /// ShowLongPressView shows nothing.
        /// </summary>
        private void RenderLongPressView()
        {
            try
            {
                AppsLogger.Log("");
                longPressMenu = new MainLongPressMenu(null);
                longPressMenu.RenderView(listHView, longPressedItemModel);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Does nothing while the app is paused. The current focus is saved before it is cleared so
        /// the menu gets it and can give it back. The dim is drawn before the menu is shown so that
        /// itemScaleValue is current when UpdatePosition runs. Focus then moves to the first menu
        /// entry.
        /// </summary>
        private void ShowLongPressView()
        {
            if (AppController.GetAppState() == AppController.AppState.Stat_Pause)
            {
                AppsLogger.Log("AppState is pause");
                return;
            }

            AppsLogger.Log("");
            ToastPopupView.Instance.HideView();
            if (longPressMenu == null)
            {
                RenderLongPressView();
            }
            if (longPressMenu != null && longPressMenu.ContextMenuList != null)
            {
                listHView.StateSelectEnabled = true;

                FluxViewEx originalFocus = StoreFocusController.GetCurrentFocus();
                StoreFocusController.ClearFocus();
                
                RenderDim();
                longPressMenu.ShowView(longPressedItemModel, originalFocus);
                Service.Flux.SAF.EventMediator.On("EVENT_ROTATION_CHANGED", OnRotationChangeEvent);

                longPressMenu.UpdateListText();
                longPressMenu.UpdatePosition(longPressItemIndex, itemScaleValue);
                StoreFocusController.SetOptionListFocus(longPressMenu.ContextMenuList, 0);
            }
        }

        /// <summary>
        /// Hides the menu and unsubscribes, so each shown menu reacts to one rotation only;
        /// ShowLongPressView subscribes again next time.
        /// </summary>
        private void OnRotationChangeEvent(object sender)
        {
            AppsLogger.Log("");
            longPressMenu.HideView();
            Service.Flux.SAF.EventMediator.Remove("EVENT_ROTATION_CHANGED", OnRotationChangeEvent);
        }

        /// <summary>
        /// Always looks at group 0. X and Y go into the dim info only when a screen position
        /// exists, and scaleValue only when the loaded tile is a MainDownloadListItemView with a
        /// Scale.
        /// </summary>
        private void RenderDim()
        {
            Vector2 position = listHView.GetItemScreenPosition2D(0, longPressItemIndex);
            JsonData dimInfo = new JsonData();
            if (position != null)
            {
                AppsLogger.Log("position.x = " + position.X + ", position.y = " + position.Y);
                dimInfo["X"] = position.X;
                dimInfo["Y"] = position.Y;
                AppsLogger.Log("renderDim X = " + dimInfo["X"] + " Y = " + dimInfo["Y"]);
            }
            dimInfo["itemIndex"] = longPressItemIndex;
            MainDownloadListItemView loadedItemView = listHView.GetLoadedItemView(0, longPressItemIndex) as MainDownloadListItemView;
            if (loadedItemView != null && loadedItemView.Scale != null)
            {
                AppsLogger.Log("scaleValue.X = " + loadedItemView.Scale.X + ", scaleValue.Y = " + loadedItemView.Scale.Y);
                dimInfo["scaleValue"] = loadedItemView.Scale.X;
                itemScaleValue = loadedItemView.Scale.X;
            }

            DimView.Instance.RenderDim(CommonDefines.DimType.eDimLongpress, null, dimInfo);
        }

        /// <summary>
        /// Runs 1000 ms after a key Down if no Up has cancelled the timer. The flag is set after
        /// the long press runs so the coming Up is skipped, and the timer is then disposed.
        /// </summary>
        private bool TimerTick(object source, EventArgs e)
        {
            AppsLogger.Log("DownloadList TimerTick IN");
            AppsLogger.Log(" it's long press event");

            LongPressOperation();
            bLongPressEvent = true;
            RemoveTimer();
            return true;
        }

        /// <summary>
        /// Does nothing if either focused index is negative. appposition is one-based, so item
        /// index 2 is logged as "3". ssostatus is "n" when the login state is 0 and "y" for any
        /// other value.
        /// </summary>
        private void LongPressOperation()
        {
            AppsLogger.Log("LongPressOperation");
            listHView.GetFocusedItemIndex(out int groupindex, out int itemindex);
            AppsLogger.Log($"groupindex :{groupindex},itemindex:{itemindex}");
            if (groupindex < 0 || itemindex < 0)
            {
                return;
            }

            ListHBridge bridge = listHView.GetBridge() as ListHBridge;
            longPressedItemModel = bridge?.GetData(groupindex, itemindex) as ListItemModel;
            longPressItemIndex = itemindex;
            JsonData eventInfo = new JsonData();
            eventInfo["appid"] = longPressedItemModel?.Id;
            eventInfo["appposition"] = (longPressItemIndex + 1).ToString();
            if (SSOWrapper.GetSSOLoginState() == 0)
            {
                eventInfo["ssostatus"] = "n";
            }
            else
            {
                eventInfo["ssostatus"] = "y";
            }

            AppsKPILogger.AddEventLog("LONGPRESS", eventInfo);
            ShowLongPressView();
        }

        /// <summary>
        /// Safe to call when no timer exists. Tick is unhooked before Dispose, and the field is
        /// nulled so the next Down creates a new timer.
        /// </summary>
        private void RemoveTimer()
        {
            AppsLogger.Log("removeTimer IN");
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;
                timer.Dispose();
                timer = null;
            }
        }

        /// <summary>
        /// Acts only while the main view is current, and puts focus back on the last long-pressed
        /// item of group 0.
        /// </summary>
        private void OnResetListFocus(object obj)
        {
            AppsLogger.Log("CurrentView:" + CommonFunctions.GetCurrentViewName());
            if (listHView != null && "MainView" == CommonFunctions.GetCurrentViewName())
            {
                StoreFocusController.SetListFocus(listHView, 0, longPressItemIndex);
            }
        }

        /// <summary>
        /// para must be a boxed int; any other type throws InvalidCastException on the cast.
        /// </summary>
        private void OnResetFocusForDownloadingModelRemoved(object para)
        {
            int itemIndex = (int)para;
            AppsLogger.Log("itemIndex:" + itemIndex);
            if (listHView != null && "MainView" == CommonFunctions.GetCurrentViewName())
            {
                StoreFocusController.SetListFocus(listHView, 0, itemIndex);
            }
        }

        /// <summary>
        /// Handles clicks raised by the list itself: "Execute" runs the click action and
        /// "LongPressExecute" opens the long-press menu. Exceptions are logged and not rethrown.
        /// </summary>
        private void OnListItemClickEvent(object source, FLUX.Component.ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsLogger.Log("OnListItemClickEvent type : " + e.Type);
                if (e.Type == "Execute")
                {
                    DoClickAction(e.GroupIndex, e.ItemIndex);
                }

                if (e.Type == "LongPressExecute")
                {
                    LongPressOperation();
                }
            }
            catch (Exception exception)
            {
                AppsLogger.Log("Exception : " + exception.ToString());
            }
        }

        /// <summary>
        /// Only Return and KP_Enter are handled. They return true, except for an Up with no
        /// matching Down, which returns false. Every other key returns false. Example: Down then Up
        /// 0.4 s later cancels the timer and clicks. A Down held past 1 s runs the long press from
        /// TimerTick, and the Up only clears the flag.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            bool ret = false;
            AppsLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            if (e.Key.KeyPressedName == "Return" || e.Key.KeyPressedName.Equals("KP_Enter"))
            {
                AppsLogger.Log("e.Key.State = " + e.Key.State);
                if (e.Key.State == Key.StateType.Down)
                {
                    AppsLogger.Log("Start Timer");
#pragma warning disable CA1416
                    // Each Down resets both flags and restarts the timer, so a repeated Down
                    // restarts the one-second count.
                    bDownEventMathed = true;
                    bLongPressEvent = false;
                    RemoveTimer();
                    timer = new Timer(1000);
                    timer.Tick += TimerTick;
                    timer.Start();
#pragma warning restore CA1416
                }
                else if (e.Key.State == Key.StateType.Up)
                {
                    if (bLongPressEvent)
                    {
                        AppsLogger.Log(" already send long press event!");
                        bLongPressEvent = false;
                    }
                    else
                    {
                        AppsLogger.Log("");
                        RemoveTimer();

                        if (!bDownEventMathed)
                        {
                            AppsLogger.Log("Up event is trasfer from other widget, not linearView, ignore ");
                            return false;
                        }

                        AppsLogger.Log(" it's short click event!");
                        OnListItemPressed(source);
                    }
                    // Cleared after every handled Up so the next Up needs a fresh Down.
                    bDownEventMathed = false;
                }

                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Only an item index of -1 is rejected here; DoClickAction then rejects any negative group
        /// or item index.
        /// </summary>
        private void OnListItemPressed(object sender)
        {
            try
            {
                AppsLogger.Log("");

                int groupIndex, itemIndex;
                listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
                AppsLogger.Log("Focused Index = " + itemIndex);

                if (itemIndex == -1)
                {
                    AppsLogger.Log("Focused Index == -1");
                    return;
                }

                DoClickAction(groupIndex, itemIndex);
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception = " + e.Message);
            }
        }

        /// <summary>
        /// Logs APPLISTCLICK before opening the app. appposition is "0" for beta-test apps and
        /// otherwise one-based. categoryposition adds one only when the recommended collection has
        /// items, so listIndex 1 becomes "2" with that row and "1" without it.
        /// </summary>
        private void DoClickAction(int groupindex, int itemindex)
        {
            AppsLogger.Log("");

            if (groupindex < 0 || itemindex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }

            ListHBridge bridge = listHView.GetBridge() as ListHBridge;
            ListItemModel itemData = bridge?.GetData(groupindex, itemindex) as ListItemModel;

            if (itemData == null)
            {
                return;
            }

            JsonData eventInfo = new JsonData();
            eventInfo["appid"] = itemData.Id;

            if (BetaTestDataManager.Instance.IsBetaTestApp(itemData.Id))
            {
                AppsLogger.Log("Set 0 to appposition for BetaTest app.");
                eventInfo["appposition"] = "0";
            }
            else
            {
                eventInfo["appposition"] = (itemindex + 1).ToString();
            }

            eventInfo["categoryname"] = categoryItem.title;

            if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
            {
                eventInfo["categoryposition"] = (listIndex + 1).ToString();
            }
            else
            {
                eventInfo["categoryposition"] = listIndex.ToString();
            }

            AppsKPILogger.AddEventLog("APPLISTCLICK", eventInfo);
            CommonOperation.ClickMyAppsItem(listHView, itemData, groupindex, itemindex);
        }

        /// <summary>
        /// Appends one group holding every item to dataList; an empty collection adds nothing. An
        /// element that is not a ListItemModel throws InvalidCastException in the loop.
        /// </summary>
        private void CreateDataList(List<object> collection)
        {
            AppsLogger.Log("collection.Count = " + collection.Count);
            if (collection.Count <= 0)
            {
                return;
            }

            List<object> testList = new List<object>();

            foreach (ListItemModel item in collection)
            {
                testList.Add(item);
            }

            dataList.Add(testList);
        }

        /// <summary>
        /// Download tile with a fixed unit size at position 0,0; it is focusable so the list can
        /// move focus onto it.
        /// </summary>
        public class MainDownloadListItemView : AppImageTileBasicView
        {
            private string appTitle;

            public MainDownloadListItemView() : base(BasicItemType.Type_C_ImageTileBasic_01_Download)
            {
                AppsLogger.I("MainDownloadListItemView constructor");

                UnitSize = new FLUX.UnitSize(OSDDefines.MAIN_DOWNLOAD_ITEM_W, OSDDefines.MAIN_DOWNLOAD_ITEM_H);
                UnitPosition = new FLUX.UnitPosition(0, 0);
                Focusable = true;
            }

            /// <summary>
            /// Data that is not a ListItemModel is ignored. SetAppID runs only for a non-null Id,
            /// and the title is kept for the focus log.
            /// </summary>
            public void LoadItem(object data)
            {
                ListItemModel itemData = data as ListItemModel;
                if (itemData == null)
                {
                    return;
                }

                AppsLogger.Log("itemData.id = " + itemData.Id);
                if (itemData.Id != null)
                {
                    SetAppID(itemData.Id);
                }

                appTitle = itemData.MainText;
                UpdateMainImage(itemData);
            }

            public override void UnloadItem()
            {
                DestroyView();
            }

            /// <summary>
            /// The icon URL is read from appModel. A URL containing "images/1080/" is marked as
            /// failed, and OnListItemFocusGained then loads it again.
            /// </summary>
            private void UpdateMainImage(ListItemModel obj)
            {
                IsMainImageLoadFail = false;
                MainImageResourceURL = "";
                MainImageResourceURL = appModel.AppIconUrl;
                if (MainImageResourceURL.IndexOf("images/1080/") != -1)
                {
                    IsMainImageLoadFail = true;
                }   

                AppsLogger.Log("MainImageResourceURL = " + MainImageResourceURL);
            }

            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }

            /// <summary>
            /// Loads the icon again only when the last load was marked as failed.
            /// </summary>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("appitem's title :" + appTitle);

                // Update main image taken failed before.
                if (IsMainImageLoadFail)
                {
                    UpdateMainImage(ItemData);
                }
            }
        }
    }
}
