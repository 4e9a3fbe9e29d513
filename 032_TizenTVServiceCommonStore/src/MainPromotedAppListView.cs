/*
 * Shows the promoted apps row of the main store view as a horizontal list. Its first group holds
 * recommended apps and an optional second group holds basic apps. An Enter press or an Execute
 * click on a tile becomes a KPI log entry, followed by the shared item-click operation. The
 * constructor fetches the main view model and subscribes to add and remove events that edit the
 * second group in place; these handlers and the key and click handlers only act once
 * RenderListView has built listHView. The nested item view loads each tile's title and image, and
 * retries a failed image when the tile gains focus.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.ListBase;
using Tizen.TV.System;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using static Tizen.Applications.PackageManager;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.CommonStore;


namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Relies on ListName, parentLayout, listHView, listIndex and categoryItem from
    /// MainListBaseView; this class fills the first three and only reads the last two.
    /// </summary>
    internal class MainPromotedAppListView : MainListBaseView
    {
        /// <summary>
        /// Resolved once in the constructor; RenderListView reads its promoted data list and binds
        /// to its PromotedAppDataList property, so a view model must be registered under "MainView"
        /// before the list is rendered.
        /// </summary>
        private MainViewModel mainViewModel = null;

        public MainPromotedAppListView(Layout parent, string listname)
        {
            AppsLogger.Log("promoted list ListName = " + listname);
            ListName = listname;
            parentLayout = parent;

            mainViewModel = ViewModelContainer.GetViewModel("MainView") as MainViewModel;

            // Subscriptions are made before any list exists; both handlers return early while
            // listHView is still null.
            EventMediator.On("EVENT_ADD_BASIC_APP_ITEM", AddBasicAppItem);
            EventMediator.On("EVENT_REMOVE_BASIC_APP_ITEM", RemoveBasicAppItem);
        }

        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("list title : " + title);

            // - P_ListH_01
            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainPromotedApps, "P_ListH_01");
            listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SiblingsAlongWithOrigin;
            listHView.UnitSizeHeight = OSDDefines.MAIN_PROMOTED_LIST_H;
            listHView.Name = ListName; // recomment or other

            // The initial data comes from the view model, and the DATA_LIST binding below ties the
            // list to its PromotedAppDataList property afterwards.
            listHView.DataList = mainViewModel.CreatePromotedAppDataList();
            listHView.CreateBridge(title, listIndex, ListName);

            listHView.BindCollection(RecommendedAppsCollection.Instance);
            listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, mainViewModel, "PromotedAppDataList");

            // Enter keys arrive through KeyEvent and Execute clicks through ItemClickEvent; both
            // paths end in DoClickAction.
            listHView.KeyEvent += OnKeyPressed;

            listHView.ItemClickEvent += OnListItemClickEvent;

            parentLayout.Add(listHView);

            // Stored as a string, and null rather than "0" when the recommended collection returns
            // no data list.
            ListItemCount = RecommendedAppsCollection.Instance.GetDataList()?.Count.ToString();

            listHView.UpdateLayout();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Puts focus on the first item of the first group, but only while the main view is the
        /// current view, so focus is not moved inside a list that is not shown.
        /// </summary>
        void OnResetListFocus(object obj)
        {
            AppsLogger.Log("CurrentView:"+CommonFunctions.GetCurrentViewName());
            if (listHView != null && "MainView" == CommonFunctions.GetCurrentViewName())
            {
                StoreFocusController.SetListFocus(listHView, 0, 0);
            }
        }

        /// <summary>
        /// Expects a boxed int, and the cast throws for any other payload; focus moves to that
        /// index in group 0, again only while the main view is current.
        /// </summary>
        void OnResetFocusForDownloadingModelRemoved(object para)
        {
            // get removed modle index
            int itemIndex = (int)para;

            AppsLogger.Log("itemIndex:"+itemIndex.ToString());
            if (listHView != null && "MainView" == CommonFunctions.GetCurrentViewName())
            {
                StoreFocusController.SetListFocus(listHView, 0, itemIndex);
            }
        }

        /// <summary>
        /// Event types other than "Execute" are only logged; exceptions from the click path are
        /// logged and swallowed so they do not escape into the list's event dispatch.
        /// </summary>
        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs ev)
        {
            try
            {
                AppsLogger.Log("OnListItemClickEvent type : " + ev.Type);

                if (ev.Type == "Execute")
                {
                    AppsLogger.Log("GroupIndex: " + ev.GroupIndex.ToString() + ",ItemIndex: " + ev.ItemIndex.ToString());
                    DoClickAction(ev.GroupIndex, ev.ItemIndex);
                }
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString());
            }
        }

        /// <summary>
        /// Acts on key release only, so one press fires once. Return or KP_Enter returns true to
        /// mark the key as handled, and every other key returns false.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs ev)
        {
            bool hasKey = false;
            AppsLogger.Log("ev.Key.KeyPressedName = " + ev.Key.KeyPressedName);

            if (ev.Key.State == Key.StateType.Up)
            {
                if (ev.Key.KeyPressedName == "Return" || ev.Key.KeyPressedName.Equals("KP_Enter"))
                {
                    OnListItemPressed(source);
                    hasKey = true;
                }
            }
            return hasKey;
        }

        /// <summary>
        /// The sender is not used: the indexes come from the list's current focus, and an item
        /// index of -1 is treated as an empty list.
        /// </summary>
        private void OnListItemPressed(object sender)
        {
            try
            {
                AppsLogger.Log("");

                listHView.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                AppsLogger.Log("Focused Index = " + itemIndex.ToString());

                // It means list is empty.
                if (itemIndex == -1)
                {
                    AppsLogger.Log("Focused Index == -1");
                    return;
                }

                DoClickAction(groupIndex, itemIndex);
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Do list item click action according currently focused item.
        /// </summary>
        private void DoClickAction(int promoteGroupindex, int promoteItemindex)
        {

            AppsLogger.Log("Groupindex:" + promoteGroupindex.ToString() + ", Itemindex:" + promoteItemindex.ToString());

            // Negative indexes are rejected before the bridge is touched.
            if (promoteGroupindex < 0 || promoteItemindex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }
            // A missing bridge and a non-ListItemModel entry both give null here, which ends the
            // click.
            ListItemModel itemData = (listHView.GetBridge() as ListHBridge)?.GetData(promoteGroupindex, promoteItemindex) as ListItemModel;
            AppsLogger.Log("groupindex :" + promoteGroupindex.ToString() + " itemindex : " + promoteItemindex.ToString());

            if (itemData == null)
            {
                AppsLogger.Log("model data is null, just return.");
                return;
            }
            LitJson.JsonData jd = new LitJson.JsonData();
            jd["appid"] = itemData.Id;

            // Positions are 1-based, so item index 2 is logged as "3"; a beta test app in group 1
            // is logged with position "0" instead.
            if (promoteGroupindex == 1 && BetaTestDataManager.Instance.IsBetaTestApp(itemData.Id))
            {
                AppsLogger.Log("Set 0 to appposition for BetaTest app.");
                jd["appposition"] = "0";
            }
            else
            {
                jd["appposition"] = (promoteItemindex + 1).ToString();
            }

            // Group 0 takes its category name from the base class's categoryItem, and group 1 from
            // the basic apps title; any other group index is logged without a category name.
            if (promoteGroupindex == 0)
            {
                jd["categoryname"] = categoryItem.title;
            }
            if(promoteGroupindex == 1)
            {
                jd["categoryname"] = BasicAppsCollection.Instance.BasicAppsTitle;
            }
            // The row's listIndex plus one, so listIndex 0 is logged as "1".
            jd["categoryposition"] = (listIndex+1).ToString();
            AppsKPILogger.AddEventLog("APPLISTCLICK", jd);

            // The KPI event is added before the click operation runs, so it is recorded even if
            // that operation fails.
            CommonOperation.ClickMyAppsItem(listHView, itemData, promoteGroupindex, promoteItemindex);
        }

        /// <summary>
        /// Handles EVENT_ADD_BASIC_APP_ITEM; payloads that are not a ListItemModel are ignored, as
        /// are events that arrive before the list is rendered.
        /// </summary>
        void AddBasicAppItem(object obj)
        {
            AppsLogger.Log("");
            ListItemModel mItemData = obj as ListItemModel;

            if (listHView == null || mItemData == null)
            {
                AppsLogger.Log("MainPromotedAppList doesn't exit");
                return;
            }

            ListHBridge bridge = listHView.GetBridge() as ListHBridge;
            if (bridge != null)
            {
                int groupCnt = bridge.GetGroupCount();
                AppsLogger.Log("groupCnt:"+groupCnt.ToString());
                // With a single group there is no basic apps group to add to, so the item is
                // dropped.
                if (groupCnt == 1)
                {
                    // only one group(recomment)
                    AppsLogger.Log("only one group(recomment)");
                    return;
                }
                bridge.InsertData(1, mItemData, 0);
            }
        }

        /// <summary>
        /// Handles EVENT_REMOVE_BASIC_APP_ITEM with the same guards as AddBasicAppItem, then
        /// removes the entry in group 1 whose Id equals the payload's Id.
        /// </summary>
        void RemoveBasicAppItem(object obj)
        {
            AppsLogger.Log("");
            ListItemModel mItemData = obj as ListItemModel;

            if (listHView == null || mItemData == null)
            {
                AppsLogger.Log("MainPromotedAppList doesn't exit");
                return;
            }

            ListHBridge bridge = listHView.GetBridge() as ListHBridge;
            if (bridge != null)
            {
                int groupCnt = bridge.GetGroupCount();
                AppsLogger.Log("groupCnt:"+groupCnt.ToString());
                if (groupCnt == 1)
                {
                    // only one group(recomment)
                    AppsLogger.Log("only one group(recomment)");
                    return;
                }

                List<List<object>> data = bridge.GetAllData();
                // data[1] is read next, so an empty result has to stop here.
                if (data.Count == 0)
                {

                    return;
                }

                List<Object> AppList = data[1];
                if (AppList == null || AppList.Count <= 0)
                {
                    return;
                }

                AppsLogger.Log("data.Count : " + data.Count + ",data[1].Count : " + data[1]?.Count);
                int i = 0;
                // Linear scan by Id. The break stops after the first match, so a duplicate Id
                // stays in the list, and no match leaves the list unchanged.
                for (i = 0; i < AppList.Count; i++)
                {
                    ListItemModel item = AppList[i] as ListItemModel;
                    if (item != null
                        && mItemData.Id == item.Id)
                    {
                        AppsLogger.Log("Find index = " + i.ToString());
                        bridge.RemoveData(1, i, 1);
                        break;
                    }
                }
            }
        }


        /// <summary>
        /// Tile for one promoted app, built on the download variant of the image tile, with the
        /// fixed promoted item size, and focusable so the list can move focus onto it.
        /// </summary>
        public class MainPromotedAppListItemView : AppImageTileBasicView
        {
            string appTitle;

            // Purpose : Create and initialze item control.
            public MainPromotedAppListItemView() : base(BasicItemType.Type_C_ImageTileBasic_01_Download)
            {
                AppsLogger.I("MainPromotedAppListItemView constructor");
                UnitSize = new Tizen.TV.FLUX.UnitSize(OSDDefines.MAIN_PROMOTED_ITEM_W, OSDDefines.MAIN_PROMOTED_ITEM_H);
                UnitPosition = new Tizen.TV.FLUX.UnitPosition(0, 0);
                Focusable = true;
            }
            // Purpose : Load item with data.
            public void LoadItem(object data)
            {
                // Data that is not a ListItemModel leaves the tile untouched.
                if (!(data is ListItemModel itemData))
                {
                    return;
                }
                AppsLogger.Log("itemData.id = " + itemData.Id);

                // A null Id only skips SetAppID; the title and image are still updated.
                if (itemData.Id != null)
                {
                    SetAppID(itemData.Id);
                }

                // Kept only for the focus-gain log.
                this.appTitle = itemData.MainText;

                UpdateMainImage(itemData);

                // for debug
                if (listIndex == 0 && groupIndex == 0 && itemIndex == 0)
                {
                    AppsLogger.Log("first item render complete!");
                    HWCLog.LogCheck("PERFORMANCE HWC LOG - first item render complete!");
                }
            }
            // Purpose : finalize item and dispose allocated resource.
            public override void UnloadItem()
            {
                this.DestroyView();
            }

            // Update main image.(Thumbnail for Apps)
            private void UpdateMainImage(ListItemModel obj)
            {
                // Resets the failure flag so that a retry from OnListItemFocusGained starts clean.
                IsMainImageLoadFail = false;
                MainImageResourceURL = "";

                string resourceUrl = "";
                string thumbnailUrl = "";

                AppsLogger.Log("model.AppIconUrl : " + appModel.AppIconUrl + ", obj.Icon :" + obj.Icon);
                // When user accesses detail page of installed app, change bg image to installed icon path.
                // If user returns from detailpage of installed app, change bg image to url.                
                if (appModel.AppIconUrl == "")
                {
                    // When user accesses recommended list, change bg image to cache path.
                    string iconUrl = CommonFunctions.GetReplacedThumbnailUrl(CommonDefines.ThumbnailType.eRecommendedIcon, obj?.Icon);
                    if (string.IsNullOrEmpty(thumbnailUrl))
                    {
                        resourceUrl = iconUrl;
                    }
                    else
                    {
                        resourceUrl = thumbnailUrl;
                    }
                }
                else
                {
                    AppsLogger.Log("It's installed app,  use local app icon url.");
                    resourceUrl = appModel.AppIconUrl;
                }

                // Without the MainImage element the load is flagged as failed, so the next focus
                // gain tries again.
                ImageBox imgbox = this.GetElement("MainImage") as ImageBox;
                if(imgbox == null)
                {
                    AppsLogger.Log("create failed,  just return.");
                    IsMainImageLoadFail = true;
                    return;
                }
                // Only the first tile that has a local icon while AppController.IsFristThumbnail
                // is set loads synchronously. Clearing the flag makes every later tile load
                // asynchronously, while tiles without an icon load asynchronously and leave the
                // flag set.
                if (AppController.IsFristThumbnail)
                {
                    if (!string.IsNullOrEmpty(thumbnailUrl) || !string.IsNullOrEmpty(appModel.AppIconUrl))
                    {
                        AppsLogger.Log("First thumbnail and cache exist, handle it as sync loading.");
                        AppController.IsFristThumbnail = false;
                        imgbox.SynchronousLoading = true; // sync
                    }
                    else
                    {
                        AppsLogger.Log("Not first thumbnail or cache is not exist, handle it as async loading.");
                        imgbox.SynchronousLoading = false; // async
                    }
                }
                else
                {
                    AppsLogger.Log("Not first thumbnail or cache is not exist, handle it as async loading.");
                    imgbox.SynchronousLoading = false; // async
                }
                imgbox.ResourceUrl = resourceUrl;
                AppsLogger.Log("ResourceUrl : " + resourceUrl);
                // A MainImageResourceURL containing "images/1080/" also counts as a failed load,
                // which triggers a retry on focus gain.
                if (MainImageResourceURL.IndexOf("images/1080/") != -1)
                {
                    IsMainImageLoadFail = true;
                }
            }

            /// <summary>
            /// This function is called when list item lost focus.
            /// </summary>
            /// <param name="sender"></param>
            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }

            /// <summary>
            /// This function is called when list item got focus.
            /// </summary>
            /// <param name="sender"></param>
            public void OnListItemFocusGained(object sender)
            {

                AppsLogger.Log("appitem's title :"+appTitle);

                if (IsMainImageLoadFail)
                {
                    UpdateMainImage(ItemData);
                }
            }
        }
    } 
}
