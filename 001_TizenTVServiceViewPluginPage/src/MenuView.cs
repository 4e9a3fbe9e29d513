/*
 * Builds and drives a menu page with a top menu list and a preview list, both placed inside a
 * PartialBackground and fed by a SystemMultiLayerViewModel. Start registers the page as an
 * observer and builds the view model, and CreateViews must then run to create backgroundView,
 * which later steps use without a null check. Activation events, OnShow and ResetView all go
 * through LoadPage, which builds or rebinds the top menu and refreshes the preview list. A
 * "CurrentFocusTile" state change picks which preview is shown, and preview views are cached per
 * view model so they can be swapped back in. Up and Down keys move focus between the two layers,
 * and focusedLayer records the last layer that accepted focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Broadcast;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.System;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class MenuView : PageViewBase
    {
        /// <summary>
        /// Each instance takes the next value of the static counter, starting at 0; field
        /// initializers run before the constructor body, so LogTag already sees it.
        /// </summary>
        internal readonly int Serial = lastSerial++;
        protected SystemMultiLayerViewModel vm;
        protected Layout rootLayout;
        private PartialBackground backgroundView = null;
        private static int lastSerial = 0;
        private bool onShow = false;
        protected string LogTag;
        /// <summary>
        /// Preview views cached by their view model so a preview shown before is reused; entries
        /// leave only through ClearPreviewListData.
        /// </summary>
        private readonly Dictionary<MultiLayerViewModel, LayerView> previewListViewDic = new Dictionary<MultiLayerViewModel, LayerView>();
        /// <summary>
        /// The preview view currently swapped in; it is null until SwapSystemList builds one, and
        /// again whenever the focused tile changes.
        /// </summary>
        private LayerView currentPreviewListView;
        private LayerView topMenuListView;
        /// <summary>
        /// Changed only when a TrySetFocus call succeeds; none means no layer has taken focus yet,
        /// and InitState sets it back to none.
        /// </summary>
        private SystemLayerType focusedLayer = SystemLayerType.none;
        /// <summary>
        /// Set by SetFocus and passed to vm.SetPreviewTile when a new preview is bound.
        /// </summary>
        private bool usingShowInterval = false;
        /// <summary>
        /// Comes from the "CurrentFocusTile" state; while it is null, UpdatePreviewList does
        /// nothing.
        /// </summary>
        private Tile currentFocusedTile = null;
        /// <summary>
        /// Layer type used unless a tile's extension data selects another; it also decides whether
        /// a preview view is forced to the "systemlist01" style.
        /// </summary>
        private readonly string defaultlayerType = ( "systemlist" );

        public MenuView(SystemMultiLayerViewModel vm)
        {
            LogTag = $"[Menuview_{Serial}]";
            FSLogger.DebugC($"{LogTag}.ctor");
            this.vm = vm;
        }

        /// <summary>
        /// Whenever you change vm contnet, call this interface
        /// Desinged to integrate listener and handler
        /// </summary>
        /// <param name="args"></param>
        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC($"{LogTag}.OnNotify: {args} {args.Type.GetEnumName()} {args.Parent?.Tile?.ID} {args.Tile?.Tile?.ID}");

            // Only the three activation events reload the page; any other event type is ignored.
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.ActivatedWithoutData:
                case PageEventArgs.PageEventType.Activated:
                case PageEventArgs.PageEventType.ActivatedInvalidDataLoaded:
                    LoadPage();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Must come after CreateViews has succeeded, since backgroundView is dereferenced on every
        /// call.
        /// </summary>
        internal void LoadPage()
        {
            // In launcher mode no top menu is built, so only the preview list is refreshed.
            if (!IsSystemLauncherMode())
            {
                CreateTopMenuList();
            }

            UpdatePreviewList();
            backgroundView.UpdateLayout();
        }

        /// <summary>
        /// Only key-down of Up or Down is handled, and KeyProcessing always returns true, so those
        /// keys are consumed; every other key returns false and is left to other handlers.
        /// </summary>
        private bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.DebugC("Key : " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                        return KeyProcessing(e.Key.KeyPressedName);
                }
            }

            return false;
        }

        /// <summary>
        /// Up from preview tries the top menu and Down from the top menu tries preview; other
        /// pairs, including a none layer, change nothing. In launcher mode the key is consumed
        /// without moving focus.
        /// </summary>
        private bool KeyProcessing(string key)
        {
            if (IsSystemLauncherMode())
            {
                return true;
            }

            switch (focusedLayer)
            {
                case SystemLayerType.preview:
                    if (key == "Up")
                    {
                        TrySetFocus(SystemLayerType.topmenu, false);
                    }

                    break;
                case SystemLayerType.topmenu:
                    if (key == "Down")
                    {
                        TrySetFocus(SystemLayerType.preview, false);
                    }

                    break;
            }

            return true;
        }

        private void CreateTopMenuList()
        {
            // Read before SetTopMenuTile so the branch below can tell whether the top menu tile
            // changed.
            var lastTile = vm.GetTile(SystemLayerType.topmenu);
            vm.SetTopMenuTile();

            // The first call builds the view; later calls rebind it only when the tile changed and
            // otherwise leave it as it is.
            if (topMenuListView == null)
            {
                if (vm.GetViewModel(SystemLayerType.topmenu) is MultiLayerViewModel topMenuVM)
                {
                    // If the view model is not a MultiLayerViewModel or Create returns null,
                    // topMenuListView stays null and the next LoadPage tries again.
                    topMenuListView = Singleton<LayerTypeManager>.GetInstance().Create("systemcommonlist", topMenuVM);
                    if (topMenuListView != null)
                    {
                        topMenuListView.ForcedLayerStyle = "systemtopmenu";
                        topMenuListView.CreateViews(backgroundView.GetLayout(SystemLayerType.topmenu));
                        topMenuListView.UpdateParent(backgroundView.GetLayout(SystemLayerType.topmenu));
                        topMenuListView.SetLayerProperty(vm.GetViewModel(SystemLayerType.topmenu).GetRoot());
                        topMenuListView.ResetViews(true);
                    }
                }
            }
            else if (lastTile != vm.GetTile(SystemLayerType.topmenu))
            {
                topMenuListView.UpdateParent(backgroundView.GetLayout(SystemLayerType.topmenu));
                topMenuListView.SetLayerProperty(vm.GetViewModel(SystemLayerType.topmenu)?.GetRoot());
                topMenuListView.SwapIn();
            }
        }

        private void CheckVisibility(bool visible)
        {
            // Each list is told about the tile of its own layer, so both get the same visible flag
            // but for different tiles.
            currentPreviewListView?.NotifyVisibilityChange(vm.GetTile(SystemLayerType.preview), visible);
            topMenuListView?.NotifyVisibilityChange(vm.GetTile(SystemLayerType.topmenu), visible);
        }

        /// <summary>
        /// Gives the preview layer its initial focus (InitFocus); the indexes are not used.
        /// </summary>
        private void LauncherItemClicked(int groupIndex, int itemIndex)
        {
            TrySetFocus(SystemLayerType.preview, true);
        }

        private void UpdatePreviewList(bool withTimer = false)
        {
            if (currentFocusedTile == null)
            {
                return;
            }

            // Showing the background and swapping the list run inside a CheckTime scope labelled
            // with the current timer, tile and interval values.
            using (new CheckTime(
                $"UpdatePreviewList. withTimer = {withTimer}, focusedTile = {currentFocusedTile?.ID}, showInterval= {usingShowInterval}"))
            {
                backgroundView?.OnShow();
                SwapSystemList();
            }

            // For the "s/exit" tile the background is hidden again after the swap, so the list is
            // bound but the background stays hidden.
            if (currentFocusedTile.ID == "s/exit")
            {
                backgroundView?.OnHide();
            }
        }

        private void FocusedToSystem()
        {
            FSLogger.DebugC($"{LogTag}.ContentView.FocusedToSystem");
        }

        /// <summary>
        /// Three cases: if the view model's preview tile differs from currentFocusedTile, the old
        /// view is reset, marked invisible and swapped out, and a new one is bound below. If the
        /// tiles match and a view is already bound, it returns early. If the tiles match and no
        /// view exists yet, as on first show, it goes on to bind one.
        /// </summary>
        private void SwapSystemList()
        {
            var layerTile = vm.GetTile(SystemLayerType.preview);
            if (currentFocusedTile != null && layerTile != currentFocusedTile)
            {
                currentPreviewListView?.ResetLayerList();
                currentPreviewListView?.NotifyVisibilityChange(layerTile, false);
                currentPreviewListView?.SwapOut();
                currentPreviewListView = null;
            }
            else if (currentFocusedTile == null || currentPreviewListView != null)
            {
                currentFocusedTile = layerTile;
                return;
            }

            // Updates the preview view model for the new tile before it is read back below.
            vm.SetPreviewTile(currentFocusedTile, usingShowInterval);

            if (vm.GetViewModel(SystemLayerType.preview) is MultiLayerViewModel previewListVM)
            {
                // A cached view for this view model is reused; a new one is created only when none
                // is cached.
                currentPreviewListView = previewListViewDic.GetOrDefault(previewListVM);
                if (currentPreviewListView == null)
                {
                    FSLogger.DebugC("Create View");

                    string layerType = GetLayerType(currentFocusedTile);
                    LayerView view = Singleton<LayerTypeManager>.GetInstance()
                        .Create(layerType, previewListVM);
                    if (view != null)
                    {
                        // Only the default layer type gets a forced style; any other type gets an
                        // empty string.
                        view.ForcedLayerStyle =
                            layerType == defaultlayerType ? "systemlist01" : string.Empty;
                        view.ForcedUrgent = true;
                        // Only non-null views are stored, so a null from GetOrDefault always means
                        // no cache entry.
                        previewListViewDic.Add(previewListVM, view);
                        currentPreviewListView = view;
                        currentPreviewListView.CreateViews(backgroundView.GetLayout(SystemLayerType.preview));
                        currentPreviewListView.SyncRow = true;
                        currentPreviewListView.ResetViews(true);
                        backgroundView.GetLayout(SystemLayerType.preview)?.UpdateLayout();
                    }
                }

                if (currentPreviewListView != null)
                {
                    // New or cached, the view is reset, reparented to the preview layout, bound to
                    // the focused tile and swapped in, in that order.
                    currentPreviewListView.ResetLayerList();
                    currentPreviewListView.UpdateParent(backgroundView.GetLayout(SystemLayerType.preview));
                    currentPreviewListView.SetLayerProperty(currentFocusedTile);
                    currentPreviewListView.SwapIn();
                }
            }
            else
            {
                FSLogger.ErrorC("listVM is null");
                return;
            }

            // Both lists take their visibility from whether the background layout is on screen
            // within rootLayout.
            CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));
        }

        /// <summary>
        /// Returns "systemlist" unless the tile's extension JSON parses and CheckValueStr accepts
        /// its "layer_type" node against "systemeditlist", in which case the node's own string is
        /// returned. A null tile, element or extension object, a parse failure or another value all
        /// give the default.
        /// </summary>
        internal string GetLayerType(Tile tile)
        {
            string ret = defaultlayerType;
            if(tile?.CurrentElement?.UiExtensionObject != null)
            {
                JsonMap jsonMap = new JsonMap();
                if (jsonMap.Parse(tile.CurrentElement.UiExtensionObject))
                {
                    var key = jsonMap.GetNode("layer_type");
                    if (jsonMap.CheckValueStr(key, "systemeditlist"))
                        ret = jsonMap.GetValueStr(key);
                }
                // Disposed whether or not parsing succeeded.
                jsonMap.Dispose();
            }
            return ret;
        }


        /// <summary>
        /// With withCurrentPage false and both a current view and a focused tile set, every cached
        /// view except the current one is cleared and destroyed. Otherwise all cached views are
        /// destroyed, the cache is emptied and currentPreviewListView becomes null.
        /// </summary>
        private void ClearPreviewListData(bool withCurrentPage = true)
        {
            FSLogger.InfoC($"ClearPreviewList. withCurrentPage = {(withCurrentPage ? "T" : "F")}");

            if (!withCurrentPage && currentPreviewListView != null && currentFocusedTile != null)
            {
                // Keys are collected and removed after the loop, because removing from a
                // Dictionary while enumerating it throws InvalidOperationException.
                var list = new List<MultiLayerViewModel>();
                foreach (var kv in previewListViewDic)
                {
                    if (currentPreviewListView == kv.Value)
                    {
                        continue;
                    }
                    else
                    {
                        list.Add(kv.Key);
                        kv.Key.Clear();
                        kv.Value.OnDestroy();
                    }
                }

                foreach (var layerVM in list)
                {
                    previewListViewDic.Remove(layerVM);
                }

                list.Clear();
                // Here withCurrentPage is always false, matching the kept current view.
                vm.ClearPreviewModelData(withCurrentPage);
            }
            else
            {
                currentPreviewListView = null;
                foreach (var kv in previewListViewDic)
                {
                    kv.Key.Clear();
                    kv.Value.OnDestroy();
                }

                previewListViewDic.Clear();
                vm.ClearPreviewModelData(true);
            }
        }

        public override void CreateViews(object parent)
        {
            // If parent is not a Layout, the method returns before backgroundView is created, and
            // later calls that use it will fail.
            rootLayout = parent as Layout;

            if (rootLayout == null)
            {
                FSLogger.ErrorC("parent is null!");
                return;
            }
            // The root's "menu_colorchip" value sets the static VPGUIConfig.MENU_COLORCHIP, which
            // all users of that config share; an empty or whitespace value falls back to
            // "CC_BG4100".
            string menucolor = "";
            if (vm.GetRoot()?.CurrentElement?.UiExtensionObject != null)
            {
                menucolor = JsonMap.ParseGetValueStr(vm.GetRoot().CurrentElement.UiExtensionObject, "menu_colorchip" );
            }
            if (!string.IsNullOrWhiteSpace(menucolor))
            {
                VPGUIConfig.MENU_COLORCHIP = menucolor;
            }
            else
            {
                VPGUIConfig.MENU_COLORCHIP = "CC_BG4100";
            }
            backgroundView = new PartialBackground(rootLayout);
            // Key events reach this page only through the background layout.
            backgroundView.GetBgLayout().KeyEvent += OnKeyEvent;
        }

        public override void OnShow(bool withAni)
        {
            FSLogger.InfoC($"{LogTag}.OnShow, withAni = {(withAni ? "T" : "F")}");

            // A second OnShow is ignored until OnHide clears the flag.
            if (onShow)
            {
                return;
            }

            onShow = true;

            LoadPage();

            // If the background reports a size change, the same relayout as an angle change runs
            // before the lists are shown.
            if (backgroundView.NeedToUpdateSize())
            {
                OnAngleChanged();
            }

            // In launcher mode the top menu is hidden rather than shown.
            if (!IsSystemLauncherMode())
            {
                topMenuListView?.OnShow(false);
            }
            else
            {
                topMenuListView?.OnHide();
            }

            currentPreviewListView?.OnShow(false);
            backgroundView.OnShow();
            CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));
            // Signalled last, after both lists and the background are shown and their visibility
            // is set.
            CurrentState.PageLoadingCompletedInvoke();
        }

        public override void OnHide()
        {
            FSLogger.InfoC($"{LogTag}.OnHide currMode:{CurrentState.CurrentMode.GetEnumName()} pauseWshow:{(CurrentState.PausedWithShow ? "T" : "F")}");
            // When the page is not shown, only DestroyPreviewList runs.
            if (!onShow)
            {
                DestroyPreviewList();
                return;
            }

            onShow = false;

            currentPreviewListView?.OnHide();
            topMenuListView?.OnHide();
            backgroundView.OnHide();
            CheckVisibility(false);
            DestroyPreviewList();
        }

        private void InitState()
        {
            focusedLayer = SystemLayerType.none;
            topMenuListView?.ResetLayerList();

            foreach (var kv in previewListViewDic)
            {
                kv.Value.ResetLayerList();
            }
        }

        /// <summary>
        /// Acts only in Preview mode, and then only resets the focus state and the layer lists; no
        /// cached view is destroyed here.
        /// </summary>
        private void DestroyPreviewList()
        {
            switch (CurrentState.CurrentMode)
            {
                case ShowMode.Preview:
                    InitState();
                    break;
            }
        }

        public override Tile GetFocusedTile()
        {
            // Always returns null.
            return null;
        }

        /// <summary>
        /// withAnimation is not used; this only reloads the page.
        /// </summary>
        internal void ResetView(bool withAnimation)
        {
            FSLogger.DebugC("");

            LoadPage();
        }

        /// <summary>
        /// The view model is torn down first. Clearing the cached views, the top menu and the
        /// background is handed to FSEventManager.Send as a callback instead of running inline.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC($"{LogTag}.OnDestroy");
            vm.RemoveViewModel();
            vm.OnDestroy();
            vm.RemoveObserver(this);

            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                ClearPreviewListData();
                topMenuListView?.OnDestroy();
                topMenuListView = null;
                backgroundView.OnDestroy();
                backgroundView = null;
            });
        }

        /// <summary>
        /// The observer is added before Reset and CreateViewModel, so any notification they raise
        /// can reach OnNotify.
        /// </summary>
        public override void Start()
        {
            vm.AddObserver(this);
            vm.Reset();
            vm.CreateViewModel();
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC($"oldFocus = {oldFocus.Type.GetEnumName()}, newFocus ={newFocus.Type.GetEnumName()}");
            currentPreviewListView?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        /// <summary>
        /// Delegates to the current preview view; with no view bound it returns false.
        /// </summary>
        public override bool RequestMenu(Tile tile)
        {
            FSLogger.InfoC($"layer tile : {currentPreviewListView?.GetRootTile()?.ID}");
            if (currentPreviewListView != null)
            {
                return currentPreviewListView.RequestMenu(tile);
            }

            return false;
        }

        /// <summary>
        /// Delegates to the current preview view; with no view bound it returns false.
        /// </summary>
        public override bool CancelMoveMode()
        {
            FSLogger.InfoC($"layer tile : {currentPreviewListView?.GetRootTile()?.ID}");

            if (currentPreviewListView != null)
            {
                return currentPreviewListView.CancelMoveMode();
            }

            return false;
        }

        /// <summary>
        /// keepVM is not used; this only stops notifications.
        /// </summary>
        public override void Stop(bool keepVM)
        {
            vm.RemoveObserver(this);
        }

        /// <summary>
        /// defaultFocus picks InitFocus, otherwise AutoFocus. For preview, a given tile is focused
        /// directly instead. A null view or a none layer gives false, and focusedLayer changes only
        /// on success.
        /// </summary>
        private bool TrySetFocus(SystemLayerType layerType, bool defaultFocus, Tile tile = null)
        {
            bool ret = false;
            var focusType = defaultFocus ? SetFocusType.InitFocus : SetFocusType.AutoFocus;

            switch (layerType)
            {
                case SystemLayerType.preview:
                    if (tile != null)
                    {
                        ret = currentPreviewListView?.SetFocus(false, tile, false) ?? false;
                    }
                    else
                    {
                        ret = currentPreviewListView?.TrySetFocus(focusType) ?? false;
                    }

                    break;
                case SystemLayerType.topmenu:
                    ret = topMenuListView?.TrySetFocus(focusType) ?? false;
                    break;
            }

            if (ret)
            {
                focusedLayer = layerType;
            }

            return ret;
        }

        /// <summary>
        /// A tile that FindGroupIndex finds (index 0 or more) gives the preview layer initial
        /// focus. Otherwise the tile is focused directly when FindTileGroupCount falls within the
        /// group list: with 3 groups, 2 passes and 3 returns false. Both true paths return true
        /// whatever the inner call returned. A null tile is still passed to the view model.
        /// </summary>
        private bool TrySetFocus(Tile focusTile)
        {
            //Error check
            if (focusTile == null)
            {
                FSLogger.DebugC("focusTile = null");
            }
            else
            {
                FSLogger.DebugC($"focusTile = {focusTile.ID}");
            }

            //For set group focus
            var tileCount = vm.FindGroupIndex(focusTile);
            FSLogger.DebugC($"tileCount = {tileCount}");

            if (tileCount >= 0)
            {
                FSLogger.DebugC($"Tile Count {tileCount}");
                TrySetFocus(SystemLayerType.preview, true);
                return true;
            }

            tileCount = vm.FindTileGroupCount(focusTile);
            IReadOnlyList<TileViewModel> groups = vm.GetGroupList();
            FSLogger.DebugC($"tileCount = {tileCount}, groups = {groups.Count}");

            if (tileCount >= 0 && tileCount < groups.Count)
            {
                TrySetFocus(SystemLayerType.preview, false, focusTile);
                return true;
            }

            return false;
        }

        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            FSLogger.DebugC("SetFocus");

            // Focus is set only when the window is focused and the page is shown; otherwise it
            // returns false with nothing changed.
            if (CurrentState.WindowFocused && CurrentState.Shown)
            {
                Singleton<Vdb>.GetInstance
                    ().SetCustomKey("vs_hide", true);
                // True only for a request with no tile while no layer has focus yet. A later
                // request with no tile, after preview took focus, sets it false.
                usingShowInterval = curr == null && focusedLayer == SystemLayerType.none;

                if (curr != null)
                {
                    return TrySetFocus(curr);
                }
                else
                {
                    // With no layer focused yet, preview is tried first; after that the last
                    // focused layer is restored.
                    if (focusedLayer == SystemLayerType.none)
                    {
                        return TrySetFocus(SystemLayerType.preview, defaultFocus);
                    }
                    else
                    {
                        return TrySetFocus(focusedLayer, defaultFocus);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// The window size is reset before anything else. The background is updated, then every
        /// list relays out, then the background is updated again after the lists.
        /// </summary>
        private void OnAngleChanged()
        {
            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged();
            OnRelayout();
            backgroundView.OnAngleChanged();
        }

        private void OnRelayout()
        {
            topMenuListView?.OnRelayout();

            // Every cached preview view relays out, not only the current one.
            foreach (var kv in previewListViewDic)
            {
                kv.Value.OnRelayout();
            }
        }

        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
            switch (state)
            {
                case "OnAngleChanged":
                    // The angle change is handled only when param1 is a UnitSize; the size is not
                    // used beyond that check.
                    var size = param1 as UnitSize;
                    if (size != null)
                    {
                        FSLogger.InfoC("OnAngleChanged");
                        OnAngleChanged();
                    }

                    break;
                case "OnHighContrastChanged":
                    OnRelayout();
                    break;
                case "OnEnlargeChanged":
                    OnRelayout();
                    break;
                case "OnPartialChanged":
                    // Anything other than a bool in param1 is ignored.
                    if (param1 is bool)
                    {
                        var transparent = (bool)param1;
                        backgroundView.SetTransparent(transparent);
                    }

                    break;
                // Resets only the top menu list; focusedLayer and the preview views are not
                // touched, unlike InitState().
                case "InitState":
                    topMenuListView?.ResetLayerList();
                    break;
                case "CurrentFocusTile":
                    // A param1 that is not a Tile becomes null, and UpdatePreviewList then returns
                    // without doing anything.
                    currentFocusedTile = param1 as Tile;
                    UpdatePreviewList();
                    break;
                case "ShowToastPopupState":
                    // Only an edit-list preview view can show the toast; other view types ignore
                    // this state.
                    if (currentPreviewListView is SystemEditNListLayerView systemEditNListLayerView)
                    {
                        systemEditNListLayerView.ShowToastPopup();
                    }

                    break; ;
            }
        }

        private bool IsSystemLauncherMode()
        {
            return CurrentState.CurrentMode == ShowMode.Launcher;
        }
    }
}
