/*
 * Builds one horizontal row of app tiles on the store's main screen and handles a tile being
 * chosen. RenderListView wraps the base view's collection into a single group in dataList, hands
 * that to a ListHBridge and adds the list to parentLayout. A choice arrives either as an "Execute"
 * item click or as a Return/KP_Enter key press resolved through the focused index. Both paths end
 * in DoClickAction, which records focus, checks the network, logs a click event and routes to
 * DetailView with the app id. The nested MainAppItemView fills one tile from a ListItemModel and
 * retries its images on focus after a fallback was used.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using System.Runtime.CompilerServices;
using Tizen.Multimedia;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.Flux.SAF;
using System.Linq;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Row view for one app category; ListName identifies the row and is reused as the list
    /// widget's Name and as a bridge argument.
    /// </summary>
    class MainAppListView : MainListBaseView
    {
        /// <summary>
        /// Only stores the name; nothing is built until RenderListView runs.
        /// </summary>
        public MainAppListView(string listname)
        {
            AppsLogger.Log("MainAppListView ListName = " + listname);
            ListName = listname;
        }

        /// <summary>
        /// Order matters here: CreateDataList must fill dataList before the ListHBridge is
        /// constructed from it, and title and listIndex are passed straight through to the bridge.
        /// </summary>
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("");

            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainApp, "P_ListH_01");
            listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            listHView.UnitSizeHeight = OSDDefines.MAIN_APP_LIST_H;
            listHView.Name = ListName;

            CreateDataList(collection);

            AppsLogger.Log("set bridge");
            var listBridge = new ListHBridge(dataList, CommonDefines.LinearType.eLinearMainApp, title, listIndex, ListName);
            listHView.SetBridge(listBridge);

            // Show editor's choice in list
            if ((CategoryItem.id == "EDITORSCHOICE" ) && EditorChoiceDataManager.Instance.EditorChoiceCacheDataCollection.DataList.Count > 0 )
            {
                // Binding happens only when the category id is exactly "EDITORSCHOICE" and the
                // cached collection holds at least one entry; an empty cache skips it.
                listHView.BindCollection(EditorChoiceDataManager.Instance.EditorChoiceCacheDataCollection);
            }

            // The key handler and the click handler both lead to DoClickAction, so Enter on the
            // remote and a list "Execute" click end in the same navigation.
            listHView.KeyEvent += OnListKeyEvent;
            this.ListHView.ItemClickEvent += OnListItemClick;
            this.parentLayout.Add(listHView);
            // Layout is refreshed only after the list is attached to parentLayout.
            listHView.UpdateLayout();

            // Counts the raw collection, not the groups in dataList; for example 12 models give
            // "12" even though dataList holds one group.
            ListItemCount = this.collection.Count.ToString();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Only the "Execute" type triggers an action; other types are just logged. Any exception
        /// from DoClickAction, such as from navigation or KPI logging, is caught and logged here
        /// instead of escaping the list's event dispatch.
        /// </summary>
        private void OnListItemClick(object source, ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsLogger.Log("OnListItemClick type : " + e.Type);
                if (e.Type == "Execute")
                {
                    DoClickAction(e.GroupIndex, e.ItemIndex);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// Returns true, marking the event consumed, only for a key-down of Return or KP_Enter;
        /// key-up events and every other key return false so the list keeps handling them.
        /// </summary>
        private bool OnListKeyEvent(object source, View.KeyEventArgs e)
        {
            AppsLogger.Log("source :" + source);
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Return" || e.Key.KeyPressedName.Equals("KP_Enter"))
                {
                    OnListItemPressed();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves which tile has focus, because a key event carries no item index of its own.
        /// </summary>
        private void OnListItemPressed()
        {
            AppsLogger.Log("");

            if (listHView == null)
            {
                return;
            }

            int groupIndex;
            int itemIndex;

            listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex :" + groupIndex.ToString() + ",itemIndex:" + itemIndex.ToString());
            // A negative group or item index means nothing in the list is focused, so there is
            // nothing to open.
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }
            this.DoClickAction(groupIndex, itemIndex);
        }

        private void DoClickAction(int appListGroupIndex, int appListItemIndex)
        {
            AppsLogger.Log("");
            if (appListItemIndex < 0) // only remove item focus, don't need to do click action
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }

            // The chosen indices are written onto the current focus view before the network check,
            // and that same view is passed to NetWorkWrapper.CheckNetWork.
            FluxViewEx fvEx = StoreFocusController.GetCurrentFocus();

            fvEx.FocusWidgetGroupIndex = appListGroupIndex;
            fvEx.FocusWidgetItemIndex = appListItemIndex;

            //check network connect
            if (NetWorkWrapper.CheckNetWork(fvEx, true) == false)
            {
                return;
            }

            // Yields null if the bridge is not a ListHBridge or the indices do not map to a
            // ListItemModel, which the next check turns into an early return.
            ListItemModel model = (listHView.GetBridge() as ListHBridge)?.GetData(appListGroupIndex, appListItemIndex) as ListItemModel;

            if (model == null)
            {
                AppsLogger.Log("model data is null, just return.");
                return;
            }


            var eventinfo = new LitJson.JsonData();
            eventinfo["appid"] = model.Id;
            // Positions are logged 1-based: item index 0 is sent as "1".
            eventinfo["appposition"] = (appListItemIndex + 1).ToString();
            eventinfo["categoryname"] = categoryItem.title;
            // The category position depends on whether recommended apps exist: with a non-empty
            // recommended list, listIndex 2 is logged as "3"; with an empty one it is logged as
            // "2".
            if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
            {
                eventinfo["categoryposition"] = (listIndex + 1).ToString();
            }
            else
            {
                eventinfo["categoryposition"] = listIndex.ToString();
            }

            AppsKPILogger.AddEventLog("APPLISTCLICK", eventinfo);
            

            // The ViewInfo carries both sides of the transition: the current view's focus plus
            // group and item indices, so focus can be put back, and the target app id for
            // DetailView.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.ViewID = "DetailView";
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

            AppsViewInfo currentViewInfo = new AppsViewInfo();
            currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            currentViewInfo.FocusWidgetGroupIndex = appListGroupIndex;
            currentViewInfo.FocusWidgetItemIndex = appListItemIndex;

            AppsViewInfo navigateViewInfo = new AppsViewInfo();
            navigateViewInfo.AppID = model.Id;

            viewInfo.currentViewInfo.Parameter = currentViewInfo;
            viewInfo.navigateViewInfo.Parameter = navigateViewInfo;
            Router.GetInstance().Navigate("DetailView", viewInfo, null);
        }

        public void InsertListData()
        {

        }
        /// <summary>
        /// Appends all models as one group, so every tile of this row is addressed with the same
        /// group index. An empty collection adds no group. Each element is cast to ListItemModel by
        /// the foreach, so any other element type throws InvalidCastException.
        /// </summary>
        private void CreateDataList(List<object> collection)
        {
            AppsLogger.Log("collection.Count = " + collection.Count);

            if (collection.Count <= 0)
            {
                return;
            }

            List<object> groupItems = new List<object>();
            foreach (ListItemModel model in collection)
            {
                groupItems.Add(model);
            }

            this.dataList.Add(groupItems);
        }


        /// <summary>
        /// One tile of the row; it keeps the loaded model and two flags that record whether a
        /// fallback image replaced the main or sub image.
        /// </summary>
        public class MainAppItemView : AppItemBaseView
        {
            private ListItemModel dataModel;


            /// <summary>
            /// Size comes from OSDDefines, position is the origin, and Focusable lets the tile take
            /// focus so the focus-gained retry can run.
            /// </summary>
            public MainAppItemView() : base(ItemType.Type_C_ImageTileBottom_02_Applist)
            {
                AppsLogger.I("MainAppItemView constructor");
                base.UnitSize = new UnitSize(OSDDefines.MAIN_APP_ITEM_W, OSDDefines.MAIN_APP_ITEM_H);
                base.UnitPosition = new UnitPosition(0, 0);
                Focusable = true;
            }

            /// <summary>
            /// Data that is not a ListItemModel leaves the tile unchanged. dataModel is set before
            /// UpdateMainImage because that method's log reads dataModel.Id.
            /// </summary>
            public void LoadItem(object data)
            {
                ListItemModel localItemData = data as ListItemModel;

                if (localItemData == null)
                {
                    return;
                }

                dataModel = localItemData;
                AppsLogger.Log("itemData.id = " + localItemData.Id);

                MainText = localItemData.MainText;

                UpdateMainImage(localItemData);
                UpdateSubImage(localItemData);

                // Corner rounding follows device support; switching it off is wrapped in try so a
                // failing setter only logs.
                if (DeviceInfo.Instance.IsRoundCornerSupport() == false)
                {
                    try
                    {
                        base.RoundCornerEnabled = false;
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Exception = " + e.Message);
                    }
                }
                else
                {
                    SetRoundCorner();
                }

                SetAppID(localItemData.Id);

                // Writes a performance marker for one tile: the first item (itemIndex 0) of
                // listIndex 1 when the recommended apps list is empty.
                if (RecommendedAppsCollection.Instance.GetDataList().Count == 0 && listIndex == 1 && itemIndex == 0) // First item
                {
                    AppsLogger.Log("first item render complete!");
                    HWCLog.LogCheck("PERFORMANCE HWC LOG - first item render complete!");
                }
            }

            /// <summary>
            /// Unloading tears the tile's view down through DestroyView.
            /// </summary>
            public override void UnloadItem()
            {
                DestroyView();
            }

            /// <summary>
            /// A non-empty Thumbnail is used as the image path; a null or empty one falls back to
            /// the eLinearNone default image and sets IsMainImageLoadFail, which
            /// OnListItemFocusGained later uses to retry.
            /// </summary>
            private void UpdateMainImage(ListItemModel model)
            {
                IsMainImageLoadFail = false;
                string mainImagePath;

                if (model.Thumbnail != null && model.Thumbnail.Length > 0)
                {
                    string imagePath = null;
                    if (String.IsNullOrEmpty(imagePath))
                    {
                        AppsLogger.Log("AppItem : " + dataModel.Id + " use server image,  url = " + model.Thumbnail);
                        mainImagePath = model.Thumbnail;

                        if (mainImagePath.Length == 0)
                        {
                            mainImagePath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                            IsMainImageLoadFail = true;
                            SetMainImage(mainImagePath);
                            return;
                        }
                        SetMainImage(mainImagePath);
                    }
                    else
                    {
                        AppsLogger.Log("AppItem : " + dataModel.Id + " use cache image,  url = " + imagePath);
                        mainImagePath = imagePath;
                        SetMainImage(mainImagePath);
                    }
                }
                else
                {
                    mainImagePath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                    IsMainImageLoadFail = true;
                    SetMainImage(mainImagePath);
                }
            }

            private void SetMainImage(string thumbnailPath)
            {
                AppsLogger.Log("MainImage iconPath = " + thumbnailPath);

                //Init MainImage because loading image didn't change while making focus.
                MainImageResourceURL = "";
                MainImageResourceURL = thumbnailPath;
            }

            /// <summary>
            /// Same pattern as the main image: a non-empty Icon is used, otherwise the common
            /// "i_icon_function_apps" resource is shown and IsSubImageLoadFail is set.
            /// </summary>
            private void UpdateSubImage(ListItemModel model)
            {
                IsSubImageLoadFail = false;
                string subImagePath;

                if (model.Icon != null && model.Icon.Length > 0)
                {
                    subImagePath = model.Icon;

                    AppsLogger.Log("SubImage iconPath = " + subImagePath);
                    if (subImagePath.Length == 0)
                    {
                        subImagePath = ResourceManager.GetCommonResourcePath("i_icon_function_apps");
                        IsSubImageLoadFail = true;
                    }
                }
                else
                {
                    subImagePath = ResourceManager.GetCommonResourcePath("i_icon_function_apps");
                    IsSubImageLoadFail = true;
                }

                // Init SubImage
                SubImageResourceURL = "";
                SubImageResourceURL = subImagePath;
            }
            /// <summary>
            /// Rounds the tile with Size_20 and its inner main image with Size_16. Each named
            /// element ("MainInfo", "InfoArea", "MainImage", "TextTile") is looked up and
            /// null-checked, so an element that is absent is skipped rather than failing.
            /// </summary>
            private void SetRoundCorner()
            {
                AppsLogger.Log("start");
                base.RoundCornerEnabled = true;
                base.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Size_20;

                TextTileDoubleLine mainInfoElement = base.GetElement("MainInfo") as TextTileDoubleLine;
                if (mainInfoElement != null)
                {
                    // Sets the PlaneColorInternal theme color of the info area to the
                    // BACKGROUND_COLOR_PRESET_110 preset.
                    mainInfoElement.ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_110;

                    Layout subElementLayout = mainInfoElement.GetElement("InfoArea") as Layout;
                    if (subElementLayout != null)
                    {
                        subElementLayout.LayoutParam.ItemGap = OSDDefines.MAIN_APP_LIST_MAININFO_ITEM_GAP;
                    }

                    ImageBox mainImageBox = mainInfoElement.GetElement("MainImage") as ImageBox;
                    if (mainImageBox != null)
                    {
                        AppsLogger.Log("");
                        try
                        {
                            mainImageBox.RoundCornerEnabled = true;
                            mainImageBox.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.Size_16;
                        }
                        catch (Exception e)
                        {
                            AppsLogger.Log("Exception = " + e.Message);
                        }
                    }
                }

                TextTileDoubleLine textTileElement = base.GetElement("TextTile") as TextTileDoubleLine;
                if (textTileElement != null)
                {
                    try
                    {
                        // Turns on the stroke around the text tile's main image; a failing setter
                        // is caught and only logged.
                        textTileElement.MainImageStrokeEnabled = true;
                    }
                    catch (Exception e)
                    {
                        AppsLogger.Log("Exception = " + e.Message);
                    }
                }
            }

            /// <summary>
            /// Losing focus changes nothing; it is only logged.
            /// </summary>
            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }
            /// <summary>
            /// When the tile gains focus, it reloads its images from ItemData if a fallback was
            /// recorded, so a thumbnail or icon that was unavailable at load time gets another
            /// chance each time the tile is focused.
            /// </summary>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("appitem's title :" + MainText);
                AppsLogger.Log("IsMainImageLoadFail : " + IsMainImageLoadFail.ToString());
                //To support retry on error
                if (IsMainImageLoadFail == true || MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
                {
                    UpdateMainImage(ItemData);
                }

                if (IsSubImageLoadFail == true || SubImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
                {
                    UpdateSubImage(ItemData);
                }
            }
        }
    }
}
