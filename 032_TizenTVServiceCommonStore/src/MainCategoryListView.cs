/*
 * Builds and runs one horizontal category row on the store's main screen. The constructor clears
 * the inherited data list and subscribes to a group-list refresh event. RenderListView wraps the
 * collection as one group in dataList, hands it to a ListHBridge and adds the list to
 * parentLayout. An Enter key release and an "Execute" click both end in DoClickAction, which
 * stores the focused indices, checks the network, logs a KPI event for "CATEGORY" rows and
 * navigates to "MainGroupView". The nested tile view draws one item: a thumbnail that falls back
 * to a default image, plus title and subtitle text boxes that are built once and reused on later
 * loads.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    class MainCategoryListView : MainListBaseView
    {
        /// <summary>
        /// ListName must be set here before RenderListView runs, because it names the list view and
        /// is passed to the bridge. The refresh subscription is made once for each constructed row.
        /// </summary>
        public MainCategoryListView(string listname) : base()
        {
            AppsLogger.Log("MainCategoryListView ListName = " + listname);
            this.dataList.Clear();
            this.ListName = listname;
            Tizen.TV.Service.Flux.SAF.EventMediator.On("EVENT_REFRESH_GROUP_GENRE_LIST", OnRefreshCategorylist);
        }

        /// <summary>
        /// Expects collection to be non-null and to hold only ListItemModel items. title and
        /// listIndex are passed through to the bridge unchanged.
        /// </summary>
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("");

            this.listHView = new ListHEx(CommonDefines.LinearType.eLinearMainCategory, "P_ListH_01");
            this.listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.listHView.UnitSizeHeight = OSDDefines.MAIN_CATEGORY_LIST_H;
            this.listHView.Name = this.ListName;

            // This must run before the bridge is created, because the bridge receives this same
            // dataList. An empty collection leaves dataList empty.
            CreateDataList(this.collection);
            
            AppsLogger.Log("set bridge");
            ListHBridge bridge = new ListHBridge(this.dataList, CommonDefines.LinearType.eLinearMainCategory, title,listIndex,this.ListName);
            listHView.SetBridge(bridge);

            AppsLogger.Log("GetItemCount : " + collection.Count.ToString() + ",sss : " + collection.Count.ToString());
            // Stored as a string, so a collection of 12 items yields "12".
            this.ListItemCount = collection.Count.ToString();

            this.listHView.KeyEvent += OnListKeyEvent;
            this.ListHView.ItemClickEvent += OnListItemClickEvent;

            // The list is attached to parentLayout before UpdateLayout, so the layout pass runs
            // with the list already in place.
            parentLayout.Add(listHView);
            this.listHView.UpdateLayout();

            AppsLogger.Log("RenderListView end");
        }

        /// <summary>
        /// A payload that is not a string becomes null and never matches. Rebinding happens only
        /// when this row's type is "CATEGORY" and the payload is exactly "CATEGORY". The layout is
        /// refreshed in every case.
        /// </summary>
        private void OnRefreshCategorylist(object obj)
        {
            string type = obj as string;
            AppsLogger.Log("OnRefreshCategorylist type = " + type + ",this.categoryItem.type = " + this.categoryItem.type);
            if (this.categoryItem.type == "CATEGORY" && this.categoryItem.type == type)
            {
                AppsLogger.Log("Refresh Group content list.");
                // Rebinds the list's data to the "GroupContentDataList" property of the
                // MainCategoryIDManager singleton, replacing what the bridge supplied.
                listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, MainCategoryIDManager.Instance, "GroupContentDataList");
            }

            this.listHView.UpdateLayout();
        }

        /// <summary>
        /// Only the "Execute" click type acts. Exceptions are logged and swallowed, so a failing
        /// click never leaves this handler.
        /// </summary>
        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs categoryEvent)
        {
            try
            {
                AppsLogger.Log(" OnListItemClickEvent type : "+ categoryEvent.Type);
                if (categoryEvent.Type == "Execute")
                {
                    DoClickAction(categoryEvent.GroupIndex, categoryEvent.ItemIndex);
                }
            }
            catch (Exception e)
            {
                AppsLogger.Log("Exception : " + e.ToString());
            }
        }

        
        /// <summary>
        /// Acts only on key release of Return or KP_Enter and returns true to mark the key as
        /// consumed. Key presses and all other keys return false, so the list still handles them,
        /// for example for navigation.
        /// </summary>
        private bool OnListKeyEvent(object source, View.KeyEventArgs categoryEvent)
        {
            AppsLogger.Log("source :" + source);

            if (categoryEvent.Key.State == Key.StateType.Up)
            {
                if (categoryEvent.Key.KeyPressedName == "Return" || categoryEvent.Key.KeyPressedName.Equals("KP_Enter"))
                {
                    OnListItemPressed(source);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the list's focused indices instead of using sender. A negative group or item index
        /// means nothing is focused, so no action is taken.
        /// </summary>
        private void OnListItemPressed(object sender)
        {
            AppsLogger.Log("");

            if (this.listHView == null) return;

            int groupIndex, itemIndex;
            this.listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex :" + groupIndex.ToString() + ",itemIndex:" + itemIndex.ToString());
            if (groupIndex < 0 || itemIndex < 0) return;

            DoClickAction(groupIndex, itemIndex);
        }

        /// <summary>
        /// This is the shared end point for clicks and Enter. The click path reaches it without an
        /// index check, so the negative-index guard below covers that path.
        /// </summary>
        private void DoClickAction(int categoryListGroupIndex, int categoryListItemIndex)
        {
            AppsLogger.Log("");

            if (categoryListGroupIndex < 0 || categoryListItemIndex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }

            FluxViewEx currentFocus = StoreFocusController.GetCurrentFocus();
            // The indices are written into the current focus view before the network check, so
            // they are updated even when the check stops the navigation.
            currentFocus.FocusWidgetGroupIndex = categoryListGroupIndex;
            currentFocus.FocusWidgetItemIndex = categoryListItemIndex;

            if (!NetWorkWrapper.CheckNetWork(currentFocus, true))
                return;

            // Yields null if the bridge is not a ListHBridge or if the entry is not a
            // ListItemModel; either case ends the action silently.
            ListItemModel itemData = (this.listHView.GetBridge() as ListHBridge)?.GetData(categoryListGroupIndex, categoryListItemIndex) as ListItemModel;
            if (itemData == null)
                return;

            LitJson.JsonData jData = new LitJson.JsonData();
            if (categoryItem.type == "CATEGORY")
            {
                // Percent-encodes ampersands for the KPI log, so "Kids & Family" becomes "Kids %26
                // Family".
                jData["title"] = Regex.Replace(itemData.MainText.ToString(), "&", "%26");
                // The position is 1-based: item index 0 is logged as "1".
                jData["grouptitleposition"] = (categoryListItemIndex + 1).ToString();
                // The row position shifts by one when the recommended-apps list has entries. For
                // example, listIndex 2 is logged as "3" in that case and as "2" when that list is
                // empty.
                if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                {
                    jData["categoryposition"] = (listIndex + 1).ToString();
                }
                else
                {
                    jData["categoryposition"] = listIndex.ToString();
                }
                AppsKPILogger.AddEventLog("GROUPCONTENTSCLICK", jData);
            }
            Flux.SAF.ViewInfo info = new Flux.SAF.ViewInfo();
            info.navigateViewInfo.ParentView = (Layout)CommonFunctions.GetRootParent();
            info.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();
            // Carries the focus and the clicked indices with the navigation as the data for the
            // current view.
            AppsViewInfo currentData = new AppsViewInfo();
            currentData.FocusWidget = StoreFocusController.GetFocus();
            currentData.FocusWidgetGroupIndex = categoryListGroupIndex;
            currentData.FocusWidgetItemIndex = categoryListItemIndex;
            AppsLogger.Log("category title: " + itemData.MainText);
            AppsLogger.Log("categoryId: " + itemData.Id);
            // The next view receives the item's Id as AppID, its MainText as Title and this row's
            // type.
            AppsViewInfo nextViewData = new AppsViewInfo()
            {
                AppID = itemData.Id,
                Title = itemData.MainText,
                CategoryType = categoryItem.type
            };
            info.currentViewInfo.Parameter = currentData;
            info.navigateViewInfo.Parameter = nextViewData;
            Router.GetInstance().Navigate("MainGroupView", info, null, null);
        }

        /// <summary>
        /// All items go into a single inner list that is appended as one group of dataList. The
        /// foreach casts each element, so an element that is not a ListItemModel throws
        /// InvalidCastException.
        /// </summary>
        private void CreateDataList(List<object> categoryCollection)
        {
            AppsLogger.Log("collection.Count = " + categoryCollection.Count.ToString());
            if (categoryCollection.Count <= 0)
            {
                return;
            }

            List<object> tempDataLists = new List<object>();

            foreach (ListItemModel eachData in categoryCollection)
            {
                tempDataLists.Add(eachData);
            }

            dataList.Add(tempDataLists);
        }

        /// <summary>
        /// One tile of the category row. It is created with a fixed template and reused across
        /// items through LoadItem and UnloadItem.
        /// </summary>
        public class MainCategoryListItemView : Tizen.TV.FLUX.Component.ImageTileBasic
        {
            public ListItemModel ItemData { get; set; }
            private Layout bgLayout = null;
            private TextBox appTitle = null;
            private TextBox subTitle = null;

            public TextBox TitleLabel
            {
                get { return this.appTitle; }
            }

            /// <summary>
            /// Set when no thumbnail was supplied and the default image was used instead.
            /// OnListItemFocusGained reads it to retry the image.
            /// </summary>
            public bool IsMainImageLoadFail = false;

            public MainCategoryListItemView() : base("C_ImageTileBasic_01")
            {
                AppsLogger.I("MainCategoryListItemView constructor");
                this.UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W, OSDDefines.MAIN_CATEGORY_ITEM_H);
                this.UnitPosition = new UnitPosition(0, 0);
                this.Focusable = true;
                this.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
            }

            /// <summary>
            /// Input that is not a ListItemModel is ignored. Otherwise the image is set first, then
            /// the text overlay.
            /// </summary>
            public void LoadItem(object data)
            {
                ListItemModel itemData = data as ListItemModel;
                if (itemData == null)
                    return;
                AppsLogger.Log("itemData.id = " + itemData.Id);
                AppsLogger.Log("itemData.MainText = " + itemData.MainText);
                UpdateMainImage(itemData);

                LoadBgLayout(itemData);
            }

            /// <summary>
            /// The first call builds the overlay and places it in the template element
            /// "AdditionalInfo2". Later calls only replace the text. A subtitle therefore appears
            /// on reuse only if one was created on the first load, and the title's size is not
            /// recomputed.
            /// </summary>
            private void LoadBgLayout(ListItemModel model)
            {
                if (this.bgLayout == null)
                {
                    bgLayout = new Layout(LayoutTypes.FlexibleLayout);
                    // The overlay is 5 units narrower than the tile. Together with the left
                    // padding of 2, this keeps the text inside the tile's edges.
                    bgLayout.UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W - 5, OSDDefines.MAIN_CATEGORY_ITEM_H);
                    bgLayout.PivotPoint = Position.PivotPointCenter;
                    bgLayout.ParentOrigin = Position.ParentOriginCenter;
                    bgLayout.PositionUsesPivotPoint = true;
                    bgLayout.BackgroundColor = Color.Transparent;
                    bgLayout.LayoutParam.Align = Aligns.HorizontalCenter;
                    bgLayout.LayoutParam.Padding.Left = 2;
                    bgLayout.LayoutParam.ItemGap = 1;

                    RenderMainText(model);
                    RenderSubText(model);

                    CommonFunctions.UpdateLayout(this.bgLayout);
                    ((Layout)this.GetElement("AdditionalInfo2")).Add(bgLayout);
                }
                else
                {
                    if (null != this.appTitle)
                    {
                        this.appTitle.Text = model.MainText;
                    }

                    if (null != this.subTitle)
                    {
                        this.subTitle.Text = model.SubText;
                    }

                    CommonFunctions.UpdateLayout(this.bgLayout);
                    AppsLogger.Log("Updated item = " + model.MainText);

                }
            }

            /// <summary>
            /// Builds the title only once. Without a subtitle, the title fills the whole tile
            /// height and is centred vertically.
            /// </summary>
            private void RenderMainText(ListItemModel model)
            {
                if (null != this.appTitle)
                    return;
                AppsLogger.Log("");

                appTitle = new TextBox("C_TextBoxMultiLine_01");

                appTitle.Text = model.MainText;
                appTitle.BackgroundColor = Color.Transparent;
                appTitle.UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W - 5, OSDDefines.MAIN_CATEGORY_ITEM_H);
                appTitle.VerticalAlign = VerticalAlignment.Center;

                if (model.SubText.Length > 0)
                {
                    // With a subtitle, the title's height is the larger of its measured height at
                    // the reduced width and half the tile height, and it is bottom-aligned so it
                    // sits above the subtitle. For example, with a tile height of 100, a measured
                    // 40 gives 50 and a measured 70 keeps 70.
                    int textHeight = CommonFunctions.GetTextHeightForWidth(model.MainText, OSDDefines.MAIN_CATEGORY_ITEM_W - 5, 40);
                    AppsLogger.Log("textHeight:" + textHeight.ToString());
                    appTitle.UnitSize = new UnitSize(OSDDefines.MAIN_CATEGORY_ITEM_W - 5, (textHeight > (OSDDefines.MAIN_CATEGORY_ITEM_H / 2) ? textHeight : (OSDDefines.MAIN_CATEGORY_ITEM_H / 2)));
                    appTitle.VerticalAlign = VerticalAlignment.Bottom;
                }

                appTitle.OverflowOption = 1;
                appTitle.PointSize = Constant.T40;
                appTitle.HorizontalAlign = HorizontalAlignment.Center;

                bgLayout.Add(appTitle);
            }

            /// <summary>
            /// Skipped when a subtitle already exists or the model has no subtitle text. Its height
            /// wraps the content, and it is top-aligned below the title.
            /// </summary>
            private void RenderSubText(ListItemModel model)
            {
                if (null != this.subTitle || model.SubText.Length<=0)
                    return;
                AppsLogger.Log("");

                subTitle = new TextBox("C_TextBoxMultiLine_01");

                subTitle.Text = model.SubText;
                subTitle.BackgroundColor = Color.Transparent;
                subTitle.UnitSizeWidth = OSDDefines.MAIN_CATEGORY_ITEM_W - 5;
                subTitle.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
                subTitle.PointSize = Constant.T20;
                subTitle.HorizontalAlign = HorizontalAlignment.Center;
                subTitle.VerticalAlign = VerticalAlignment.Top;
                bgLayout.Add(subTitle);
            }

            /// <summary>
            /// Resets the failure flag on every call. A null or empty thumbnail switches to the
            /// default image and sets the flag.
            /// </summary>
            private void UpdateMainImage(ListItemModel model)
            {
                IsMainImageLoadFail = false;
                string thumbnailPath;

                if (model.Thumbnail != null && model.Thumbnail.Length > 0)
                {
                    thumbnailPath = model.Thumbnail;
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                    IsMainImageLoadFail = true;
                }

                AppsLogger.Log("thumbnailPath = " + thumbnailPath);
                this.MainImageResourceURL = thumbnailPath;
            }

            /// <summary>
            /// A failed load swaps in the default image but does not set IsMainImageLoadFail.
            /// OnListItemFocusGained detects this case by comparing the current URL with the
            /// default.
            /// </summary>
            private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes type)
            {
                try
                {
                    AppsLogger.Log("loading status type = " + type.ToString());
                    if (type == ImageBox.LoadingStatusTypes.FAIL)
                    {
                        this.MainImageResourceURL = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone);
                    }
                }
                catch (Exception e)
                {
                    AppsLogger.Log("error message : " + e.Message);
                }
            }

            /// <summary>
            /// The handler is unhooked and the children are disposed only if the overlay was ever
            /// built. The tile itself is disposed in every case.
            /// </summary>
            public void UnloadItem()
            {
                if (bgLayout != null)
                {
                    this.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                    if (appTitle != null)
                        CommonFunctions.ComponentDispose(appTitle);
                    if (subTitle != null)
                        CommonFunctions.ComponentDispose(subTitle);
                    CommonFunctions.ComponentDispose(bgLayout);
                }
                Dispose();
            }

            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }


            /// <summary>
            /// On focus, the thumbnail is loaded again from ItemData if the tile shows the default
            /// image, whether that came from a missing thumbnail or from a failed load.
            /// </summary>
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("category item name : " + this.appTitle?.Text);
                if (IsMainImageLoadFail || this.MainImageResourceURL == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearNone))
                {
                    UpdateMainImage(this.ItemData);
                }
            }
        }
    }
}
