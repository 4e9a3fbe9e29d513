/*
 * Shows a preview list for the currently focused tile on top of a partial-UI background page.
 * Start registers the view as an observer and builds the view model. CreateViews builds the
 * background, and it must run before LoadPage, OnShow or SwapSystemList, because they all use
 * backgroundView. A "CurrentFocusTile" state change stores the tile and calls UpdatePreviewList,
 * which rebuilds the LayerView when the view model's preview tile differs from it; page events and
 * OnShow run the same path again. Focus, menu and move-mode requests are passed on to the current
 * list, and OnDestroy tears it down on the event queue.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class SettingView : PageViewBase
    {
        protected SystemMultiLayerViewModel vm;
        private PartialUIBackground backgroundView = null;
        protected FLUX.Component.Layout rootLayout = null;
        /// <summary>
        /// Stops OnShow from running twice, and sends OnHide down its short path when the page was
        /// never shown.
        /// </summary>
        private bool onShow = false;
        /// <summary>
        /// Each instance takes the next value of this shared counter, starting at 0, and that value
        /// goes into LogTag; for example, the third view logs as [SettingView_2].
        /// </summary>
        private static int lastSerial = 0;
        internal readonly int Serial = lastSerial++;
        protected String LogTag;
        /// <summary>
        /// Null until SwapSystemList creates a list. Every method that passes work to it treats
        /// null as no list and returns false or does nothing.
        /// </summary>
        private LayerView currentPreviewListView;
        /// <summary>
        /// Set only by the CurrentFocusTile state or by SwapSystemList; while it is null,
        /// UpdatePreviewList does nothing.
        /// </summary>
        private Tile currentFocusedTile = null;
        /// <summary>
        /// Layer type used when a tile's extension data does not ask for a system list; it also
        /// selects the partialuilist01 style.
        /// </summary>
        private readonly string defaultlayerType = "partialuilist";

        public SettingView(SystemMultiLayerViewModel vm)
        {
            LogTag = $"[SettingView_{Serial}]";
            FSLogger.DebugC("%s1.ctor", LogTag);

            this.vm = vm;
        }

        /// <summary>
        /// Each of the four listed page events reloads the page; all other events are ignored.
        /// </summary>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("%s1.OnNotify: %s2 %s3 %s4 %s5", LogTag, args.ToString(), FSLogger.GetEnumName(args.Type), args.Parent?.Tile?.ID, args.Tile?.Tile?.ID);
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.SmartHubReady:
                case PageEventArgs.PageEventType.WindowCreated:
                case PageEventArgs.PageEventType.ResetByNavi:
                case PageEventArgs.PageEventType.MoveTo:
                    LoadPage();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Refreshes the preview list first, then the background layout; needs the backgroundView
        /// built by CreateViews.
        /// </summary>
        internal void LoadPage()
        {
            UpdatePreviewList();
            backgroundView.UpdateLayout();
        }

        /// <summary>
        /// Attached to the background layout in CreateViews. It returns true for key-down Up and
        /// Down, which consumes them so they are not passed on; every other key, and every key-up,
        /// returns false.
        /// </summary>
        bool OnKeyEvent(object sender, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.DebugC("Key : %s1", e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Passes the view model's preview tile and the visibility flag to the current list; with
        /// no list it does nothing.
        /// </summary>
        void CheckVisibility(bool visible)
        {
            currentPreviewListView?.NotifyVisibilityChange(vm.GetTile(SystemLayerType.preview), visible);
        }

        /// <summary>
        /// The withTimer value appears only in the timing log label; the CheckTime scope measures
        /// SwapSystemList.
        /// </summary>
        void UpdatePreviewList(bool withTimer = false)
        {
            if (currentFocusedTile == null)
            {
                FSLogger.ErrorC("currentFocusedTile is null");
                return;
            }
            using (CheckTime log = new CheckTime($"UpdatePreviewList. withTimer = {withTimer}, focusedTile = {currentFocusedTile?.ID}"))
            {
                SwapSystemList();
            }
        }

        void FocusedToSystem()
        {
            FSLogger.DebugC("%s1.ContentView.FocusedToSystem", LogTag);
        }

        /// <summary>
        /// UpdatePreviewList guarantees currentFocusedTile is not null here, which leaves three
        /// outcomes. If the view model's preview tile t differs, the old list is reset, hidden and
        /// destroyed, and a new one is built for currentFocusedTile. If t matches and a list
        /// exists, nothing changes. If t matches and no list exists, one is built.
        /// </summary>
        void SwapSystemList()
        {
            Tile t = vm.GetTile(SystemLayerType.preview);
            if (currentFocusedTile != null && t != currentFocusedTile)
            {
                // Reset current list        
                currentPreviewListView?.ResetLayerList();
                currentPreviewListView?.NotifyVisibilityChange(t, false);

                currentPreviewListView?.OnDestroy();
                currentPreviewListView = null;
            }
            else if (currentFocusedTile == null || currentPreviewListView != null)
            {
                // Reached when the tiles match and a list exists, or when no tile is focused; the
                // preview tile is copied in and no list is rebuilt.
                currentFocusedTile = t;
                // No need SwapSystemList
                return;
            }

            // The view model receives the new preview tile before its list view model is fetched
            // below.
            vm.SetPreviewTile(currentFocusedTile);

            // Get current list
            MultiLayerViewModel listVM = vm.GetViewModel(SystemLayerType.preview) as MultiLayerViewModel;
            if (listVM != null)
            {
                // Selected new view
                if (currentPreviewListView == null)
                {
                    //partiallist와 partialsystemuilist를 전환 시 SmartHubAlert:Child pop down 발생.
                    string type = GetLayerType(currentFocusedTile);
                    //Could not find a part that matches LayerView for attr partiallisttype -> Currently, if the mode needs to be changed after the list is destroyed, the next list creation validation has been modified.
                    LayerView newLayerView = Singleton<LayerTypeManager>.GetInstance().Create(type, listVM);
                    if (newLayerView != null)
                    {
                        // The style follows the layer type: partialuilist gets partialuilist01,
                        // and partialsystemuilist gets systemeditlist01.
                        newLayerView.ForcedLayerStyle = type == defaultlayerType ? "partialuilist01" : "systemeditlist01";
                        newLayerView.ForcedUrgent = true;
                        currentPreviewListView = newLayerView;

                        currentPreviewListView.CreateViews(backgroundView.GetLayout(SystemLayerType.preview));
                        currentPreviewListView.SyncRow = true; // sync child's row size with parent
                        currentPreviewListView.ResetViews();
                        ((backgroundView.GetLayout(SystemLayerType.preview))as ComponentBase)?.UpdateLayout();
                    }
                }
                if (currentPreviewListView != null)
                {
                    // If creation succeeded, the new list is cleared, attached to the preview
                    // layout at index 0, given the focused tile's properties and swapped in.
                    currentPreviewListView.ResetLayerList();
                    currentPreviewListView.UpdateParent(backgroundView.GetLayout(SystemLayerType.preview), 0);
                    currentPreviewListView.SetLayerProperty(currentFocusedTile);
                    currentPreviewListView.SwapIn();
                }
            }
            else
            {
                // Returns without running the visibility check below.
                FSLogger.ErrorC("listVM is null");
                return;
            }

            // Visibility depends on whether the background layout is on screen within rootLayout.
            CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));
        }

        /// <summary>
        /// Returns partialsystemuilist when the tile's UiExtensionObject parses and its layer_type
        /// is systemeditlist or systemlist; for example, layer_type systemlist gives
        /// partialsystemuilist. A missing field, any other value, text that fails to parse or a
        /// null tile gives partialuilist. The JsonMap is disposed whether or not parsing succeeds.
        /// </summary>
        internal string GetLayerType(Tile tile)
        {
            string type = defaultlayerType;
            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                JsonMap ext = new JsonMap();
                if (ext.Parse(tile.CurrentElement.UiExtensionObject))
                {
                    if (ext.CheckValueStr(ext.GetNode("layer_type"), "systemeditlist") || ext.CheckValueStr(ext.GetNode("layer_type"), "systemlist"))
                    {
                        type = "partialsystemuilist";
                    }
                }
                ext.Dispose();
            }
            return type;
        }

        /// <summary>
        /// Destroys the current list before clearing the view model's preview data; withCurrentPage
        /// defaults to true and is passed straight through.
        /// </summary>
        void ClearPreviewListData(bool withCurrentPage = true)
        {
            FSLogger.InfoC("ClearPreviewList. withCurrentPage = %s1", withCurrentPage ? "T" : "F");
            currentPreviewListView?.OnDestroy();
            currentPreviewListView = null;

            vm.ClearPreviewModelData(withCurrentPage);
        }

        /// <summary>
        /// A parent that is not a FLUX Layout leaves rootLayout and backgroundView null, and only
        /// an error is logged.
        /// </summary>
        public override void CreateViews(object parent)
        {
            rootLayout = parent as FLUX.Component.Layout;

            if (rootLayout == null)
            {
                FSLogger.ErrorC("parent is null!");
                return;
            }

            // The colour chip comes from the root tile's menu_colorchip field; an empty,
            // whitespace-only or missing value falls back to CC_BG4100. VPGUIConfig.MENU_COLORCHIP
            // is static, so the choice applies beyond this view.
            string menu_colorchip = "";
            if (vm.GetRoot()?.CurrentElement?.UiExtensionObject != null)
            {
                menu_colorchip = JsonMap.ParseGetValueStr(vm.GetRoot().CurrentElement.UiExtensionObject, "menu_colorchip");
            }
            if (!string.IsNullOrWhiteSpace(menu_colorchip))
            {
                VPGUIConfig.MENU_COLORCHIP = menu_colorchip;
            } 
            else
            {
                VPGUIConfig.MENU_COLORCHIP = "CC_BG4100";
            }
            
            backgroundView = new PartialUIBackground(rootLayout);
            backgroundView.GetBgLayout().KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// A second call while already shown returns at once. LoadPage runs before the size check
        /// and OnAngleChanged, which relayouts the current list; page-loading completion is
        /// signalled last.
        /// </summary>
        public override void OnShow(bool withAni)
        {
            FSLogger.InfoC("%s1.OnShow, withAni = %s2", LogTag, withAni ? "T" : "F");
            if (onShow)
            {
                return;
            }
            onShow = true;

            LoadPage();

            if (backgroundView.NeedToUpdateSize())
            {
                OnAngleChanged();
            }

            currentPreviewListView?.OnShow();

            backgroundView.OnShow();
            CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));

            CurrentState.PageLoadingCompletedInvoke();
        }

        public override void OnHide()
        {
            FSLogger.InfoC("%s1.OnHide currMode:%s2 pauseWshow:%s3", LogTag, FSLogger.GetEnumName(CurrentState.CurrentMode), 
                CurrentState.PausedWithShow ? "T" : "F");

            // When the page is not shown, only the list contents are reset; the flag and the
            // background stay as they are.
            if (!onShow)
            {
                currentPreviewListView?.ResetLayerList();
                return;
            }
            onShow = false;

            currentPreviewListView?.OnHide();
            // In PartialUI mode the list is also cleared after hiding; in other modes its contents
            // are kept.
            if (CurrentState.CurrentMode == ShowMode.PartialUI)           
            {
                currentPreviewListView?.ResetLayerList();
            }

            backgroundView.OnHide();
            CheckVisibility(false);
        }

        /// <summary>
        /// This page never reports a focused tile.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            return null;
        }

        internal void ResetView(bool withAnimation)
        {
            FSLogger.DebugC("");
            LoadPage();
        }

        /// <summary>
        /// The view model is torn down and detached right away. The list and background are
        /// destroyed inside a Critical-priority event, so backgroundView becomes null only when
        /// that event runs.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC("%s1.OnDestroy", LogTag);

            vm.RemoveViewModel();
            vm.OnDestroy();
            vm.RemoveObserver(this);

            FSEventManager.Send(e =>
            {
                ClearPreviewListData();

                backgroundView.OnDestroy();
                backgroundView = null;
            }, priority: FSEventManager.Priority.Critical);
        }

        /// <summary>
        /// Observer registration comes first, then the reset and view model creation.
        /// </summary>
        public override void Start()
        {
            vm.AddObserver(this);
            vm.Reset();
            vm.CreateViewModel();
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("oldFocus = %s1, newFocus =%s2", FSLogger.GetEnumName(oldFocus.Type), FSLogger.GetEnumName(newFocus.Type));

            // When system layer change Single List to MultiList or vice versa, multilist focus is not move to single focus.
            currentPreviewListView?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        /// <summary>
        /// Passed on to the current list; returns false when there is none.
        /// </summary>
        public override bool RequestMenu(Tile tile)
        {
            FSLogger.InfoC("layer tile : %s1", currentPreviewListView?.GetRootTile()?.ID);
            if (currentPreviewListView != null)
                return currentPreviewListView.RequestMenu(tile);

            return false;
        }

        /// <summary>
        /// Passed on to the current list; returns false when there is none.
        /// </summary>
        public override bool CancelMoveMode()
        {
            FSLogger.InfoC("layer tile : %s1", currentPreviewListView?.GetRootTile()?.ID);
            if (currentPreviewListView != null)
                return currentPreviewListView.CancelMoveMode();

            return false;
        }

        /// <summary>
        /// Only detaches the observer; the list and background remain.
        /// </summary>
        public override void Stop(bool keepVM)
        {
            vm.RemoveObserver(this);
        }

        /// <summary>
        /// Only the preview layer is handled. With a tile, focus goes to that tile; without one,
        /// defaultFocus true asks for InitFocus and false asks for AutoFocus. Any other layer, or
        /// no list, gives false.
        /// </summary>
        bool TrySetFocus(SystemLayerType layerType, bool defaultFocus, Tile tile = null)
        {
            bool ret = false;
            SetFocusType focus = defaultFocus ? SetFocusType.InitFocus : SetFocusType.AutoFocus;
            switch (layerType)
            {
                case SystemLayerType.preview:
                    if (tile != null)
                    {
                        ret = currentPreviewListView?.SetFocus(false, tile) ?? false;
                    }
                    else
                    {
                        ret = currentPreviewListView?.TrySetFocus(focus) ?? false;
                    }
                    break;
                default:
                    break;
            }
            return ret;
        }

        /// <summary>
        /// If the tile's group index is 0 or more, the list gets initial focus. Otherwise the
        /// tile's group count is checked against the group list; for example, with 3 groups a count
        /// of 0 to 2 focuses that tile in the list. Both cases return true whatever the list's own
        /// result; anything else returns false.
        /// </summary>
        bool TrySetFocus(Tile focusTile)
        {
            if (focusTile == null)
            {
                FSLogger.DebugC("focusTile = null");
            }
            else
            {
                FSLogger.DebugC("focusTile = %s1", focusTile.ID);
            }
            //SmartHubpreview2 tile.. but not src(localname = TileRequestWindow) tile
            int tileCount = vm.FindGroupIndex(focusTile);
            FSLogger.DebugC("tileCount = %d1", tileCount);

            if (tileCount >= 0)
            {
                FSLogger.DebugC("Tile Count %d1",tileCount);
                TrySetFocus(SystemLayerType.preview, true, null);
                return true;
            }

            tileCount = vm.FindTileGroupCount(focusTile);
            IReadOnlyList<TileViewModel> groups = vm.GetGroupList();
            FSLogger.DebugC("tileCount = %d1, groups = %d2", tileCount, groups.Count);
            if (tileCount >= 0 && tileCount < groups.Count)
            {
                FSLogger.DebugC("Tile Count %d1",tileCount);
                //SmartHubpreview focus move..
                TrySetFocus(SystemLayerType.preview, false, focusTile);//for this

                return true;
            }
            return false;
        }

        /// <summary>
        /// Works only while CurrentState.Shown. It sets the vs_hide custom key to true, then
        /// attempts focus by tile or by layer.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            FSLogger.DebugC("SetFocus");
            if (CurrentState.Shown)
            {
                Singleton<Vdb>.GetInstance().SetCustomKey("vs_hide", true);
                if (curr != null) //setting -> other menu -> setting then prelist focus retry
                {
                    return TrySetFocus(curr);
                }
                else
                {
                    return TrySetFocus(SystemLayerType.preview, defaultFocus);
                }
            }
            return false;
        }

        /// <summary>
        /// The window size is reset before the background and the list relayout.
        /// </summary>
        void OnAngleChanged()
        {
            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged();
            OnRelayout();
        }

        void OnRelayout()
        {
            currentPreviewListView?.OnRelayout();
        }

        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
            switch (state)
            {
                // Acts only when param1 is a UnitSize; the size value itself is not used.
                case nameof(OnAngleChanged):
                    {
                        UnitSize size = param1 as UnitSize;
                        if (size != null)
                        {
                            FSLogger.InfoC(nameof(OnAngleChanged));
                            OnAngleChanged();
                        }
                    }
                    break;
                case "OnHighContrastChanged":
                    OnRelayout();
                    break;
                case "OnEnlargeChanged":
                    OnRelayout();
                    break;
                // InitState clears the list contents without destroying the list.
                case "InitState":
                    LayerView viewRoot = currentPreviewListView;
                    if (viewRoot != null)
                    {
                        viewRoot.ResetLayerList();
                    }
                    break;
                // Stores the new focus tile, which may be null, and rebuilds the preview list when
                // needed; a null tile only logs an error.
                case "CurrentFocusTile":
                    currentFocusedTile = param1 as Tile;
                    UpdatePreviewList();
                    break;
                default:
                    break;
            }
        }
    }
}
