/*
 * Shows a horizontally looping account list in front of a frosted blur panel whose width follows
 * the number of items, and attaches an AccountMenu to the focused tile while input comes from the
 * remote. CreateViews stacks the blur layouts and the list inside one absolute layout, and each
 * insert, remove or relayout callback re-runs ShowFocusedItemMenu and UpdateBlurView so the menu
 * and the panel width stay in step with the list. The needToFocusToMenu flag is shared by the Down
 * key handler, TrySetFocus, the menu's return callback and ListFocusChange, and decides whether
 * focus moves on into the menu once the list is focused. An input device change to something other
 * than the remote key drops the menu.
 */
using System;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using static Tizen.TV.FLUX.Component.Extension.NList;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>Account list layer View of EdenView</summary>
    internal class AccountNListLayerView : NListBaseLayerView
    {
        /// <summary>
        /// Layer type string that GetLayerType returns.
        /// </summary>
        public static readonly string TYPE = "accountlist";
        private static UnitSize itemSize = new UnitSize(21, 27);
        private AccountMenu menu = null;
        private Layout baseAccountListLayout = null;
        private Layout blurViewBGLayout = null;
        private Layout blurViewWrapperLayout = null;
        private BlurView blurView = null;
        /// <summary>
        /// Set by a Down key press. Cleared when the menu hands focus back or the list focus moves
        /// to a valid item. While it is set, an auto-focus request also pushes focus into the menu.
        /// </summary>
        private bool needToFocusToMenu = false;

        /// <summary>
        /// AccountNListLayerView constructor
        /// </summary>
        /// <param name="vm">MultiLayerViewModel</param>
        public AccountNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            // Serial is appended so that each instance gets its own tag.
            tag = "Accountlist_" + Serial;
        }

        /// <summary>
        /// Alloc AccountNListLayerView
        /// </summary>
        /// <param name="vm">MultiLayerViewModel</param>
        /// <param name="description">View description</param>
        /// <returns>AccountNListLayerView</returns>
        public static new LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC();
            return new AccountNListLayerView(vm);
        }

        #region Create Layer
        /// <summary>
        /// Create Views for AccountNListLayerView
        /// </summary>
        /// <param name="parent">parent view</param>
        public override void CreateViews(Object parent)
        {
            // Base setup runs first, because parentLayout, which layerBg joins next, is not
            // assigned in this class.
            base.CreateViews(parent);
            // Absolute layout, so the blur background and the list layout added below overlap at
            // the same origin instead of being placed one after the other.
            layerBg = new Layout(LayoutTypes.ABSOLUTE) { Name = "layerBg" };
            layerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            layerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.WrapContent;
            layerBg.UnitSizeHeight = StyleData.LayerHeight;
            layerBg.LayoutParam.ItemGap = 0;
            parentLayout.Add(layerBg);

            blurViewBGLayout = new Layout(LayoutTypes.HORIZONTAL) { Name = "blurViewBGLayout" };
            blurViewBGLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            blurViewBGLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            blurViewBGLayout.LayoutParam.ItemGap = 0;
            layerBg.Add(blurViewBGLayout);

            // Fixed unit size so that UpdateBlurView can set the width from GetBlurWidth instead
            // of letting it fill the parent.
            blurViewWrapperLayout = new Layout(LayoutTypes.HORIZONTAL) { Name = "blurViewWrapperLayout" };
            blurViewWrapperLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedInUnitSize;
            blurViewWrapperLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedInUnitSize;
            blurViewWrapperLayout.LayoutParam.ItemGap = 0;
            blurViewBGLayout.Add(blurViewWrapperLayout);

            baseAccountListLayout = new Layout(LayoutTypes.VERTICAL) { Name = "baseAccountListLayout" };
            baseAccountListLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            baseAccountListLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            baseAccountListLayout.LayoutParam.ItemGap = 0;
            layerBg.Add(baseAccountListLayout);

            // Padding is ListLeftPadding on both sides, ListTopPadding on top and none at the
            // bottom. GetBlurWidth counts the side padding twice to match this.
            baseList = new FSNList(bridge, LoopMode.Loop)
            {
                Name = LogTag + ".accountlist",
                UnitSizeHeight = StyleData.LayerHeight,
                GroupUnitGap = StyleData.GroupGap,
                ColumnUnitGap = StyleData.ItemGap,
                TitleUnitGap = 0,
                IsItemForFastScroll = true,
                UnitPadding = new Extents((ushort)StyleData.ListLeftPadding, (ushort)StyleData.ListLeftPadding, (ushort)StyleData.ListTopPadding, 0),
            };
            baseList.LayoutParam.ExpandWidthToUIArea = true;
            baseList.ItemFocusScaleValue = StyleData.FocusedScale;
            baseList.ItemEditModeSelectedScale = StyleData.SelectedScale;
            baseList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // Widens the clipping region by a fixed 16 units above and below the list.
            baseList.ExpandingClippingArea = new ClippingArea()
            {
                ExpandingType = "Fixed",
                ClippingUnitArea = new Extents(0, 0, 16, 16)
            };
            baseList.ItemClickEvent += OnItemClickEvent;
            baseList.ListEvent += OnListEvent;
            baseList.KeyEvent += OnKeyEvent;
            baseAccountListLayout.Add(baseList);

            // Removed again in OnDestroy.
            Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged += InputDeviceChanged;
            // Update the bgLayer layout size
            layerBg.UpdateLayout();
            baseAccountListLayout.UpdateLayout();
            blurViewBGLayout.UpdateLayout();
            // Runs after the layout updates so the blur view is created inside an already sized
            // tree.
            UpdateBlurView();
            baseList.CreateListVisibilityTracker();
        }

        /// <summary>
        /// UpdateBlurView
        /// </summary>
        private void UpdateBlurView()
        {
            // The first call creates the blur view at LayerHeight. Later calls only change the
            // width, so the height keeps the value set here.
            if (blurView == null)
            {
                blurViewWrapperLayout.UnitSizeHeight = StyleData.LayerHeight;
                blurViewWrapperLayout.UnitSizeWidth = GetBlurWidth();
                blurViewWrapperLayout.UpdateLayout();

                blurView = new BlurView(BlurView.BlurViewType.Frosted, BlurView.BlurViewStyle.CarDark);
                // Copies the wrapper size after its layout update, so the blur matches the width
                // from GetBlurWidth.
                blurView.UnitSize = blurViewWrapperLayout.UnitSize;
                blurView.DimmingLevel = 1.0f;
                if (VPGUIConfig.HIGH_VISIBILITY_UI)
                {
                    // Border width is scaled by UIConfig.ScaleFactor so it keeps its size across
                    // screen scales.
                    blurView.BorderlineWidth = 2.0f * UIConfig.ScaleFactor;
                    blurView.BorderlineColor = ColorChipTable.Instance.GetColor("CC_Basic120");
                    blurView.BorderlineOffset = 2.0f;
                }
                blurViewWrapperLayout.Add(blurView);
                // Uses the configured corner radius only when rounded corners are supported,
                // otherwise 0.
                blurView.UnitCornerRadius = (Vector4)(VPGUIConfig.ROUND_CORNER_SUPPORT ? VPGUIConfig.UNIT_CORNER_RADIUS_SIZE : 0);
                blurView.Show();
            }
            else
            {
                // May set the width to 0 when the view model has no children, which collapses the
                // blur panel.
                blurViewWrapperLayout.UnitSizeWidth = GetBlurWidth();
                blurViewWrapperLayout.UpdateLayout();
                blurView.UnitSizeWidth = blurViewWrapperLayout.UnitSizeWidth;
            }
        }

        private void InputDeviceChanged()
        {
            // ShowFocusedItemMenu only builds a menu for remote key input, so any other device
            // removes the existing one.
            if (!Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
            {
                menu?.HideMenu();
                menu?.Dispose();
                menu = null;
            }
        }
        #endregion

        #region Callback Function
        /// <summary>
        /// Function to converve OnInsertTile callback
        /// OnInsertTile callback is called when new tile is inserted
        /// </summary>
        /// <param name="groupIndex">insert group index</param>
        /// <param name="itemIndex">insert item index</param>
        /// <param name="tile">new tile</param>
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            // isPrecreation is not forwarded; false is always passed.
            base.OnInsertTile(groupIndex, itemIndex, tile, false);
            // An insert can change which tile is focused, so the menu is rebuilt. The item count
            // changes too, so the blur width is recomputed.
            ShowFocusedItemMenu(false);
            UpdateBlurView();
        }

        /// <summary>
        /// Function to converve OnRemoveItem callback
        /// OnRemoveItem callback is called when the item is removed.
        /// </summary>
        /// <param name="groupIndex">remove group index</param>
        /// <param name="itemIndex">remove item index</param>
        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            base.OnRemoveItem(groupIndex, itemIndex);
            ShowFocusedItemMenu(false);
            UpdateBlurView();
        }

        /// <summary>
        /// Function to converve OnUpdateItem callback
        /// OnUpdateItem callback is called when personalization application change the existing item
        /// </summary>
        /// <param name="groupIndex">update target group index</param>
        /// <param name="itemIndex">update target item index</param>
        /// <param name="tile">updated tile</param>
        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            // An update leaves the item count as it is, so only the menu is refreshed and the blur
            // is not resized.
            ShowFocusedItemMenu(false);
        }

        /// <summary>
        /// Get Layer Type
        /// </summary>
        /// <returns>the type of this layer</returns>
        internal override string GetLayerType()
        {
            return TYPE;
        }

        /// <summary>
        /// Responsible to destroy resources when it is done.
        /// Destroy the object which is created in constructor.
        /// </summary>
        public override void OnDestroy()
        {
            EraseUtil.DisposeAndErase<Layout>(ref baseAccountListLayout);
            EraseUtil.DisposeAndErase<BlurView>(ref blurView);
            EraseUtil.DisposeAndErase<Layout>(ref blurViewBGLayout);
            EraseUtil.DisposeAndErase<Layout>(ref blurViewWrapperLayout);
            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }
            // Unsubscribing here keeps later device changes from reaching a destroyed view.
            Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged -= InputDeviceChanged;
            base.OnDestroy();
        }
        #endregion

        #region UpTo Cooperation
        /// <summary>
        /// Show focused item's menu
        /// It is needed since the menu should be displayed again when the page layer is backed
        /// </summary>
        /// <param name="isMovable">True when focused item is movable</param>
        /// <returns>True if menu is created</returns>
        public override bool ShowFocusedItemMenu(bool isMovable)
        {
            // Returns false and drops the menu when the focused tile is missing or has no menu
            // items. It also returns false when the list is missing or the tile view is not
            // loaded. It returns true whenever the tile view is loaded, even if no menu is built
            // because the input is not the remote.
            FSLogger.DebugC();
            if (baseList == null)
            {
                return false;
            }

            baseList.GetFocusedItemIndex(out int gIndex, out int itemIndex);
            TileViewModel tileViewModel = bridge.GetDataItem(gIndex, itemIndex);

            if (tileViewModel == null || !tileViewModel.HasMenuItem())
            {
                menu?.Dispose();
                menu = null;
                return false;
            }
            TileView tileView = baseList.GetLoadedItemView(gIndex, itemIndex) as TileView;
            if (tileView != null)
            {
                if (Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
                {
                    // Leaves edit mode and deselects the tile before the menu is built. The Down
                    // key handler reverses this with PrepareEditMode and Selected = true.
                    baseList.ExitEditMode(true);
                    tileView.Selected = false;
                    CreateMenu(tileViewModel, tileView);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Respond to relayout event from screen orientation
        /// </summary>
        internal override void OnRelayout()
        {
            base.OnRelayout();
            // Blur width is recomputed before layerBg lays out again.
            UpdateBlurView();
            layerBg.UpdateLayout();
        }

        /// <summary>
        /// Create Edit Icon
        /// </summary>
        /// <param name="tile">target tile view model</param>
        /// <param name="tileView">target view</param>
        public void CreateMenu(TileViewModel tile, TileView tileView)
        {
            FSLogger.DebugC();
            // Only one menu exists at a time, so the old one is disposed before a new one is
            // built.
            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }

            // tile may be null, giving null menu data. tileView is used directly below, so it must
            // not be null.
            menu = new AccountMenu(tile?.CurrentElement?.MenuData, tileView)
            {
                MenuReturned = (string type) =>
                {
                    // The flag is cleared first, so the TrySetFocus override takes the plain list
                    // path and does not send focus straight back into the menu.
                    needToFocusToMenu = false;
                    TrySetFocus(SetFocusType.AutoFocus);
                },
                SelectedTile = tile?.Tile
            };
            menu.CreateEditIcon();
            tileView.UpdateLayout();
        }


        /// <summary>
        /// reset all components and reload
        /// it use when watchtv is changed
        /// </summary>
        /// <param name="needDefaultFocus">For setting itemview's focus</param>
        /// <param name="defaultFocus">For setting itemview's focus</param>
        /// <param name="withControlBridge">Reload the view to previous status with prev data</param>
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);
            ShowFocusedItemMenu(false);
            UpdateBlurView();
        }
        #endregion

        #region Change by Request
        protected override void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            base.OnInsertGroup(groupIndex, tile);
            UpdateBlurView();
        }

        protected override void OnRemoveGroup(int groupIndex)
        {
            base.OnRemoveGroup(groupIndex);
            UpdateBlurView();
        }

        private int GetBlurWidth()
        {
            // Returns 0 when there is no view model or it has no children. Otherwise the result is
            // n·ExpectedWidth + (n−1)·ItemGap + 2·ListLeftPadding. Example: ExpectedWidth 20,
            // ItemGap 2, padding 4 and n = 3 give 20 + 8 + 22·2 = 72. The cast to int truncates
            // any fraction.
            if (vm == null || vm.GetTotalChildCount() == 0)
            {
                return 0;
            }
            return (int)(StyleData.ExpectedWidth + StyleData.ListLeftPadding * 2 + (StyleData.ExpectedWidth + StyleData.ItemGap) * (vm.GetTotalChildCount() - 1));
        }
        #endregion

        #region Key Event
        protected override bool ProcessKeyEvent(object source, View.KeyEventArgs args)
        {
            FSLogger.DebugC(
                "[KeyCode] : {0} [KeyPressedName] : {1} [KeyState] : {2} [KeyTime] : {3}",
                args.Key.KeyCode,
                args.Key.KeyPressedName,
                FSLogger.GetEnumName(args.Key.State),
                args.Key.Time);

            // The key must come from an FSNList; any other source is logged and returns false.
            FSNList list = source as FSNList;
            if (list == null)
            {
                FSLogger.ErrorC("key source view is null");
                return false;
            }

            // On Down, if a menu exists, the focused tile is prepared for edit mode and marked
            // selected. The flag is set whether or not there is a menu. The method returns false
            // in every case.
            if (args.Key.KeyPressedName == "Down")
            {
                baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
                TileView itemView = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
                if (itemView != null)
                {
                    if (menu != null)
                    {
                        baseList.PrepareEditMode(groupIndex, 0);
                        itemView.Selected = true;
                    }
                }
                needToFocusToMenu = true;
                menu?.TrySetFocus();
            }
            return false;
        }

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            return base.SetFocus(defaultFocus, curr, withAni);
        }
        #endregion

        #region override
        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            FSLogger.InfoC("needToFocusToMenu[{0}]", needToFocusToMenu ? "T" : "F");
            // Only an auto-focus request with the flag set goes further. Focus goes to the list
            // through the base first, then on to the menu if that worked. If the base fails, false
            // is returned and the menu is left alone.
            if (needToFocusToMenu && focusType == SetFocusType.AutoFocus)
            {
                if (base.TrySetFocus(focusType, preFocusPositionX))
                {
                    needToFocusToMenu = true;
                    menu?.TrySetFocus();
                    return true;
                }
                return false;
            }

            return base.TrySetFocus(focusType, preFocusPositionX);
        }
        /// <summary>
        /// Gets called whenever list's focused position changed.
        /// Need to update MoreIcon position by switching focus.
        /// </summary>
        /// <param name="groupIndex">the group index of the new focus</param>
        /// <param name="itemIndex">the item index of the new focus</param>
        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC($"group : {groupIndex}, item : {itemIndex}");
            // A valid position clears the flag and rebuilds the menu for the newly focused tile. A
            // negative index disposes the menu. The base handler runs afterwards in both cases.
            if (groupIndex >= 0 && itemIndex >= 0)
            {
                needToFocusToMenu = false;
                ShowFocusedItemMenu(false);
            }
            else
            {
                if(menu != null)
                {
                    menu.Dispose();
                    menu = null;
                }
            }
            base.ListFocusChange(groupIndex, itemIndex);
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC();
            // Focus transitions are passed only to the menu; the base implementation is not called
            // here.
            menu?.OnFocusTransition(oldFocus, newFocus, animate);
        }
        #endregion
    }
}
