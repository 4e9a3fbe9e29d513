/*
 * Shows an account page. CreateViews builds an AccountBackground inside the parent Layout, and the
 * first LoadPage creates one account-list LayerView through LayerTypeManager and places it in the
 * background's "layer" layout. LoadPage runs on OnShow, on each view-model notification and on
 * ResetView. A "CurrentFocusTile" state change stores the tile and refreshes the list's
 * visibility. Start and Stop add and remove this view as an observer, guarded by vmStart.
 * CreateViews must succeed before any load, show, hide or angle change, because those use
 * backgroundView without a null check.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Account Page
    /// </summary>
    internal class AccountView : PageViewBase
    {
        /// <summary>
        /// The background view.
        /// </summary>
        private AccountBackground backgroundView = null;

        /// <summary>
        /// View model observed between Start and Stop, and handed to the list when the list is
        /// created.
        /// </summary>
        protected MultiLayerViewModel vm;

        protected Layout rootLayout;

        /// <summary>
        /// Indicates whether home state of "OnShow"
        /// </summary>
        private bool onShow = false;

        /// <summary>
        /// Indicates whether viewmodel observer is started.
        /// </summary>
        private bool vmStart = false;

        private static int lastSerial = 0;
        /// <summary>
        /// The post-increment gives the first instance 0, the next 1, and so on, and LogTag carries
        /// the number into this instance's log lines.
        /// </summary>
        internal readonly int Serial = lastSerial++;

        protected string LogTag;

        private LayerView currentPreviewListView = null;

        private bool usingShowInterval = false;

        private Tile currentFocusedTile = null;

        private readonly string defaultlayerType = "accountlist";

        public AccountView(MultiLayerViewModel vm)
        {
            LogTag = $"[Accountview_{Serial}]";
            FSLogger.DebugC("%s1.ctor", LogTag);
            this.vm = vm;
        }

        /// <summary>
        /// Returns the same list layer type for every tile, null included.
        /// </summary>
        internal string GetLayerType(Tile tile)
        {
            return defaultlayerType;
        }

        /// <summary>
        /// When parent is not a Layout, or is null, only an error is logged and backgroundView
        /// stays null. Every later method that touches the background relies on the else branch
        /// having run.
        /// </summary>
        public override void CreateViews(object parent)
        {
            rootLayout = parent as Layout;
            if (rootLayout == null)
            {
                FSLogger.ErrorC("parent is null!");
            }
            else
            {
                backgroundView = new AccountBackground(rootLayout as Layout);
                // Key events on the background layout go to OnKeyEvent, and OnDestroy detaches
                // this same handler.
                backgroundView.GetBgLayout().KeyEvent += OnKeyEvent;
            }

        }

        internal void ResetView(bool withAnimation)
        {
            LoadPage();
        }

        /// <summary>
        /// Builds the list on the first call only, then lays out the background again. Later calls
        /// only refresh visibility and layout.
        /// </summary>
        internal void LoadPage()
        {
            UpdateAccountList(false);

            backgroundView.UpdateLayout();
        }

        private void UpdateAccountList(bool withTimer = false)
        {
            // CheckTime is disposed when the using block ends, so it covers the whole update. Its
            // label records the timer flag, the focused tile ID and the show-interval flag.
            using (CheckTime ck = new CheckTime($"UpdateAccountList. withTimer = {withTimer}, focusedTile = {currentFocusedTile?.ID}, showInterval= {usingShowInterval}"))
            {
                MultiLayerViewModel mvm = vm;

                // The list is created once and reused. OnDestroy sets it back to null, so a load
                // after that would build a new one.
                if (currentPreviewListView == null)
                {
                    var layerType = defaultlayerType;
                    currentPreviewListView = Singleton<LayerTypeManager>.GetInstance().Create(layerType, mvm);

                    // Create may return null. In that case no list exists, and every later list
                    // call in this class is skipped through the null-conditional operator.
                    if (currentPreviewListView != null)
                    {
                        // The forced style is set before CreateViews, and SyncRow is set before
                        // ResetViews(true), so the list is built with the account style and reset
                        // with row sync already on.
                        currentPreviewListView.ForcedLayerStyle = "accountlist01";
                        currentPreviewListView.CreateViews(backgroundView.GetLayout("layer"));
                        currentPreviewListView.SyncRow = true;
                        currentPreviewListView.ResetViews(true);
                        backgroundView.GetLayout("layer")?.UpdateLayout();
                    }
                }

                // Reports whether the background layout is on screen within rootLayout, together
                // with the current focused tile, which may be null.
                CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));
            }
        }
        private void CheckVisibility(bool visible)
        {
            currentPreviewListView?.NotifyVisibilityChange(currentFocusedTile, visible);
        }

        /// <summary>
        /// Only key-down events are examined. The method returns false for every key, so it never
        /// marks the event as handled.
        /// </summary>
        private bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("Key : %s1", e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        {

                        }
                        break;
                    case "Down":
                        {

                        }
                        break;
                    case "Right":
                        {

                        }
                        break;
                    case "Left":
                        {

                        }
                        break;
                }
            }
            return false;
        }





        /// <summary>
        /// Focus goes to the list only when the view model finds the tile in a group, meaning an
        /// index of 0 or more. The result is then true even if no list exists; otherwise it is
        /// false.
        /// </summary>
        private bool TrySetFocus(Tile focusTile)
        {
            if (focusTile == null)
                FSLogger.DebugC("focusTile is null");

            var idx = vm.FindGroupIndex(focusTile);
            if (idx >= 0)
            {
                currentPreviewListView?.SetFocus(false, focusTile);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Focus is taken only while the window is focused and the page is shown. A given tile goes
        /// through TrySetFocus. With no tile, defaultFocus chooses InitFocus when true or AutoFocus
        /// when false, and a missing list gives false.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            FSLogger.DebugC("");
            if (CurrentState.WindowFocused && CurrentState.Shown)
            {
                if (curr != null)
                {
                    return TrySetFocus(curr);
                }
                else
                {
                    SetFocusType type = defaultFocus ? SetFocusType.InitFocus : SetFocusType.AutoFocus;
                    var result = currentPreviewListView?.TrySetFocus(type) ?? false;
                    return result;
                }
            }

            return false;
        }

        /// <summary>
        /// vmStart stops the observer from being added twice. Stop and OnDestroy clear it.
        /// </summary>
        public override void Start()
        {
            FSLogger.DebugC("");
            if (!vmStart)
            {
                vm.AddObserver(this);
                vmStart = true;
            }
        }

        public override void Stop(bool keepVM)
        {
            FSLogger.DebugC("");
            if (vmStart)
            {
                vm.RemoveObserver(this);
                vmStart = false;
            }
        }

        public override void OnNotify(PageViewModelEventArgs args)
        {
            FSLogger.DebugC("");
            LoadPage();
        }

        /// <summary>
        /// The onShow flag makes repeated calls do nothing until OnHide clears it. The page loads
        /// first, then the list and background are shown, visibility is checked again, and
        /// page-loading completion is signalled last.
        /// </summary>
        public override void OnShow(bool withAni)
        {
            FSLogger.DebugC("");
            if (onShow)
            {
                return;
            }
            onShow = true;

            LoadPage();
            currentPreviewListView?.OnShow(false);
            backgroundView.OnShow();
            CheckVisibility(backgroundView.GetBgLayout().IsOnScreen(rootLayout));

            CurrentState.PageLoadingCompletedInvoke();
        }


        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("oldFocus = %s1, newFocus =%s2", FSLogger.GetEnumName(oldFocus.Type), FSLogger.GetEnumName(newFocus.Type));
            currentPreviewListView?.OnFocusTransition(oldFocus, newFocus, animate);
        }

        /// <summary>
        /// Clears onShow so the next OnShow runs in full, and reports the list as not visible.
        /// </summary>
        public override void OnHide()
        {
            FSLogger.DebugC("");
            onShow = false;
            currentPreviewListView?.OnHide();
            backgroundView.OnHide();
            CheckVisibility(false);
        }

        /// <summary>
        /// Tears down in order: the observer, then the list, then the background with its key
        /// handler. Each step checks its own flag or null, so a second call does nothing.
        /// </summary>
        public override void OnDestroy()
        {
            FSLogger.DebugC("");
            if (vm != null)
            {
                if (vmStart)
                {
                    vm.RemoveObserver(this);
                    vmStart = false;
                }
            }

            if (currentPreviewListView != null)
            {
                currentPreviewListView.OnDestroy();
                currentPreviewListView = null;
            }

            if (backgroundView != null)
            {
                FSLogger.InfoC("");
                backgroundView.GetBgLayout().KeyEvent -= OnKeyEvent;
                backgroundView.OnDestroy();
                backgroundView = null;
            }
        }

        /// <summary>
        /// Always returns null. The focus passed in through state changes is kept only in
        /// currentFocusedTile.
        /// </summary>
        public override Tile GetFocusedTile()
        {
            return null;
        }

        /// <summary>
        /// Resets the window size first, then lets the background adjust to the new angle, passing
        /// whether the page is currently shown.
        /// </summary>
        private void OnAngleChanged()
        {
            VPGUIConfig.ResetWindowSize();
            backgroundView.OnAngleChanged(onShow);
        }

        public override void OnStateChanged(string state, object param1, object param2 = null)
        {
            switch (state)
            {
                case "OnAngleChanged":
                    // param1 only gates the change here: anything other than a UnitSize causes the
                    // angle change to be ignored.
                    var unitSize = param1 as UnitSize;
                    if (unitSize != null)
                    {
                        FSLogger.InfoC("%s1.OnAngleChanged", LogTag);
                        OnAngleChanged();
                    }
                    break;

                case "CurrentFocusTile":
                    // A param1 that is not a Tile sets the focused tile to null. The list update
                    // that follows then reports visibility with that tile.
                    currentFocusedTile = param1 as Tile;
                    UpdateAccountList(false);
                    break;
            }

            FSLogger.DebugC("AccountView OnStateChanged : %s1", state);
        }
    }
}
