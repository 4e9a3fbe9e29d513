/*
 * Runs a list layer that can be in select mode, menu mode or move mode, on top of the base list
 * view. Each mode is a flag: bSelectModeActivated, bMenuModeActivated, or bMoveModeActivated
 * together with the list's edit mode. Keys from baseList, item click events, mouse-wheel events,
 * focus transitions, hide and relayout all call the same start, cancel and finish methods. These
 * methods flip the flags, set or clear the list's editable and focusable range, send DIM and
 * move-mode view events, and speak the outcome through TtsPlayer. The view model holds the moving
 * tiles: RequestMove adds a tile, StartMoveMode puts the list in edit mode around it, and
 * FinishMoveMode or CancelMoveMode end the move through OnMoveModeFinished. A Return press is
 * timed, so holding it for one second runs LongPressAction instead of a click.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.Tv.App.CoBA.Edenview.ResourceEdenView;
using TextType = Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.TextType;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    //
    //  EditModeListLayerView
    //
    /// <summary>
    /// EditModeView is the LayerView which supports edit mode and menu mode.
    /// Select mode, Menu mode and Move mode are implemented using EditModeView.
    /// Select mode is used when the current view is Launcher app and Settings app
    /// Opening a menu on an item can switch into Select mode.
    /// Moving a item using "Arrow icon" could switch into Move mode.
    /// </summary>
    /// <remarks>
    /// <list type="bullet">
    /// <item>
    /// <term>Select Mode</term>
    /// <description>
    /// A highlighted border can appear around a title,
    /// when appropriate, to indicate that the menu key or left/right arrow key
    /// has been pressed. During Select mode, moving the cursor to another title
    /// can open a menu.
    /// </description>
    /// </item>
    /// <item>
    /// <term>Menu Mode</term>
    /// <description>
    /// When pressing the yellow key, a menu can be displayed for certain areas
    /// (e.g. Add, Rename, Move, Favorite, Delete etc.)
    /// </description>
    /// </item>
    /// <item>
    /// <term>Move Mode</term>
    /// <description>
    /// Allows a user to move items using the directional buttons on the remote control.
    /// </description>
    /// </item>
    /// </list>
    /// </remarks>
    internal class EditModeNListLayerView : CommonNListLayerView
    {
        /// <summary>
        /// Layer type string returned by GetLayerType.
        /// </summary>
        public static readonly string TYPE = "list";
        /// <summary>
        /// Menu for the item at showMenuGroupIndex/showMenuItemIndex. HideMenu hides it, disposes
        /// it and sets it to null. FocusToMenu gives it focus. UpDownKeyProcess reads its
        /// bIsLocatedOnTop flag to pick which arrow key moves into it.
        /// </summary>
        protected BaseMenu menu;

        protected override bool ListMotionEnable => true;

        /// <summary>
        /// Auto-cancel timer for move mode: 30000 ms when FSSystemProperty.IsDebugMode is set,
        /// 10000 ms otherwise. It only starts when RequestMove asked for a timeout and the list is
        /// in edit mode. Its tick cancels move mode.
        /// </summary>
        private Tizen.NUI.Timer moveFinishTimer = new Tizen.NUI.Timer((uint)(FSSystemProperty.IsDebugMode ? 30000 : 10000));
        /// <summary>
        /// One-second hold threshold for Return. ProcessKeyReturn starts it. Any other key-down, a
        /// Return key-up, a focus transition and StopLongPressTimer stop it.
        /// </summary>
        private Tizen.NUI.Timer longPressTimer = new Tizen.NUI.Timer(1000);

        /// <summary>
        /// True while a Return press is waiting on longPressTimer. The tick only acts if this is
        /// still true, so a release or another key before the second is up makes the tick do
        /// nothing.
        /// </summary>
        private bool returnKeyPressed = false;
        /// <summary>
        /// Set once the tick has fired for the current press. A held Return keeps sending
        /// key-downs, and this flag stops ProcessKeyReturn from restarting the timer for them. It
        /// is cleared on Return key-up and by StopLongPressTimer.
        /// </summary>
        private bool longPressFired = false;
        /// <summary>
        /// Copied from RequestMove's useTimeout. It gates StartMoveFinishTimer. StopMoveFinishTimer
        /// resets it to false, but only when it stops a running timer.
        /// </summary>
        private bool useMoveTimeout = false;

        /// <summary>
        /// Focused (group, item) read right after MoveOrigin in CancelMoveMode and passed to
        /// OnMoveModeFinished. It stays (-1, -1) until the first cancel.
        /// </summary>
        protected (int, int) editmodeCancelPosition = (-1, -1);
        /// <summary>
        /// True between StartMenuMode and CancelMenuMode. While it is set, Left/Right, Up/Down and
        /// Execute are handled as menu navigation instead of plain list navigation.
        /// </summary>
        protected bool bMenuModeActivated = false;
        /// <summary>
        /// True between StartSelectMode and FinishSelectMode. It also keeps SetDim from dimming
        /// this layer.
        /// </summary>
        protected bool bSelectModeActivated = false;

        // duplicate variables to continue menu when scrolling items
        private int showMenuGroupIndex = 0;
        /// <summary>
        /// Item index that ShowMenu was last called with. ListFocusChange compares the new focus
        /// with this pair to tell whether focus has left the menu's item.
        /// </summary>
        private int showMenuItemIndex = 0;
        /// <summary>
        /// Set by ListFocusChange when focus moves off the menu's item while menu mode is on.
        /// OnItemClickEvent reads it and clears it, and while it is set a long press does not move
        /// focus into the menu.
        /// </summary>
        private bool updateMenu = false;
        /// <summary>
        /// Cleared when HideMenu disposes the menu. OnFocusTransition only closes the menu on a
        /// menu-to-page transition while this is false.
        /// </summary>
        protected bool bHasMoveItemInMenu = false;
        /// <summary>
        /// When true, FinishSelectMode skips the hold-to-select toast. Every FinishSelectMode call
        /// resets it to false, on both of its paths.
        /// </summary>
        internal bool bIsLongPressed = false;
        /// <summary>
        /// CheckStopVideo sets this to false once uptime is past 120 seconds. After that the method
        /// returns at once and no longer reads the uptime file.
        /// </summary>
        private bool IsNeedStopVideo = true;

        /// <summary> Constructor </summary>
        public EditModeNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            // Per-instance tag, used in SetDim's log lines.
            tag = "LayerEdit_" + Serial.ToString();
            SyncRow = true;
            // A NUI timer tick that returns false stops the timer, so each Start gives at most one
            // timeout cancel.
            moveFinishTimer.Tick += (source, args) =>
            {
                FSLogger.InfoC("Tick in moveFinishTimer !!!");
                CancelMoveMode();
                return false;
            };

            // The long-press tick acts only if Return is still held. It clears returnKeyPressed
            // and sets longPressFired so key repeats do not restart the timer. Because the timer
            // has now stopped, the later key-up in CheckKeyUpEvent does not click a second time.
            longPressTimer.Tick += (source, args) =>
            {
                FSLogger.InfoC("Tick in longPressTimer (Return key)");
                if (returnKeyPressed)
                {
                    returnKeyPressed = false;
                    longPressFired = true;

                    // If the layer lost focus while Return was held, the press is dropped with no
                    // action.
                    if (!Focused)
                    {
                        return false;
                    }

                    baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                    // LongPressAction gets the first claim on the hold. When it declines (the
                    // default here returns false), the hold falls back to a normal item click.
                    if (LongPressAction(groupIndex, itemIndex) == false)
                    {
                        OnItemClick(groupIndex, itemIndex);
                    }
                }
                return false;
            };
        }

        /// <summary> Alloc LayerView </summary>
        public static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            // The description argument is not read. Every call builds a fresh layer over the given
            // view model.
            return new EditModeNListLayerView(vm);
        }

        public override void ListEditModeExit()
        {
            // Overridden to only log.
            FSLogger.InfoC("ListEditModeExit");
        }

        /// <summary>
        /// Creates ContentView.
        /// </summary>
        /// <param name="parent"></param>
        public override void CreateViews(object parent)
        {
            // Create baseArea and layerBg
            base.CreateViews(parent);

            // Attach an event handler for the key event to the parent layout
            baseList.KeyEvent += OnLayerKeyEvent;
            // Edit-mode look of the list: 0.1 opacity and arrows of 4x4 units on both the next and
            // previous sides.
            baseList.EditModeOpacity = 0.1f;
            baseList.EditModeArrowNext.UnitSizeWidth = 4;
            baseList.EditModeArrowNext.UnitSizeHeight = 4;
            baseList.EditModeArrowPrev.UnitSizeWidth = 4;
            baseList.EditModeArrowPrev.UnitSizeHeight = 4;

            // Register the mouse wheel event to content views
            layerBg.WheelEvent += layerBg_WheelEvent;
        }

        /// <summary>
        /// Any wheel scroll on the background ends every mode before the base class scrolls: first
        /// the menu, then the move (the tile goes back to its origin), then select mode. It returns
        /// false whatever the base returns.
        /// </summary>
        protected override bool layerBg_WheelEvent(object source, Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            CancelMenuMode(true, true);
            CancelMoveMode();
            FinishSelectMode(true);
            base.layerBg_WheelEvent(source, e);
            return false;
        }

        /// <summary>
        /// Teardown order: unhook the key handler, cancel a move that is still in edit mode, unhook
        /// the wheel handler, then dispose both timers through EraseUtil by ref, and only then the
        /// base teardown.
        /// </summary>
        public override void OnDestroy()
        {
            if (baseList != null)
            {
                baseList.KeyEvent -= OnLayerKeyEvent;
            }

            // A list still in edit mode is cancelled here, so the moving tile is put back at its
            // origin before the layer goes away.
            if (GetEditModeState())
            {
                CancelMoveMode();
            }

            layerBg.WheelEvent -= layerBg_WheelEvent;

            EraseUtil.DisposeAndEraseTimer(ref moveFinishTimer);
            EraseUtil.DisposeAndEraseTimer(ref longPressTimer);
            base.OnDestroy();
        }
        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool controlBridge = false)
        {
            // A list still in edit mode is cancelled first, so the moving tile is back at its
            // origin before the base reset runs.
            if (baseList.EditModeEnabled)
            {
                CancelMoveMode();
            }

            base.ResetViews(needDefaultFocus, defaultFocus, controlBridge);
        }

        /// <summary> Start move mode if you need </summary>
        public override bool TryStartMoveMode(int focusedLayerCount)
        {
            // If there is 'Moving Tile', start move mode.
            if (vm.IsExistMovingTile())
            {
                // If the list is not already editing, soft focus goes to the moving tile's origin
                // position (the true argument). It falls back to group 0, item 0 when no position
                // comes back, so the AutoFocus that follows lands on it.
                if (!baseList.EditModeEnabled)
                {
                    var position = vm.GetMovingPosition(true); // moving tile position
                    SetLastFocusIndex(position?.Group ?? 0, position?.Item ?? 0, LastFocusOffset);
                }

                // Returns true as soon as a moving tile exists, whether or not StartMoveMode
                // manages to enter edit mode.
                TrySetFocus(SetFocusType.AutoFocus);
                StartMoveMode();
                return true;
            }
            // If this layer is not the last layer, Cancel menu mode.
            else if (focusedLayerCount != layerCount)
            {
                // When focusedLayerCount differs from layerCount, an open menu on this layer is
                // closed without popping focus.
                CancelMenuMode(false);
            }

            return false;
        }

        /// <summary> start selectmode </summary>
        private void StartSelectMode()
        {
            // Turns the page dim on and enables outside-touch handling. It limits focus and edit
            // preparation to the editable span of the last focused group (usingFocusedIndex), not
            // the menu's group.
            FSLogger.InfoC("<<StartSelectMode>>");
            bSelectModeActivated = true;
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT, new ViewEventArgs(Constant.Event.DIM, Constant.Event.ON));

            EnableOutsideTouchEvent();
            SetMenuModeRange(true, true, true);
            // On SET_MOVE pages the list's automatic edit-mode exit is turned off until
            // FinishSelectMode turns it back on.
            if (GetMenuFocusType() == FocusType.SET_MOVE)
            {
                FSLogger.InfoC("baseList.AutoEditModeExitEnabled = false");
                baseList.AutoEditModeExitEnabled = false;
            }

            bIsInEditMode = true;
        }

        /// <summary> Finish select mode </summary>
        protected bool FinishSelectMode(bool popFocus, bool withDimOff = true)
        {
            // Undoes StartSelectMode and returns true only if select mode was active. popFocus
            // sends a POP view event and withDimOff turns the dim off.
            FSLogger.InfoC("<<FinishSelectMode>>");
            if (bSelectModeActivated)
            {
                bSelectModeActivated = false;
                bIsInEditMode = false;
                if (GetMenuFocusType() == FocusType.SET_MOVE)
                {
                    FSLogger.InfoC("baseList.AutoEditModeExitEnabled = true");
                    baseList.AutoEditModeExitEnabled = true;
                }

                // Clears the focusable range and restores hover on fixed tiles. If the list is not
                // editing, it also exits edit mode.
                SetMenuModeRange(false);

                if (popFocus)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.POP, null);
                }

                if (withDimOff)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT, new ViewEventArgs(Constant.Event.DIM, Constant.Event.OFF));
                }

                UpdateIndicator();
                DisableOutsideTouchEvent();
                // On SET_MOVE pages, when select mode ended neither through a long press nor with
                // a menu open, a hint toast is shown while VPGUIConfig.LONGPRESS_POPUP_COUNT is
                // above zero. Each showing takes one off that shared counter, so a count of 3
                // gives three toasts in all.
                if (GetMenuFocusType() == FocusType.SET_MOVE && VPGUIConfig.LONGPRESS_POPUP_COUNT > 0 && bIsLongPressed == false && bMenuModeActivated == false)
                {
                    --VPGUIConfig.LONGPRESS_POPUP_COUNT;
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT,
                        new ViewEventArgs(Constant.Event.SHOW_TOAST_POPUP, "TV_SID_HOME_CCJAN_EDIT_LIST_PRESS_HOLD_SELECT_BUTTON"));
                }
                FSLogger.InfoC("bSelectModeActivated:%s", bSelectModeActivated ? "T" : "F");
                // Reset on both paths, so a long-press marker never carries over to the next
                // select-mode exit.
                bIsLongPressed = false;
                return true; // Select mode is finish.
            }
            else
            {
                FSLogger.InfoC("SelectMode already finished");
                bIsLongPressed = false;
                return false; // Select mode already finish
            }
        }

        /// <summary> Request open menu on the tile </summary>
        public override bool RequestMenu(Tile tile)
        {
            FSLogger.InfoC("");
            // The tile must exist and take focus first. SET_MOVE pages then enter select mode
            // instead of opening a menu. Other pages open the focused item's menu as movable and
            // enter menu mode only if it was shown. Returns false otherwise.
            if (tile != null && SetFocus(false, tile))
            {
                if (GetMenuFocusType() == FocusType.SET_MOVE)
                {
                    StartSelectMode();
                    return true;
                }
                else if (ShowFocusedItemMenu(true))
                {
                    StartMenuMode();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// long press action.
        /// each app's item will be override.
        /// </summary>
        protected virtual bool LongPressAction(int groupIndex, int itemIndex)
        {
            // The default declines the long press, so the tick and LongPressExecute fall back to
            // OnItemClick.
            return false;
        }

        /// <summary> Get menu focus type of app. </summary>
        protected virtual FocusType GetMenuFocusType()
        {
            // Default menu focus type. Select mode, the hint toast, the TOUCH_OUT split and the
            // select-mode click rules only apply while this stays SET_MOVE.
            return FocusType.SET_MOVE;
        }

        /// <summary> Get page focus type of app. </summary>
        protected virtual FocusType GetPageFocusType()
        {
            // Page focus type, compared with focus transitions in OnFocusTransition.
            return FocusType.EDIT_PAGE;
        }

        /// <summary> Get popup focus type of app. </summary>
        protected virtual FocusType GetPopUpFocusType()
        {
            // Popup focus type. A popup-to-page transition ends all modes, and a page-to-popup
            // transition closes the menu.
            return FocusType.POPUP;
        }

        /// <summary> start menu mode </summary>
        protected void StartMenuMode()
        {
            FSLogger.InfoC("MenuDisplayed:%s", bMenuModeActivated ? "T" : "F");
            // Does nothing when menu mode is already on. Otherwise it stops the list dispatching
            // gesture events, sets the edit and focus range to the menu's group, refreshes the
            // indicator and forces a data refresh of the list.
            if (!bMenuModeActivated)
            {
                // Only AppEditNListLayerView instances hide the toast popup at this point.
                if (this is AppEditNListLayerView)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT,
                        new ViewEventArgs(Constant.Event.HIDE_TOAST_POPUP, null));
                }
                bMenuModeActivated = true;
                FSLogger.InfoC("MenuDisplayed:%s", bMenuModeActivated ? "T" : "F");
                CurrentState.MenuDisplayed = true;
                baseList.DispatchGestureEvents = false;
                SetMenuModeRange(true);
                UpdateIndicator();
                baseList.NotifyDataChanged(true);
            }
        }

        /// <summary> cancle menu mode </summary>
        protected virtual bool CancelMenuMode(bool popFocus, bool withDimOff = true, bool bCancelByTouchOut = false)
        {
            FSLogger.InfoC("MenuDisplayed:%s", bMenuModeActivated ? "T" : "F");
            // The condition reduces to this: SET_MOVE pages always run the cancel, and other pages
            // only when menu mode is on. On SET_MOVE pages it therefore returns true even when no
            // menu was open.
            if ((GetMenuFocusType() != FocusType.SET_MOVE && bMenuModeActivated) ||
                (GetMenuFocusType() == FocusType.SET_MOVE))
            {
                if (this is AppEditNListLayerView)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT,
                        new ViewEventArgs(Constant.Event.HIDE_TOAST_POPUP, null));
                }
                // Restores the full focus range and, when withDimOff is set and the list is not
                // editing, exits edit mode. Gestures are turned back on before the menu is
                // disposed and the selection marks are cleared.
                SetMenuModeRange(false, withDimOff);
                baseList.DispatchGestureEvents = true;
                bMenuModeActivated = false;
                FSLogger.InfoC("MenuDisplayed:%s", bMenuModeActivated ? "T" : "F");

                CurrentState.MenuDisplayed = false;
                HideMenu();

                UnSelected();

                UpdateIndicator();
                return true; // edit mode is exit (= menu close)
            }
            return false; // menu is not open
        }

        /// <summary>
        /// Clears the Selected mark that FocusToMenu sets on the menu's item.
        /// </summary>
        private void UnSelected()
        {
            // Walks every group and item, but only views the list has loaded can be changed. A
            // selected view is cleared and, unless it is the last focused item, gets OnUnfocused
            // so its focus look is dropped too.
            for (int groupIndex = 0; groupIndex < bridge.GetGroupCount(); groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < bridge.GetItemCount(groupIndex); itemIndex++)
                {
                    // Get loaded view
                    if (baseList.GetLoadedItemView(groupIndex, itemIndex) is TileView view)
                    {
                        if (view.Selected == true)
                        {
                            view.Selected = false;
                            if (groupIndex != LastFocusGroupIndex || itemIndex != LastFocusItemIndex)
                            {
                                view.OnUnfocused();
                            }
                        }
                    }
                }
            }
        }
        public override void OnHide()
        {
            // Leaving the screen ends all three modes, with focus popped and dim off, before the
            // base hide.
            CancelMenuMode(true, true);
            CancelMoveMode();
            FinishSelectMode(true);
            base.OnHide();
        }

        /// <summary> focus to menu </summary>
        /// <returns> If show menu then return true, otherwise return false </returns>
        protected bool FocusToMenu()
        {
            FSLogger.InfoC("MenuDisplayed:%s", bMenuModeActivated ? "T" : "F");
            // Returns true whenever menu mode is on, even if the menu is null or the last focused
            // item has no view model. Only when both exist is the item marked Selected, a
            // MenuState pushed for this page's menu focus type and the menu focused. With menu
            // mode off, any leftover menu is hidden and false is returned.
            if (bMenuModeActivated)
            {
                if (menu != null)
                {
                    var tileViewModel = bridge.GetDataItem(LastFocusGroupIndex, LastFocusItemIndex);
                    if (tileViewModel != null)
                    {
                        // Update view state
                        if (baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) is TileView tileView)
                        {
                            tileView.Selected = true;
                        }

                        // Move focus
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.PUSH,
                                                        new MenuState(GetMenuFocusType(), tileViewModel.Tile));
                        menu.TrySetFocus();
                    }
                }
                return true;
            }
            else
            {
                HideMenu();
            }
            return false;
        }

        /// <summary> try start move mode </summary>
        public override bool RequestMove(Tile tile, bool useTimeout)
        {
            FSLogger.InfoC("<<RequestMove>> - START");
            FSLogger.InfoC("RequestMove tile = %s, useMoveTimeout? : %s", tile?.ID, useMoveTimeout ? "T" : "F");
            // Saved before the tile is queued. StartMoveMode reads it through StartMoveFinishTimer
            // to decide on the auto-cancel timeout.
            useMoveTimeout = useTimeout;

            // add tile to the move desk.
            vm.AddMoveTile(tile);

            FSLogger.InfoC("CurrentState.Shown : %s", CurrentState.Shown ? "T":"F");

            // Let's try to start move mode. if app is Shown.
            if (CurrentState.Shown)
            {
                // Set when the tile's second-level parent, from GetParent(tile, 2), has one of the
                // three IDs checked below.
                bool stopMove = false;
                Tile parent = NewPageModel.GetInstance().GetParent(tile, 2);
                if (parent != null)
                {
                    FSLogger.InfoC("Current layer: %s", parent.ID);
                    if (parent.ID == "d/menu.category" || parent.ID == "s/source" || parent.ID == "s/setting")
                    {
                        stopMove = true;
                    }
                }
                FSLogger.InfoC("");
                // Outside SHORTCUT mode, and for tiles not under those parents, move mode does not
                // start here. Any tile already in the move list is cancelled with CANCEL_MOVE, and
                // true is returned early without raising the layout. Move mode only starts in this
                // method in SHORTCUT mode or under those parents.
                if (CurrentState.CurrentMode != ShowMode.SHORTCUT && stopMove == false)
                {
                    var movePosition = vm.GetMovingPosition(false); // move tile info
                    if (movePosition != null)
                    {
                        FSLogger.InfoC("CancelMoveMode at groupIndex=%d itemIndex=%d",
                                movePosition.Group, movePosition.Item);
                        OnMoveModeFinished(movePosition.Group, movePosition.Item, MoveMode.CANCEL_MOVE);
                    }
                    FSLogger.InfoC("movePosition: %s", movePosition == null ? "movePosition is NULL" : "movePosition is NOT NULL");
                    return true; // continuously process new move tile.
                }
                else
                {
                    FSLogger.InfoC("StartMoveMode");
                    StartMoveMode();
                }
            }
            else // don't start move mode and reset move item
            {
                // While the app is not shown, the queued move is cancelled at once so it does not
                // wait for the next show. The layout is still raised below.
                FSLogger.ErrorC("App is not shown, don't start move mode now");
                var movePosition = vm.GetMovingPosition(false);
                if (movePosition != null)
                {
                    FSLogger.InfoC("CancelMoveMode at groupIndex=%d itemIndex=%d",
                            movePosition.Group, movePosition.Item);
                    OnMoveModeFinished(movePosition.Group, movePosition.Item, MoveMode.CANCEL_MOVE);
                }
            }
            // Reached in the StartMoveMode path and in the not-shown path.
            parentLayout.RaiseToTop();
            FSLogger.InfoC("<<RequestMove>> - FINISH");
            return true;
        }

        internal override void OnItemMovedEvent(int groupIndex, int fromIndex, int toIndex)
        {
            FSLogger.InfoC("groupIndex: %d, fromIndex: %d, toIndex: %d", groupIndex, fromIndex, toIndex);
            // Passes the list's group and from/to indices to vm.ItemMoved unchanged.
            vm.ItemMoved(groupIndex, fromIndex, toIndex);
        }

        /// <summary> Confirm new item position </summary>
        internal override bool FinishMoveMode()
        {
            FSLogger.InfoC("<<FinishMoveMode>>");
            FSLogger.InfoC("EditModeEnabled = %s", baseList.EditModeEnabled ? "T" : "F");
            // Cleared first, even when move mode turns out not to be active.
            bNoExit_OnEditModeExited = false;
            FSLogger.InfoC("bMoveModeActivated = %s", bMoveModeActivated ? "T" : "F");
            if (bMoveModeActivated)
            {
                bMoveModeActivated = false;

                // The list leaves edit mode before the moving position is read.
                baseList.ExitEditMode(true);

                DisableOutsideTouchEvent();
                var movePosition = vm.GetMovingPosition(false);
                // If every moving tile was removed during the move, the currently focused index is
                // used as the finish position. An extra UPDATE_MOVE event and a dim-off are sent
                // here, on top of the ones OnMoveModeFinished sends.
                if (movePosition == null)
                {
                    FSLogger.DebugC("Moving tiles are all removed!");
                    baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ON_CHANGE_MOVE_MODE, MoveMode.UPDATE_MOVE);
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT,
                        new ViewEventArgs(Constant.Event.DIM, Constant.Event.OFF));
                    movePosition = new ListViewModel.Position(groupIndex, itemIndex, -1);
                }

                // Confirms the tile at its current position, then moves focus, sends the events
                // and speaks the updated text.
                OnMoveModeFinished(movePosition.Group, movePosition.Item, MoveMode.UPDATE_MOVE);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns null when baseList is null or vm has no position for the tile. Otherwise it
        /// returns whatever the list gives for that slot.
        /// </summary>
        public Tizen.TV.FLUX.Component.Component GetLoadedItemView(Tile tile)
        {
            if (baseList != null)
            {
                var position = vm.GetPosition(tile);
                if (position != null)
                {
                    var view = baseList.GetLoadedItemView(position.Group, position.Item);
                    return view;
                }
            }

            return null;
        }

        /// <summary> Move item to its origin position </summary>
        protected bool MoveOrigin()
        {
            // Puts the focused (moving) item back at its origin index, from
            // vm.GetMovingPosition(true). It fails only when nothing is focused. An origin that is
            // missing or outside 0..count-1 of the focused group is skipped, but the method still
            // returns true. E.g. focus at item 5 with origin 2: bridge moves 5 to 2, and focus
            // follows to item 2.
            baseList.GetFocusedItemIndex(out var groupIndex, out var focusItemIndex);
            if (groupIndex < 0 || focusItemIndex < 0)
            {
                FSLogger.ErrorC("GetFocusedItemIndex - Not found");
                return false;
            }

            var originPosition = vm.GetMovingPosition(true);
            if (originPosition != null && originPosition.Item >= 0 && originPosition.Item < bridge.GetItemCount(groupIndex))
            {
                FSLogger.InfoC("originPosition.Group: %d, focusItemIndex: %d, originPosition.Item: %d",
                    originPosition.Group, focusItemIndex, originPosition.Item);
                bridge.Move(originPosition.Group, focusItemIndex, originPosition.Item);
                SetLastFocusIndex(groupIndex, originPosition.Item, LastFocusOffset);
                baseList.SetFocusTo(LastFocusGroupIndex, LastFocusItemIndex);
            }

            return true;
        }

        /// <summary> move item to origin if move mode is activating </summary>
        public override bool CancelMoveMode()
        {
            FSLogger.InfoC("<<CancelMoveMode>>");
            FSLogger.InfoC("EditModeEnabled = %s", baseList.EditModeEnabled ? "T" : "F");
            bNoExit_OnEditModeExited = false;
            // On SET_MOVE pages, select and menu modes are ended first, so a cancel also leaves
            // those states even when no move is active.
            if (GetMenuFocusType() == FocusType.SET_MOVE)
            {
                FinishSelectMode(true);
                CancelMenuMode(true);
            }
            // The dim is turned off even if move mode was not active.
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT, new ViewEventArgs(Constant.Event.DIM, Constant.Event.OFF));
            FSLogger.InfoC("bMoveModeActivated = %s", bMoveModeActivated ? "T" : "F");
            if (bMoveModeActivated)
            {
                bMoveModeActivated = false;

                baseList.ExitEditMode(true);

                DisableOutsideTouchEvent();

                // After MoveOrigin, focus sits on the origin slot. That index is saved in
                // editmodeCancelPosition and reported with CANCEL_MOVE. A false result (nothing
                // focused) skips the finish step.
                if (MoveOrigin())
                {
                    baseList.GetFocusedItemIndex(out editmodeCancelPosition.Item1, out editmodeCancelPosition.Item2);
                    OnMoveModeFinished(editmodeCancelPosition.Item1, editmodeCancelPosition.Item2, MoveMode.CANCEL_MOVE);
                }
                FSLogger.InfoC("MenuDisplayed:%s", bMenuModeActivated ? "T" : "F");
                return true; // edit mode is exit
            }
            return false; // move mode is not activate
        }

        protected void OnMoveModeFinished(int groupIndex, int itemIndex, MoveMode moveMode)
        {
            FSLogger.InfoC("LauncherView.OnMoveModeFinished group=%d item=%d mode=%s",
                            groupIndex, itemIndex, FSLogger.GetEnumName(moveMode));

            // vm.FinishMoving returns the tile's final position. When it returns null, item 0 of
            // the given group is focused instead.
            var position = vm.FinishMoving(groupIndex, itemIndex, moveMode);
            if (position == null)
            {
                position = new ListViewModel.Position(groupIndex, 0, -1);
            }
            MoveModeSetFocus(position.Group, position.Item);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ON_CHANGE_MOVE_MODE, moveMode);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT,
                                new ViewEventArgs(Constant.Event.DIM, Constant.Event.OFF));
            // Stopping the timer also clears useMoveTimeout when the timer was running.
            StopMoveFinishTimer();

            // The spoken text is the updated text for UPDATE_MOVE and the cancelled text for any
            // other mode, followed by a space and the tile's title. With no tile or title, only
            // the text and a trailing space remain.
            var result = moveMode == MoveMode.UPDATE_MOVE ?
                Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_UPDATED) :
                Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_CANCELED);

            var tileViewModel = vm.GetTileViewModel(position.Group, position.Item);
            result += " " + tileViewModel?.Tile?.CurrentElement?.Title;
            TtsPlayer.Play(result, TtsPlayer.ContentPosition.PRIORITY_0);

            UpdateIndicator();
        }

        /// <summary> Set dim </summary>
        internal override void SetDim(bool isDim)
        {
            // There are three cases. While select or move mode is on, this layer is never dimmed
            // and its background is raised. While the list is editing, a dim request passes
            // through with the background raised. Otherwise the layer dims unless its menu is
            // open, so isDim true with menu mode on gives no dim.
            if (bSelectModeActivated || bMoveModeActivated)
            {
                bool value = false;
                base.SetDim(value);
                layerBg.RaiseToTop();
                FSLogger.InfoC("tag: %s - Set DIM: %s!!!", tag, (value ? "T" : "F"));
            }
            else if (baseList.EditModeEnabled & isDim)
            {
                base.SetDim(isDim);
                layerBg.RaiseToTop();
                FSLogger.InfoC("tag: %s - Set DIM: %s!!!", tag, (isDim ? "T" : "F"));
            }
            else
            {
                bool value = isDim && !bMenuModeActivated;
                base.SetDim(value);
                FSLogger.InfoC("tag: %s - Set DIM: %s!!!", tag, (value ? "T" : "F"));
            }
        }

        #region Private method
        /// <summary>
        /// start move mode
        /// </summary>
        private void StartMoveMode()
        {
            FSLogger.InfoC("<<StartMoveMode>> - START");
            // Set before any early return. FinishMoveMode and CancelMoveMode clear it.
            bNoExit_OnEditModeExited = true;

            var movePosition = vm.GetMovingPosition(false);
            // Nothing is in the move list, so the method stops.
            if (movePosition == null)
            {
                FSLogger.DebugC("Can't start move mode, moving item is empty");
                return;
            }

            FSLogger.InfoC("StartMoveMode at groupIndex=%d itemIndex=%d", movePosition.Group, movePosition.Item);

            // Without list focus, a soft focus index is set and AutoFocus is requested. With
            // focus, the list jumps straight to the moving item.
            if (!baseList.HasFocus())
            {
                SetLastFocusIndex(movePosition.Group, movePosition.Item, LastFocusOffset); // softfocus
                TrySetFocus(SetFocusType.AutoFocus);
            }
            else
            {
                baseList.SetFocusTo(movePosition.Group, movePosition.Item);
            }

            // If already inside edit mode, we don't do anythings
            if (baseList.EditModeEnabled)
            {
                // Calling this again while already editing only moves focus to the moving item.
                return;
            }

            // Set editable range of current group(from "Background" to last item)
            if (vm.MoveableList() == false || SetEditableRange(movePosition.Group, movePosition.Item) == false
                || baseList.EditModeEnabled == false)
            {
                // If bridge is not support Edit mode, finish the move with EndMove.
                // Check that 'RemovableBackground' has no items. It returns false in bridge's 'Move'.
                FSLogger.InfoC("StopMoveMode");
                // The list cannot be moved, or the group has no span of two or more movable slots,
                // or entering edit mode did not take. The move is then accepted in place with
                // UPDATE_MOVE and edit mode is left. No move-mode event, dim or speech is sent in
                // this path.
                vm.FinishMoving(movePosition.Group, movePosition.Item, MoveMode.UPDATE_MOVE);
                baseList.ExitEditMode(true);
                return;
            }

            // From here the list is in edit mode around the tile.
            bMoveModeActivated = true;
            FSLogger.InfoC("bMoveModeActivated = %s", bMoveModeActivated ? "T" : "F");
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ON_CHANGE_MOVE_MODE, MoveMode.ENABLE_MOVE);
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ASYNC_EVENT,
                                new ViewEventArgs(Constant.Event.DIM, Constant.Event.ON));
            // The auto-cancel timer starts only if RequestMove asked for a timeout.
            StartMoveFinishTimer();
            var tileViewModel = vm.GetTileViewModel(movePosition.Group, movePosition.Item);
            PlayTtsByMoveMode(tileViewModel);
            UpdateIndicator();
            EnableOutsideTouchEvent();

            // The data refresh is posted through FSEventManager, not run inline. The
            // null-conditional covers a list released before the posted action runs.
            FSEventManager.Send(_ =>
            {
                baseList?.NotifyDataChanged(true);
            }, null);

            FSLogger.InfoC("<<StartMoveMode>> - END");
        }

        // set focus to the matching view by (group, item)
        private void MoveModeSetFocus(int group, int item)
        {
            // A missing view model passes a null tile to SetFocus.
            var model = vm.GetTileViewModel(group, item);
            SetFocus(false, model?.Tile, true);
        }

        #region MoveMode can make rest items as disable_line except target tile/Set the edit range conver all the rest items of that group
        private bool SetEditableRange(int group, int item)
        {
            // Fails when GetEditableIndex gives equal start and end. E.g. in a 3-item group with
            // items 0 and 2 fixed, start is 1 and end is 1. An empty group gives 0 and -1, which
            // are not equal. Otherwise the list enters edit mode over start..end.
            GetEditableIndex(group, out var startIndex, out var endIndex);
            FSLogger.InfoC("group = %d, start=%d, end=%d", group, startIndex, endIndex);
            if (startIndex == endIndex) // no movable_tile in group
            {
                return false;
            }

            baseList.EnterEditMode(group, startIndex, endIndex);
            return true;
        }

        private void GetEditableIndex(int group, out int startIndex, out int endIndex)
        {
            // Finds the span between the leading and trailing runs of FixedPosition items. E.g.
            // with five items where 0 and 4 are fixed, the forward scan sets start 1 and stops at
            // item 1, and the backward scan sets end 3 and stops at item 3. A trailing item of
            // type MultiTileView ends the backward run even when fixed. An all-fixed group gives
            // start = count and end = -1.
            int itemCount = bridge.GetItemCount(group);

            startIndex = 0;
            endIndex = itemCount - 1;

            int index = 0;
            while (index < itemCount)
            {
                var item = bridge.GetDataItem(group, index);
                if (item?.CurrentElement?.FixedPosition == true) // find item has non-movable_tile
                {
                    startIndex = index + 1;
                }
                else
                {
                    break;
                }
                index++;
            }

            index = itemCount - 1;
            while (index >= 0)
            {
                var item = bridge.GetDataItem(group, index);
                FSLogger.DebugC("Tile = %s, FixedPosition  = %s", item?.Tile?.ID, item?.CurrentElement?.FixedPosition == true ? "T" : "F");
                // find item has non-movable_tile
                if (item?.Type != "MultiTileView" && item?.CurrentElement?.FixedPosition == true)
                {
                    endIndex = index - 1;
                }
                else
                {
                    break;
                }
                index--;
            }
        }
        #endregion MoveMode make rest items as disable_line except target tile

        private void SetEditButtonHovable(bool bHovable)
        {
            // Toggles hover on every fixed-position tile whose loaded view is a ViewPluginWrapper.
            // Menu or select range setup turns hover off, and clearing the range turns it back on.
            var groupCount = bridge.GetGroupCount();
            if (groupCount == 0) return;

            for (int group = 0; group < groupCount; group++)
            {
                var item = bridge.GetItemCount(group);
                if (item == 0) continue;

                for (int i = 0; i < item; i++)
                {
                    var tile = bridge.GetDataItem(group, i);
                    if (tile != null && tile.Tile?.CurrentElement?.FixedPosition == true)
                    {
                        if (GetLoadedItemView(tile.Tile) is ViewPluginWrapper viewPluginView)
                        {
                            viewPluginView.SetVPTileHovable(bHovable);
                        }
                    }
                }
            }
        }

        private void StartMoveFinishTimer()
        {
            // Runs only while the list is in edit mode and a timeout was requested.
            if (GetEditModeState() && useMoveTimeout)
            {
                FSLogger.InfoC("Starting moveFinishTimer");
                moveFinishTimer.Start();
            }
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }

        private void StopMoveFinishTimer()
        {
            // useMoveTimeout is cleared only when a running timer is stopped. If the timer never
            // started, the flag keeps its value.
            if (moveFinishTimer.IsRunning())
            {
                FSLogger.DebugC("Stop moveFinishTimer");
                moveFinishTimer.Stop();
                useMoveTimeout = false;
            }
        }

        #region layer key event
        /// <summary>
        /// Only key-down goes through the switch. Key-up and unconsumed key-downs go to
        /// CheckKeyUpEvent, which always returns false, so they pass on to the list.
        /// </summary>
        protected virtual bool OnLayerKeyEvent(object source, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // when key pressed
            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.InfoC("keyname = %s", e.Key.KeyPressedName);
                var keyName = e.Key.KeyPressedName;
                // Every key-down other than Return cancels a pending Return long press first, so pressing any other
                // key while Return is held never turns into a long press or a click.
                if (keyName != Constant.Key.RETURN) StopLongPressTimer(); // stop long_press_timer

                switch (keyName)
                {
                    case Constant.Key.RIGHT:
                        // Right means forward in LTR and backward in RTL. AppsKeyProcessing
                        // consumes the key only while the list is editing. Otherwise the key is
                        // still swallowed in select or menu mode, and in normal mode it passes to
                        // the list.
                        if (AppsKeyProcessing(keyName, SystemProperty.Instance.UIDirection != UIDirection.RTL)
                            == true)
                        {
                            return true;
                        }
                        else if (bSelectModeActivated || bMenuModeActivated)
                        {
                            return true;
                        }
                        break;
                    case Constant.Key.LEFT:
                        // Mirror of Right: Left means forward only in RTL.
                        if (AppsKeyProcessing(keyName, SystemProperty.Instance.UIDirection == UIDirection.RTL)
                            == true)
                        {
                            return true;
                        }
                        else if (bSelectModeActivated || bMenuModeActivated)
                        {
                            return true;
                        }
                        break;
                    case Constant.Key.RETURN:
                        FSLogger.InfoC("EditModeEnabled = %s", baseList.EditModeEnabled ? "T" : "F");
                        // In move mode, Return confirms the new position and closes the menu and
                        // select mode with focus popped. Otherwise ProcessKeyReturn chooses
                        // between an immediate click and long-press timing.
                        if (bMoveModeActivated)
                        {
                            CancelMenuMode(true);
                            FinishMoveMode();
                            FinishSelectMode(true);
                            FSLogger.InfoC("EditModeEnabled = %s", baseList.EditModeEnabled ? "T" : "F");
                            return true;
                        }
                        else
                        {
                            return ProcessKeyReturn();
                        }
                    case Constant.Key.KP_ENTER:  // add for enterkey
                        FSLogger.InfoC("KP_Enter");
                        // Keypad Enter confirms a move the same way as Return. Outside move mode
                        // it clicks at once, with no long-press timing.
                        if (bMoveModeActivated)
                        {
                            CancelMenuMode(true);
                            FinishMoveMode();
                            FinishSelectMode(true);
                            FSLogger.InfoC("EditModeEnabled = %s", baseList.EditModeEnabled ? "T" : "F");
                            return true;
                        }
                        else
                        {
                            baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                            OnItemClick(groupIndex, itemIndex);
                        }
                        return true;
                    case Constant.Key.XF86HOME:
                    case Constant.Key.XF86BACK:
                    case Constant.Key.XF86KEYQUICKSETTING:
                        //key handling: Back & Home
                        {
                            FSLogger.InfoC("bSelectModeActivated = %s", bSelectModeActivated ? "T" : "F");
                            FSLogger.InfoC("bMoveModeActivated = %s", bMoveModeActivated ? "T" : "F");
                            // Home, Back and quick settings are consumed only while select or move
                            // mode is on. They cancel the move back to its origin and end both
                            // modes. Otherwise they pass on to the list.
                            if (bSelectModeActivated || bMoveModeActivated)
                            {
                                CancelMoveMode();
                                FinishSelectMode(true);
                                CancelMenuMode(true);
                                return true;
                            }
                        }
                        break;
                    case Constant.Key.TOUCH_OUT:
                        // Touch outside confirms any active move (FinishMoveMode does nothing when
                        // move mode is off) and closes the menu. Only SET_MOVE pages also end
                        // select mode. The key is always consumed.
                        if (GetMenuFocusType() == FocusType.SET_MOVE)//app page
                        {
                            CancelMenuMode(true);
                            FinishMoveMode();
                            FinishSelectMode(true);
                        }
                        else//widget page
                        {
                            CancelMenuMode(true);
                            FinishMoveMode();
                        }
                        return true;
                    case Constant.Key.DOWN:
                    case Constant.Key.UP:
                        // Up and Down fall through to the list only when UpDownKeyProcess declines
                        // them.
                        if (UpDownKeyProcess(keyName))
                        {
                            return true;
                        }
                        break;
                    default:
                        // Any other key is swallowed while the list is editing.
                        if (baseList.EditModeEnabled)
                        {
                            return true;
                        }
                        break;
                }
            }

            return CheckKeyUpEvent(e);
        }

        protected virtual bool UpDownKeyProcess(string key)
        {
            FSLogger.InfoC("UpDownKeyProcess");

            // On SET_MEDIA and SET_WEB pages, Down opens the focused item's menu as not movable,
            // unless menu mode or edit mode is already on, in which case it is just consumed. Up
            // moves into an open menu, or is consumed while editing.
            if (GetMenuFocusType() == FocusType.SET_MEDIA || GetMenuFocusType() == FocusType.SET_WEB)//these page have no moving
            {
                if (key == Constant.Key.DOWN)
                {
                    if (bMenuModeActivated || GetEditModeState())
                    {
                        return true;
                    }
                    else
                    {
                        return ShowFocusedItemMenu(false);
                    }
                }
                else
                {
                    return FocusToMenu() || GetEditModeState();
                }
            }
            else
            {
                bool bResult = false;
                // On other pages, the key pointing toward the menu moves focus into it: Down for a
                // menu below, Up for a menu on top. Any other Up/Down is consumed while menu mode
                // is on. In both cases, editing or select mode also consumes the key.
                if (key == Constant.Key.DOWN && menu != null && menu.bIsLocatedOnTop == false
                    || (key == Constant.Key.UP && menu != null && menu.bIsLocatedOnTop == true))
                {
                    bResult = FocusToMenu();
                    FSLogger.InfoC("bResult: %s", bResult ? "T" : "F");
                }
                else
                {
                    bResult = bMenuModeActivated;
                }

                FSLogger.InfoC("GetEditModeState: %s", GetEditModeState() ? "T" : "F");
                FSLogger.InfoC("bResult: %s", bResult ? "T" : "F");
                FSLogger.InfoC("bSelectModeActivated: %s", bSelectModeActivated ? "T" : "F");
                return bResult || GetEditModeState() || bSelectModeActivated;
            }
        }

        private bool GetEditModeState()
        {
            // A null baseList counts as not editing.
            return baseList?.EditModeEnabled ?? false;
        }
        #endregion key event

        protected bool CheckKeyUpEvent(global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e?.Key?.State == Tizen.NUI.Key.StateType.Up)
            {
                using (new CheckTime($"CT:CheckKeyUpEvent:{e.Key.State}/{e.Key.KeyPressedName}"))
                {
                    switch (e.Key.KeyPressedName)
                    {
                        case Constant.Key.RETURN:
                            // A Return release clears longPressFired. If the timer is still
                            // running, the hold was shorter than one second, so the timer is
                            // stopped and the press becomes a click. After a long press the timer
                            // has already stopped, so nothing more happens.
                            longPressFired = false;
                            if(longPressTimer.IsRunning())
                            {
                                StopLongPressTimer();
                                FSLogger.CheckTimeC("Press Return");
                                baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                                OnItemClick(groupIndex, itemIndex);
                            }
                            break;
                    }
                }
            }
            return false;
        }
        protected void StopLongPressTimer()
        {
            // Resets both press flags, so the next Return starts fresh.
            longPressTimer.Stop();
            returnKeyPressed = false;
            longPressFired = false;
        }
        #endregion

        // play when a new item inserted to the edit list.
        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            FSLogger.InfoC("OnInsertTile [%d]x[%d]:[%s]", groupIndex, itemIndex, tile?.Tile?.ID);

            // Always passes isPrecreation as true to the base, whatever the caller gave.
            base.OnInsertTile(groupIndex, itemIndex, tile, true);
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("OnRemoveItem [%d]x[%d]", groupIndex, itemIndex);
            base.OnRemoveItem(groupIndex, itemIndex);
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.InfoC("OnUpdateItem [%d]x[%d]:[%s]", groupIndex, itemIndex, tile?.Tile?.ID);
            base.OnUpdateItem(groupIndex, itemIndex, tile);

            // While the menu is open, the edit and focus range is recomputed from the current
            // items of the menu's group.
            if ( bMenuModeActivated)
            {
                SetMenuModeRange(true);
            }
        }

        protected override void OnCancelRequestMove()
        {
            base.OnCancelRequestMove();
            FSLogger.DebugC("EditModeView.OnCancelRequestMove");
            // Runs after the base handling, so the tile goes back to its origin if move mode was
            // active.
            CancelMoveMode();
        }

        protected bool ProcessKeyReturn()
        {
            FSLogger.DebugC("IsB2BSupport=%s, IsAppDownloadable=%s, bSelectModeActivated: %s",
                FSSystemProperty.IsB2BSupport ? "T" : "F",
                FSSystemProperty.IsAppDownloadable ? "T" : "F",
                bSelectModeActivated ? "T" : "F");
            // The click path runs in select mode or while editing, or when B2B support is on and
            // either apps are not downloadable or this is a SystemEditNListLayerView, or when
            // FixedPosition(-1, -1) is true. Otherwise Return only starts the one-second timer,
            // and the key-up or the tick later decides between click and long press.
            if ((bSelectModeActivated == false && GetEditModeState() == false && (FSSystemProperty.IsB2BSupport == false ||
                (FSSystemProperty.IsAppDownloadable == true && (this is SystemEditNListLayerView) == false))) == false
                || FixedPosition(-1,-1) == true)
            {
                FSLogger.CheckTimeC("Press Return");
                baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                OnItemClick(groupIndex, itemIndex);
            }
            else
            {
                // Key repeats while Return is held do not restart the timer: it is either running
                // or has already fired for this press.
                if (longPressTimer.IsRunning() == false && longPressFired == false)
                {
                    FSLogger.InfoC("Begin long press timer");
                    returnKeyPressed = true;
                    longPressTimer.Start();
                }
            }
            // Return is consumed on every path.
            return true;
        }

        private void CheckStopVideo(int group, int item)
        {
            // Once a check has found uptime past 120 seconds, this method returns at once for the
            // rest of the object's life.
            if(IsNeedStopVideo == false)
            {
                FSLogger.DebugC("more 120 seconds");
                return;
            }
            // A loaded view that is not a WebAppLauncher tile stops here. When no view is loaded
            // for the slot, the method goes on to the uptime check.
            TileView view = baseList.GetLoadedItemView(group, item) as TileView;
            if(view != null)
            {
                if((string)view.TileType != "WebAppLauncher")
                {
                    FSLogger.InfoC("no webapp");
                    return;
                }
            }
            // The first space-separated field of /proc/uptime is the seconds since boot, parsed
            // with the invariant culture. E.g. "95.20 180.40" gives 95.2, which is not above 120,
            // so the source is deactivated. A read or parse error logs and returns without
            // deactivating.
            using (StreamReader sr = new StreamReader("/proc/uptime"))
            {
                try
                {
                    String content = sr.ReadToEnd();
                    var currentInfo = content.Split(' ');
                    float current_uptime = float.Parse(currentInfo[0], NumberStyles.Any, CultureInfo.InvariantCulture);
                    FSLogger.InfoC("current uptime = %f", current_uptime);

                    if(current_uptime > 120)
                    {
                        IsNeedStopVideo = false;
                        FSLogger.InfoC("more 120 seconds");
                        return;
                    }
                }
                catch(Exception)
                {
                    FSLogger.ErrorC("Read /proc/uptime - fail");
                    return;
                }
            }

            // Reached only for web-app tiles, or slots without a loaded view, within the first 120
            // seconds of uptime.
            Singleton<TVServiceController>.GetInstance().DeactivateSource();
        }

        protected override void OnItemClickEvent(object sender, Tizen.TV.FLUX.Component.Extension.NList.ItemClickEventArgs e)
        {
            FSLogger.InfoC("baseList.EditModeEnabled: %s", baseList.EditModeEnabled ? "T" : "F");
            FSLogger.DebugC("[%s].%s Group = %d, item = %d", tag, e.Type, e.GroupIndex, e.ItemIndex);
            // When the input is not the remote key, focus first moves to the clicked item and the
            // focus offset is reset to 0.
            if(Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey() == false)
            {
                baseList.SetFocusTo(e.GroupIndex, e.ItemIndex);
                SetLastFocusIndex(e.GroupIndex, e.ItemIndex, 0);
            }
            // focusToMenu is read before updateMenu is cleared. If focus just moved off the menu's
            // item, the next long press does not jump into the menu.
            bool focusToMenu = !updateMenu;
            updateMenu = false;
            // "Click" events are only logged.
            if (e.Type == "Click")
            {
                FSLogger.InfoC("CLICK");
            }
            else if (e.Type == "Execute")
            {
                FSLogger.InfoC("Execute");
                KeyChecker.GetInstance().LastInputRemoteType = Tizen.TV.Service.CoBA.BPI.RemoteType.ARC;
                // Operator precedence makes this (SET_MOVE && select && (editing || menu)) ||
                // editing. An Execute during an edit confirms and closes everything instead of
                // clicking. Outside any mode it clicks. With a menu open and no edit, it does
                // nothing.
                if (GetMenuFocusType() == FocusType.SET_MOVE && bSelectModeActivated == true && (baseList.EditModeEnabled == true || bMenuModeActivated == true) || baseList.EditModeEnabled == true)
                {
                    CancelMenuMode(true);
                    FinishMoveMode();
                    FinishSelectMode(true);
                    FSLogger.InfoC("exit edit menu");
                }
                else if (bMenuModeActivated == false && baseList.EditModeEnabled == false)
                {
                    OnItemClick(e.GroupIndex, e.ItemIndex);
                }

            }
            else if (e.Type == "LongPressExecute")
            {
                FSLogger.InfoC("LongPressExecute");
                KeyChecker.GetInstance().LastInputRemoteType = Tizen.TV.Service.CoBA.BPI.RemoteType.ARC;
                // A long-press execute in move mode confirms the move without popping focus.
                if (bMoveModeActivated)
                {
                    CancelMenuMode(false);
                    FinishMoveMode();
                    FinishSelectMode(false);
                }
                else if (ExecuteMoveableFocusToMenu(focusToMenu))
                {
                    FSLogger.InfoC("");
                }
                else if (LongPressAction(e.GroupIndex, e.ItemIndex) == false)
                {
                    // Reached only with menu mode off. LongPressAction gets the event, and a
                    // normal click is the fallback.
                    OnItemClick(e.GroupIndex, e.ItemIndex);
                }
            }
        }

        private bool ExecuteMoveableFocusToMenu(bool focusToMenu)
        {
            // Returns true whenever menu mode is on, whether or not focus reaches the menu, so a
            // long press on an item with an open menu never clicks. Returns false otherwise.
            if(bMenuModeActivated)
            {
                if(focusToMenu && FocusToMenu() == true)
                {
                    return true;
                }
                else
                {
                    // nothing to do; means, press the item again.
                    return true;
                }
            }

            return false;
        }

        protected void OnItemClick(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("OnItemClick: g:%d, i:%d", groupIndex, itemIndex);
            // On SET_MOVE pages in select mode, a click does not launch. On a movable tile it
            // opens the menu if one can be shown and requests a move of that tile without timeout.
            // On a fixed-position tile it is ignored.
            if (GetMenuFocusType() == FocusType.SET_MOVE)
            {
                bool bIsEditButton = FixedPosition(groupIndex, itemIndex);
                FSLogger.InfoC("bIsEditButton: %s, bSelectModeActivated:%s", bIsEditButton ? "T" : "F", bSelectModeActivated ? "T" : "F");
                if (!bIsEditButton && bSelectModeActivated)
                {
                    if (ShowFocusedItemMenu(false))
                    {
                        StartMenuMode();
                    }
                    var targetTile = vm.GetTileViewModel(groupIndex, itemIndex)?.Tile;
                    RequestMove(targetTile, false);
                    return;
                }
                else if (bIsEditButton && bSelectModeActivated)
                {
                    return;
                }
            }

            // Launch path: a possible source deactivation first, then the item click.
            CheckStopVideo(groupIndex, itemIndex);
            ItemClick(groupIndex, itemIndex);
            TileView tileView = baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            if(tileView != null)
            {
                // After a source or icon-title launcher tile is launched, CurrentSource is set to
                // -1 cast to the Source enum.
                if((string)tileView.TileType == Constant.TileType.SourceLauncherIcon
                    || (string)tileView.TileType == Constant.TileType.IconTitleLauncher)
                {
                    Singleton<TVServiceController>.GetInstance().CurrentSource = (Broadcast.TVService.Types.Source)(-1);
                }
            }
        }

        internal Boolean AppsKeyProcessing(String keyName, Boolean isForward)
        {
            // Works only in edit mode. It moves the focused item one step in the list, then speaks
            // the result. Once the list is editing, the key is consumed even if the item could not
            // move.
            if (baseList.EditModeEnabled)
            {
                if (isForward == true)
                {
                    MoveForward(keyName);
                    EditModeLauncherNavigation(keyName);
                }
                else
                {
                    MoveBackward(keyName);
                    EditModeLauncherNavigation(keyName);
                }

                baseList?.NotifyDataChanged(true);
                return true;
            }

            return false;
        }

        private void MoveForward(String keyName)
        {
            baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            FSLogger.InfoC("focusGroupIndex: %d, focusItemIndex: %d", groupIndex, itemIndex);
            // Skipped when nothing is focused, when the item is last, or when the next item is
            // fixed. E.g. with focus at item 2 of 5, the item moves to 3 and the last-focus index
            // follows.
            if (itemIndex >= 0 && !IsLastItem(groupIndex, itemIndex) && !IsNextItemFixed(groupIndex, itemIndex, keyName))
            {
                bridge.Move(groupIndex, itemIndex, itemIndex + 1);
                SetLastFocusIndex(groupIndex, itemIndex + 1, LastFocusOffset);
            }
        }

        private void MoveBackward(String keyName)
        {
            baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            FSLogger.InfoC("focusGroupIndex: %d, focusItemIndex: %d", groupIndex, itemIndex);
            // Item 0 cannot move back, and a fixed neighbour in the key's direction blocks the
            // move. E.g. item 3 moves to 2.
            if (itemIndex > 0 && !IsNextItemFixed(groupIndex, itemIndex, keyName))
            {
                bridge.Move(groupIndex, itemIndex, itemIndex - 1);
                SetLastFocusIndex(groupIndex, itemIndex - 1, LastFocusOffset);
            }
        }

        internal bool IsNextItemFixed(int groupIndex, int itemIndex, String direction)
        {
            // True only when a neighbour exists in that direction and is FixedPosition. No
            // neighbour counts as not fixed.
            var tile = vm.GetNextTile(groupIndex, itemIndex, out _, out _, direction);
            return tile?.CurrentElement?.FixedPosition == true;
        }

        // check whether the focused(moving) item is the last item or not, return true or false
        internal bool IsLastItem(int groupIndex, int itemIndex)
        {
            // E.g. in a 5-item group, index 4 is last.
            if (itemIndex + 1 == bridge.GetItemCount(groupIndex))
            {
                return true;
            }

            return false;
        }

        protected override void CreateLayerView()
        {
            base.CreateLayerView();
        }

        private void EditModeLauncherNavigation(String direction)
        {
            FSLogger.DebugC("LauncherNavigation[%s] GetEditModeState[%s] CurrentState.Shown[%s]",
                direction,
                GetEditModeState() ? "T" : "F",
                CurrentState.Shown ? "T" : "F");

            // Runs after the list item has already moved, and speaks the result from the view
            // model's moving position. It runs only while editing and shown.
            if (GetEditModeState() && CurrentState.Shown)
            {
                var movePosition = vm.GetMovingPosition(false);
                if (movePosition == null)
                {
                    FSLogger.ErrorC("moving position is null");
                    return;
                }

                var tileViewModel = vm.GetTileViewModel(movePosition.Group, movePosition.Item);
                string ttsA = GetTtsTitle(tileViewModel?.Tile);

                // If the neighbour in this direction is fixed, only the blocked message is spoken:
                // the forward text for Left and the backward text for any other key.
                if (IsNextItemFixed(movePosition.Group, movePosition.Item, direction))
                {
                    FSLogger.DebugC("Next item is fixed, don't move");
                    string result = string.Format(
                            direction == Constant.Key.LEFT ?
                                    Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_NOMOVEFORWARD) : Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_NOMOVEBACKWARD),
                                    ttsA);
                    TtsPlayer.Play(result, TtsPlayer.ContentPosition.PRIORITY_0);

                    return;
                }

                // nextIndex comes from vm. Below 0 speaks the forward-blocked text, and at or past
                // the item count speaks the backward-blocked text, whatever the direction.
                int nextIndex = vm.GetNextItemIndex(movePosition.Item, direction);
                FSLogger.DebugC("nextIndex = %d", nextIndex);
                if (nextIndex < 0)
                {
                    string result = String.Format(Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_NOMOVEFORWARD), ttsA);
                    TtsPlayer.Play(result, TtsPlayer.ContentPosition.PRIORITY_0);
                }
                else if (nextIndex >= bridge.GetItemCount(movePosition.Group))
                {
                    string result = String.Format(Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_NOMOVEBACKWARD), ttsA);
                    TtsPlayer.Play(result, TtsPlayer.ContentPosition.PRIORITY_0);
                }

                // Within range, vm records the move to nextIndex and then looks one more step
                // ahead. If that step is fixed or past either end, the blocked text is spoken.
                // Otherwise the switching text is spoken with the moving title and the titles to
                // the left and right of nextIndex.
                if (nextIndex >= 0 && nextIndex < bridge.GetItemCount(movePosition.Group))
                {
                    vm.ItemMoved(movePosition.Group, movePosition.Item, nextIndex);

                    TileViewModel neighborTileViewModel = vm.GetTileViewModel(movePosition.Group, nextIndex);
                    if (IsNextItemFixed(movePosition.Group, nextIndex, direction) || vm.GetNextItemIndex(nextIndex, direction) >= bridge.GetItemCount(movePosition.Group)
                        || vm.GetNextItemIndex(nextIndex, direction) < 0)
                    {
                        string result = String.Format(
                                direction == Constant.Key.LEFT ?
                                        Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_NOMOVEFORWARD) : Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_NOMOVEBACKWARD),
                                ttsA);
                        TtsPlayer.Play(result, TtsPlayer.ContentPosition.PRIORITY_0);
                    }
                    else
                    {
                        Tile preTile = vm.GetNextTile(movePosition.Group, nextIndex, out _, out _, Constant.Key.LEFT);
                        string ttsB = GetTtsTitle(preTile);
                        Tile nextTile = vm.GetNextTile(movePosition.Group, nextIndex, out _, out _, Constant.Key.RIGHT);
                        string ttsC = GetTtsTitle(nextTile);

                        string result = String.Format(Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_SWITCHING), ttsA, ttsB, ttsC);
                        TtsPlayer.Play(result, TtsPlayer.ContentPosition.PRIORITY_0);
                    }
                }
                baseList?.NotifyDataChanged(true);
            }

            // Reached unless the moving position was null or the neighbour was fixed. It stops a
            // running auto-cancel timer and clears useMoveTimeout, so that move no longer times
            // out.
            StopMoveFinishTimer();
        }

        //Override Search Icon Menus
        public override bool ShowFocusedItemMenu(bool isMovableMenu)
        {
            FSLogger.DebugC("");
            baseList.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            FSLogger.InfoC("groupIndex: %d, itemIndex: %d", groupIndex, itemIndex);
            // Fails when the list reports no focused group or item (-1).
            if (groupIndex == -1 || itemIndex == -1)
            {
                FSLogger.ErrorC("ShowMenu is FAIL. groupIndex = %d,itemIndex = %d", groupIndex, itemIndex);
                return false;
            }
            return ShowMenu(groupIndex, itemIndex, isMovableMenu);
        }

        protected virtual bool HasMenu(Tile tile, out List<MenuItemData> menuItems, bool isMovableMenu = true)
        {
            // A tile has a menu only if its current element has a non-empty MenuData list.
            menuItems = tile?.CurrentElement?.MenuData;
            if (menuItems == null || menuItems.Count <= 0)
            {
                FSLogger.ErrorC("has no menu item!");
                return false; // not registered menu
            }

            FSLogger.DebugC("menuItems count : %d", menuItems.Count);
            return true;
        }

        protected virtual bool ShowMenu(int groupIndex, int itemIndex, bool isMovableMenu, bool withAni = true)
        {
            // for updating
            showMenuGroupIndex = groupIndex;
            // This version only records the indices for ListFocusChange and reports that no menu
            // was shown. With it, RequestMenu and OnItemClick do not enter menu mode.
            showMenuItemIndex = itemIndex;
            return false;
        }

        protected bool CheckNextItemMenu(string direction)
        {
            // For Left/Right, moves the last-focus index to the neighbour only if that neighbour
            // has a menu. It returns false when there is no neighbour or the neighbour has no
            // menu. Other directions return true without changing anything.
            if (direction == Constant.Key.RIGHT || direction == Constant.Key.LEFT)
            {
                int groupIndex = LastFocusGroupIndex;
                int itemIndex = LastFocusItemIndex;
                var nextTile = vm.GetNextTile(LastFocusGroupIndex, LastFocusItemIndex, out groupIndex, out itemIndex, direction);
                if (nextTile != null)
                {
                    List<MenuItemData> menuItems;
                    if (HasMenu(nextTile, out menuItems))
                    {
                        SetLastFocusIndex(groupIndex, itemIndex, LastFocusOffset);
                        return true;
                    }
                }

                return false;
            }

            return true;
        }

        protected void HideMenu()
        {
            FSLogger.InfoC("");
            if (menu != null)
            {
                // Hides without animation, then disposes and drops the menu. A null menu does
                // nothing and leaves bHasMoveItemInMenu unchanged.
                menu.HideMenu(false);
                menu.Dispose();
                menu = null;// reset old menu
                bHasMoveItemInMenu = false;
            }
        }

        #region set Menu mode: s2 - menu mode activate
        /// <summary>Set edit mode index based on the result of vm method(=which is movable tile).</summary>
        protected void SetMenuModeRange(bool on, bool withDimOff = true, bool usingFocusedIndex = false)
        {
            // Uses the menu's group, unless usingFocusedIndex asks for the last focused group (as
            // select mode does).
            int menuGroupIndex = showMenuGroupIndex;
            if (usingFocusedIndex)
            {
                menuGroupIndex = LastFocusGroupIndex;
            }
            FSLogger.InfoC("menuMode[%s] EditMode[%s]",
                on ? "On" : "Off",
                baseList.EditModeEnabled ? "True" : "False");
            // With on true but the group missing or empty, the else branch runs and the range is
            // cleared instead.
            if (on && bridge.GetGroupCount() > menuGroupIndex && bridge.GetItemCount(menuGroupIndex) > 0)
            {
                GetEditableIndex(menuGroupIndex, out var startIndex, out var lastIndex);
                // start > last happens when every item is fixed (start = count, end = -1), and
                // then nothing is changed. Equal start and last is still prepared here, unlike in
                // SetEditableRange.
                if (startIndex > lastIndex)
                {
                    FSLogger.ErrorC("StartIndex[%d] > lastIndex[%d]", startIndex, lastIndex);
                    return;
                }
                FSLogger.InfoC("PrepareEditMode");
                baseList.PrepareEditMode(menuGroupIndex, startIndex, lastIndex);
                baseList.SetFocusableRange(menuGroupIndex, startIndex, lastIndex);
                FSLogger.InfoC("startIndex: %d, lastIndex: %d", startIndex, lastIndex);
                SetEditButtonHovable(false);
            }
            else
            {
                // The list leaves edit mode only if it is not already editing and withDimOff is
                // set. An active move therefore survives a range reset.
                if (baseList.EditModeEnabled == false && withDimOff)
                {
                    baseList.ExitEditMode(true);
                    DisableOutsideTouchEvent();
                }

                baseList.ClearFocusableRange();
                SetEditButtonHovable(true);
            }
        }
        #endregion set Menu mode: s2 - menu mode activate

        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC("ListFocusChange");
            // Reset on every focus change, then set again only when menu mode is on and focus has
            // left the item the menu was shown for.
            updateMenu = false;

            if (bMenuModeActivated)
            {
                FSLogger.DebugC("ListFocusChange %d, %d", groupIndex, itemIndex);
                // check current focus equals to the view which has menu
                // otherwise update menu
                if (showMenuGroupIndex != groupIndex || showMenuItemIndex != itemIndex)
                {
                    FSLogger.InfoC("menu update is necessary!!!");
                    updateMenu = true;
                }
                // When a menu object exists but is not shown, the range is recomputed and ShowMenu
                // is retried for the new focus without animation. If that fails, the menu is
                // hidden.
                if (menu != null && menu.FlagShow == false)
                {
                    SetMenuModeRange(true);
                    if (ShowMenu(groupIndex, itemIndex, bMenuModeActivated, false) == false)
                    {
                        HideMenu();
                    }
                }
            }

            base.ListFocusChange(groupIndex, itemIndex);
        }

        internal override void ListFocusLost(bool byHide = false)
        {
            base.ListFocusLost(byHide);
        }

        internal override void ListFocusGained()
        {
            base.ListFocusGained();
        }

        // if some view has multiple layer, focus event should be passed to the GUI Layer Class.
        // ex) HOME LAYER
        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.DebugC("oldFocus.Type = %s newFocus.Type = %s",
                FSLogger.GetEnumName(oldFocus.Type), FSLogger.GetEnumName(newFocus.Type));
            base.OnFocusTransition(oldFocus, newFocus, animate);
            // Any focus transition cancels a pending Return long press.
            StopLongPressTimer();

            FSLogger.InfoC("oldFocus.Type = %s newFocus.Type = %s",
                FSLogger.GetEnumName(oldFocus.Type), FSLogger.GetEnumName(newFocus.Type));
            // A popup-to-page transition ends all three modes without popping focus. A
            // page-to-popup transition, or on non-SET_MOVE pages a menu-to-page transition while
            // the menu has no move item, only closes the menu.
            if (oldFocus.Type == GetPopUpFocusType() && newFocus.Type == GetPageFocusType())
            {
                CancelMenuMode(false);
                CancelMoveMode();
                FinishSelectMode(false);
            }
            else if (oldFocus.Type == GetPageFocusType() && newFocus.Type == GetPopUpFocusType()
                 || (GetMenuFocusType() != FocusType.SET_MOVE && !bHasMoveItemInMenu
                 && (oldFocus.Type == GetMenuFocusType() && newFocus.Type == GetPageFocusType())))
            {
                    CancelMenuMode(false);
            }

            // The menu only sees transitions while menu mode is off, including right after it was
            // cancelled above.
            if (!bMenuModeActivated)
            {
                menu?.OnFocusTransition(oldFocus, newFocus, animate);
            }
        }

        internal override void OnRelayout()
        {
            // Cancel current state
            if (GetEditModeState())
            {
                CancelMoveMode();
            }

            if (bMenuModeActivated)
            {
                CancelMenuMode(true);
            }

            if (bSelectModeActivated)
            {
                FinishSelectMode(true);
            }

            base.OnRelayout();
        }

        protected void UpdateIndicator()
        {
            // Only the last focused item's view is refreshed, and only if it is loaded as a
            // TileViewWrapper.
            if (baseList?.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) is TileViewWrapper view)
            {
                view.UpdateIndicator();
            }
        }

        #region TTS
        private void PlayTtsByMoveMode(TileViewModel tileViewModel)
        {
            // The movable-launcher text is formatted with the title twice. Other tile types use
            // the enabled text with the title once.
            string title = GetTtsTitle(tileViewModel?.Tile);
            string type = tileViewModel?.Type ?? "";

            string speechOut;
            if (GetTtsModeFromType(type) == TtsPlayer.Mode.EDIT_LIST_MOVABLE_LAUNCHER)
            {
                speechOut = string.Format(
                    Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_MOVABLELAUNCHER_ENABLE),
                    title, title);
            }
            else
            {
                speechOut = string.Format(
                    Tizen.Tv.App.CoBA.Edenview.ResourceEdenView.ResourceEdenView.Text(TextType.MOVEMODE_ENABLED),
                    title);
            }
            TtsPlayer.Play(speechOut, TtsPlayer.ContentPosition.PRIORITY_0);
        }

        private string GetTtsTitle(Tile tile)
        {
            // Falls back to the subtitle when the title is null or empty, and to an empty string
            // when both are missing.
            var ttsTitle = tile?.CurrentElement?.Title;
            var ttsSubtitle = tile?.CurrentElement?.Subtitle ?? "";
            return string.IsNullOrEmpty(ttsTitle) ? ttsSubtitle : ttsTitle;
        }

        private TtsPlayer.Mode GetTtsModeFromType(string type)
        {
            // Only the "SourceLauncherMovable" type maps to the movable-launcher mode. Every other
            // type, including an empty one, maps to EDIT_LIST.
            return type == "SourceLauncherMovable" ? TtsPlayer.Mode.EDIT_LIST_MOVABLE_LAUNCHER : TtsPlayer.Mode.EDIT_LIST;
        }
        #endregion TTS
    }
}
