/*
 * Shows one horizontal row of genre cards and turns a selection into navigation to the group view.
 * The constructor names the row and subscribes to a genre refresh event. RenderListView copies the
 * inherited collection into a single group in dataList, hands it to a ListHBridge, and attaches
 * the row to the parent layout. Enter keys and "Execute" clicks both lead to DoClickAction. For
 * genre rows, DoClickAction logs a KPI event, then routes to "MainGroupView" with the focus
 * position and the chosen genre. The nested card view fills the image and title slots that its
 * presets build, and uses a default image when no thumbnail is usable.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.UIKit.ComponentEx;
using Tizen.TV.Service.Flux.SAF;

using _EventMediator = Tizen.TV.Service.Flux.SAF.EventMediator;
using _EventHandler = Tizen.TV.Service.Flux.SAF._EventHandler;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A row view built on MainListBaseView; dataList, collection, categoryItem, listIndex,
    /// listHView and parentLayout come from that base.
    /// </summary>
    class MainGenreListView : MainListBaseView
    {
        public MainGenreListView(string listname) : base()
        {
            AppsLogger.Log("MainGenreListView ListName = " + listname);
            // Clears the shared dataList so CreateDataList later adds exactly one group at index
            // 0.
            this.dataList.Clear();
            this.ListName = listname;
            // Subscribes by event name through the mediator; OnRefreshGenrelist receives the event
            // payload as an object.
            _EventMediator.On("EVENT_REFRESH_GROUP_GENRE_LIST", this.OnRefreshGenrelist);
        }
        /// <summary>
        /// CreateDataList must run before the bridge is built, because the bridge takes dataList as
        /// its data source.
        /// </summary>
        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("");
            this.listHView = new ListHEx(CommonDefines.LinearType.eLinearMainGenre, "P_ListH_01");
            this.listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            this.listHView.UnitSizeHeight = OSDDefines.MAIN_GENRE_LIST_H;
            this.listHView.Name = this.ListName;

            this.CreateDataList(collection);

            // Registers the preset under the name that MainGenreListItemView uses by default, so
            // cards built from that name get the image and text slots.
            PresetManager.RegisterPreset("C_HorizontalCard_01", typeof(MainGenreListItemView.HorizontalCardPreset));
            AppsLogger.Log("set bridge");
            ListHBridge bridge = new ListHBridge(this.dataList, CommonDefines.LinearType.eLinearMainGenre, title, listIndex, this.ListName);
            this.listHView.SetBridge(bridge);
            AppsLogger.Log("GetItemCount : " + collection.Count.ToString() + ",sss : " + collection.Count.ToString());
            // Stores the item count as text, for example "5" for five items; an empty collection
            // gives "0".
            ListItemCount = collection.Count.ToString();
            // Enter keys arrive through KeyEvent and clicks through ItemClickEvent; both end in
            // DoClickAction.
            this.listHView.KeyEvent += this.OnListKeyEvent;
            this.ListHView.ItemClickEvent += this.OnListItemClickEvent;
            this.parentLayout.Add(this.listHView);
            this.listHView.UpdateLayout();
            AppsLogger.Log("end");
        }

        /// <summary>
        /// Rebinds the list data only when this row's category is "GENRE" and the payload string is
        /// also "GENRE"; any other payload, or a non-string that becomes null, only relayouts.
        /// </summary>
        private void OnRefreshGenrelist(object obj)
        {
            string type = obj as string;
            AppsLogger.Log("OnRefreshGenrelist type = " + type + ",this.categoryItem.type = " + this.categoryItem.type);
            if (this.categoryItem.type == "GENRE" && this.categoryItem.type == type)
            {
                AppsLogger.Log("Refresh Genre list.");
                this.listHView.BindProperty(ListHEx.BindPropertyType.DATA_LIST, MainCategoryIDManager.Instance, "GenreDataList");
            }

            // Runs whatever the payload was, so every refresh event relayouts this row.
            this.listHView.UpdateLayout();
        }

        /// <summary>
        /// Exceptions thrown during the click action are logged and swallowed, so a bad click
        /// cannot stop event dispatch.
        /// </summary>
        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs genreEvent)
        {
            try
            {
                AppsLogger.Log(" OnListItemClickEvent type : " + genreEvent.Type);
                // Other click types are ignored; only "Execute" triggers navigation.
                if (genreEvent.Type == "Execute")
                {
                    this.DoClickAction(genreEvent.GroupIndex, genreEvent.ItemIndex);
                }
            }
            catch(Exception ex)
            {
                AppsLogger.Log("Exception : " + ex.ToString());
            }

        }

        private bool OnListKeyEvent(object source, View.KeyEventArgs genreEvent)
        {
            AppsLogger.Log("source :" + source);

            // Acts on key release only, so a key press followed by release triggers one action,
            // not two.
            if (genreEvent.Key.State == Key.StateType.Up)
            {
                // Both the main Return key and the keypad Enter select the focused card; returning
                // true marks the key as consumed.
                if (genreEvent.Key.KeyPressedName == "Return" || genreEvent.Key.KeyPressedName.Equals("KP_Enter"))
                {
                    OnListItemPressed(source);
                    return true;
                }
            }
            return false;
        }
        private void OnListItemPressed(object sender)
        {
            AppsLogger.Log("");
            if (this.listHView == null)
            {
                return;
            }
            // GetFocusedItemIndex assigns both out values; the negative check below covers the
            // case of no focused item.
            int groupIndex, itemIndex = -1;
            this.listHView.GetFocusedItemIndex(out groupIndex, out itemIndex);
            AppsLogger.Log("groupIndex :" + groupIndex + ",itemIndex:" + itemIndex);
            if (groupIndex < 0 || itemIndex < 0)
            {
                return;
            }
            DoClickAction(groupIndex, itemIndex);
        }
        /// <summary>
        /// Shared by clicks and Enter keys; either negative index stops the action before focus or
        /// network state is touched.
        /// </summary>
        private void DoClickAction(int genreListGroupIndex, int genreListItemIndex)
        {

            AppsLogger.Log("Groupindex:" + genreListGroupIndex + ", Itemindex:" + genreListItemIndex);
            if (genreListGroupIndex < 0 || genreListItemIndex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }
            // Stores the chosen indices on the current focus view before the network check, which
            // receives that view.
            FluxViewEx currentFocusView = StoreFocusController.GetCurrentFocus();
            currentFocusView.FocusWidgetGroupIndex = genreListGroupIndex;
            currentFocusView.FocusWidgetItemIndex = genreListItemIndex;

            // When CheckNetWork returns false, the action stops here.
            if (!NetWorkWrapper.CheckNetWork(currentFocusView, true))
            {
                return;
            }

            // A missing bridge, an empty cell, or data of another type all yield null, and the
            // action stops.
            var data = (this.listHView.GetBridge() as ListHBridge)?.GetData(genreListGroupIndex, genreListItemIndex) as ListItemModel;
            if (data == null) return;

            JsonData json = new JsonData();
            if (this.categoryItem.type == "GENRE")
            {
                json["genrename"] = data.MainText;
                // The reported position is shifted by one when the recommended apps list has
                // entries: with listIndex 2 it logs "3", and with an empty list it logs "2".
                if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
                    json["categoryposition"] = (listIndex + 1).ToString();
                else
                    json["categoryposition"] = listIndex.ToString();
                AppsKPILogger.AddEventLog("GENRECLICK", json);
            }

            // currentViewInfo records the focused widget and indices of this row, while
            // navigateViewInfo carries the root parent and the genre parameters for the target
            // view.
            ViewInfo viewInfo = new ViewInfo();
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.currentViewInfo.FocusWidget = StoreFocusController.GetFocus();

            AppsViewInfo info = new AppsViewInfo();
            info.FocusWidget = StoreFocusController.GetFocus();
            info.FocusWidgetGroupIndex = genreListGroupIndex;
            info.FocusWidgetItemIndex = genreListItemIndex;

            AppsLogger.Log("genre title: " + data.MainText);
            AppsLogger.Log("genre Id: " + data.Id);

            // The genre's Id goes in the AppID field, with its title and this row's category type.
            AppsViewInfo GonreInfo = new AppsViewInfo();
            GonreInfo.AppID = data.Id;
            GonreInfo.Title = data.MainText;
            GonreInfo.CategoryType = this.categoryItem.type;

            viewInfo.currentViewInfo.Parameter = info;
            viewInfo.navigateViewInfo.Parameter = GonreInfo;

            Router.GetInstance().Navigate("MainGroupView", viewInfo);

        }

        /* just creat a sigle List */
        private void CreateDataList(List<object> genreCollection)
        {
            AppsLogger.Log("collection.Count = " + genreCollection.Count.ToString());
            // An empty collection adds no group, so the bridge receives an empty dataList.
            if (genreCollection.Count <= 0)
                return;
            var categoryList = new List<object>();
            // Each element is cast to ListItemModel by the foreach, so an element of another type
            // throws InvalidCastException.
            foreach (ListItemModel appItemData in genreCollection)
            {
                categoryList.Add(appItemData);
            }
            // All items form one group, which is why group index 0 is the only valid one for this
            // row.
            this.dataList.Add(categoryList);
        }

        /// <summary>
        /// A rounded card whose image and title are found by element keys that CardCustomPresetBase
        /// defines.
        /// </summary>
        public class MainGenreListItemView : RoundedCard
        {

            public MainGenreListItemView(string preset = "C_HorizontalCard_01")
                : base(preset, 2)
            {

                AppsLogger.Log("");
                UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_ITEM_W, OSDDefines.MAIN_GENRE_ITEM_H);
                UnitPosition = new UnitPosition(0, 0);
                Focusable = true;
                ThemeColor["PlaneColorInternal"].ColorPreset = OSDDefines.BACKGROUND_COLOR_PRESET_220;

                try
                {
                    // If the device query throws, the exception is logged and RoundCornerEnabled
                    // keeps its prior value.
                    if (DeviceInfo.Instance.IsRoundCornerSupport())
                    {
                        RoundCornerEnabled = true;
                    }
                    else
                    {
                        RoundCornerEnabled = false;
                    }
                }
                catch (Exception ex)
                {
                    AppsLogger.Log("Exception = " + ex.Message);
                }

                AppsLogger.Log("MainGenreListItemView constructor end");

            }

            /// <summary>
            /// Set by LoadItem and reused by the focus handler to reload the image.
            /// </summary>
            public ListItemModel ItemData { get; set; }

            /*Loads the provided data into the item.*/
            public void LoadItem(object data)
            {
                // Data that is not a ListItemModel leaves the card unchanged.
                var itemData = data as ListItemModel;
                if (itemData == null) return;
                this.ItemData = itemData;
                AppsLogger.Log("itemData.id = " + itemData.Id);
                AppsLogger.Log("itemData.MainText = " + itemData.MainText);

                this.UpdateMainImage(itemData);

                // "1-2-2-1" is the key of the title TextBox added in CardCustomPresetBase; if it
                // is missing, the title is skipped.
                var title = GetElement("1-2-2-1") as TextBox;
                if (title != null)
                {
                    title.Text = itemData.MainText;
                }
                AppsLogger.Log("LoadItem end");
            }

            /// <summary>
            /// True when the card shows the default image because the thumbnail was empty; a later
            /// load failure does not set it.
            /// </summary>
            public bool IsMainImageLoadFail = false;
            public ImageBox imgage;

            private void UpdateMainImage(ListItemModel model)
            {
                // Reset on each call so a card reused with a valid thumbnail drops the earlier
                // fallback state.
                this.IsMainImageLoadFail = false;
                string thumbnailPath;
                // Both a null and an empty thumbnail select the genre default image.
                if (model.Thumbnail != null && model.Thumbnail.Length > 0)
                {
                    thumbnailPath = model.Thumbnail;
                }
                else
                {
                    thumbnailPath = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearMainGenre);
                    IsMainImageLoadFail = true;
                }
                AppsLogger.Log("thumbnailPath = " + thumbnailPath);
                // "1-2-1" is the key of the ImageBox added in CardCustomPresetBase.
                imgage = GetElement("1-2-1") as ImageBox;
                if (imgage != null)
                {
                    imgage.ResourceUrl = thumbnailPath;
                    // The handler is added on each call, including the reloads done from
                    // OnListItemFocusGained.
                    imgage.ResourceReady += OnResourceReady;
                }
            }

            private void OnResourceReady(object sender, ImageBox.ResourceReadyEventArgs e)
            {
                AppsLogger.Log("OnResourceReady");
                ImageBox imageView = sender as ImageBox;
                if (imageView == null) return;

                // On a failed load, only the URL is switched to the default image; the focus
                // handler then sees that URL and tries the model thumbnail again.
                if (imageView.LoadingStatus == ImageBox.LoadingStatusTypes.FAILED)
                {
                    imageView.ResourceUrl = CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearMainGenre);
                    AppsLogger.Log("imageView.ResourceUrl : " + imageView.ResourceUrl);
                }
            }


            public void OnListItemFocusLost(object sender)
            {
                AppsLogger.Log("");
            }
            public void OnListItemFocusGained(object sender)
            {
                AppsLogger.Log("OnListItemFocusGained :");
                AppsLogger.Log("thumbnail = " + ItemData.Thumbnail);
                // Reloads whenever the card shows the default image, whether from an empty
                // thumbnail or a failed load.
                if (this.IsMainImageLoadFail || imgage.ResourceUrl == CommonFunctions.GetDefaultImg(CommonDefines.LinearType.eLinearMainGenre))
                {
                    UpdateMainImage(ItemData);
                }
            }

            /// <summary>
            /// Detaches the ResourceReady handler before disposing, so a late image event does not
            /// reach a disposed card.
            /// </summary>
            public void UnloadItem()
            {
                if (imgage != null)
                {
                    imgage.ResourceReady -= OnResourceReady;
                }
                this.Dispose();
            }

            /// <summary>
            /// The base constructor runs first and adds the image and text slots; this one then
            /// adds the "1-2" layout that shares their key prefix.
            /// </summary>
            public class HorizontalCardPreset : CardCustomPresetBase
            {
                public HorizontalCardPreset() : base()
                {
                    // Centres the layout on its parent, with a left padding of 2 and a gap of 2
                    // between items.
                    Layout layout = new Layout(LayoutTypes.HORIZONTAL)
                    {
                        UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_ITEM_W, OSDDefines.MAIN_GENRE_ITEM_H),
                        PivotPoint = Position.PivotPointCenter,
                        ParentOrigin = Position.ParentOriginCenter,
                        PositionUsesPivotPoint = true,
                        LayoutParam =
                        {
                            Align = Aligns.CENTER,
                            Padding =
                            {
                                Left = 2
                            },
                            ItemGap = 2
                        }
                    };
                    AddToElementTree("1-2", layout);
                }
            }

            /// <summary>
            /// Defines the element keys that LoadItem and UpdateMainImage look up; renaming any key
            /// breaks those lookups.
            /// </summary>
            public class CardCustomPresetBase : CardPresetBase
            {
                public CardCustomPresetBase() : base()
                {
                    // CENTER_CROP fills the image area and crops whatever overflows, instead of
                    // letting the picture distort.
                    ImageBox imagebox_1_1 = new ImageBox()
                    {
                        UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_IMAGE_W, OSDDefines.MAIN_GENRE_IMAGE_H),
                        ScaleType = ImageBox.ScaleTypes.CENTER_CROP,
                    };

                    // Dims the image to 65% opacity while pressed and restores full opacity in the
                    // basic state.
                    imagebox_1_1.UpdateStateProperty(StateUtility.Pressed, "Opacity", 0.65f);
                    imagebox_1_1.UpdateStateProperty(StateUtility.Basic, "Opacity", 1f);
                    AddToElementTree("1-2-1", imagebox_1_1);

                    Layout layout_1_2 = new Layout(LayoutTypes.HORIZONTAL)
                    {
                        UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_TEXT_W, OSDDefines.MAIN_GENRE_TEXT_H),
                        LayoutParam =
                        {
                            Padding =
                            {
                                Left = 0,
                                Right = 2,
                            }
                        }
                    };
                    AddToElementTree("1-2-2", layout_1_2);

                    // Starts empty until LoadItem sets the genre name; long names scroll as a
                    // marquee instead of wrapping.
                    TextBox textBox = new TextBox("C_TextBoxSingleLine_01")
                    {
                        Text = "",
                        UnitSize = new UnitSize(OSDDefines.MAIN_GENRE_TEXT_W, OSDDefines.MAIN_GENRE_TEXT_H),
                        OverflowOption = TextBox.OverflowMode.MARQUEE,
                        PointSize = Constant.T28,
                        TextWeight = OSDDefines.FONT_TYPE_600
                    };
                    AddToElementTree("1-2-2-1", textBox);

                }
            }

        }
    }
}
