/*
 * Holds three pieces of a view-plugin page. First, a singleton that runs one shared NUI timer and
 * calls registered listeners on each tick for as long as they ask for more ticks. Second, a
 * singleton that passes scroll-view events to listeners until one of them handles the event.
 * Third, list layer views: SettingNListLayerView opens a SystemMenu popup for the focused tile
 * when Down is pressed, and asks for the menu to close when data changes at or before the focused
 * position. Its PartialUI subclass also resets the list's focus scale after every data change.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// DONT KEEP STATE!!!
    /// <para>The class that processes OnShow is not include full time api</para>
    /// </summary>
    internal class OnShowTimerEventHandler
    {
        /// <summary>
        /// Created eagerly when the type is first used; every caller of GetInstance shares this one
        /// object, its listener map and its timer.
        /// </summary>
        private static readonly OnShowTimerEventHandler instance = new OnShowTimerEventHandler();
        /// <summary>
        /// Read once, at type initialisation, and used for the timer's interval when the timer is
        /// created.
        /// </summary>
        private static readonly uint onShowInterval = VPGUIConfig.ONSHOW_INTERVAL;

        /// <summary>
        /// Maps each listener to whether it gets the next tick. The value is overwritten with the
        /// listener's own OnShowTimerTick result, so a listener that returns false is skipped until
        /// RegisterEvent sets it back to true.
        /// </summary>
        private Dictionary<IOnShowTimerListener, bool> listListener = new Dictionary<IOnShowTimerListener, bool>();
        /// <summary>
        /// Created lazily by the first RegisterEvent and kept afterwards; all listeners share this
        /// one timer.
        /// </summary>
        private Timer onShowTimer = null;

        public static OnShowTimerEventHandler GetInstance()
        {
            return instance;
        }

        /// <summary>
        /// Clears and nulls the map, so any later RegisterEvent or UnregisterEvent returns at once;
        /// then the timer is disposed through EraseUtil.
        /// </summary>
        ~OnShowTimerEventHandler()
        {
            listListener.Clear();
            listListener = null;

            EraseUtil.DisposeAndEraseTimer(ref onShowTimer);
        }

        /// <summary>
        /// Adds the listener, or re-arms one that stopped asking for ticks, and makes sure the
        /// shared timer exists and is running. A null listener makes the Dictionary key lookup
        /// throw ArgumentNullException.
        /// </summary>
        public void RegisterEvent(IOnShowTimerListener listener)
        {
            if (listListener == null)
                return;

            // Must run before the IsRunning check below, which dereferences onShowTimer.
            CreateTimer();
            if (listListener.ContainsKey(listener) == false)
            {
                FSLogger.DebugC("register - %s1", s1: listener?.ToString());
                listListener.Add(listener, true);
            }
            else
            {
                listListener[listener] = true;
            }
            // A timer that stopped itself because no listener asked for ticks is restarted here by
            // the next registration.
            if (onShowTimer.IsRunning() == false)
            {
                onShowTimer.Start();
            }
        }

        /// <summary>
        /// Only removes the entry; the timer is not stopped here but stops itself on a later tick
        /// once the map is empty.
        /// </summary>
        public void UnregisterEvent(IOnShowTimerListener listener)
        {
            if (listListener == null)
                return;

            if (listListener.ContainsKey(listener) == true)
            {
                FSLogger.DebugC("unregister - %s1", s1: listener.ToString());
                listListener.Remove(listener);
            }
        }

        private void CreateTimer()
        {
            if (onShowTimer == null)
            {
                onShowTimer = new Timer(onShowInterval);
                // Returning false from a NUI Timer Tick handler stops the timer, and true keeps it
                // running. Example: one listener registered as true; tick 1 calls it and it
                // returns false, but callCount is 1, so the timer goes on; tick 2 finds no true
                // entry, callCount is 0, and the timer stops.
                onShowTimer.Tick += (object source, Timer.TickEventArgs args) => {
                    int callCount = SendTickEvent();
                    if (listListener.Count == 0 || callCount == 0)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }; ;
            }
        }

        /// <summary>
        /// Calls OnShowTimerTick on every listener whose flag is true and returns how many were
        /// called. totalCount counts all entries, only for the log line.
        /// </summary>
        private int SendTickEvent()
        {
            int callCount = 0;
            int totalCount = 0;
            // Locks on the dictionary instance itself, so any other code that locks the same
            // object is serialised with this loop.
            lock (listListener)
            {
                foreach (KeyValuePair<IOnShowTimerListener, bool> pair in listListener)
                {
                    if (pair.Value == true)
                    {
                        callCount++;
                        // Stores the listener's answer as its flag for the next tick.
                        listListener[pair.Key] = pair.Key.OnShowTimerTick();
                    }
                    totalCount++;
                }
            }
            FSLogger.DebugC("total:%d1,requeset:%d2", totalCount, callCount);
            return callCount;
        }
    }

    /// <summary>
    /// Setting list used for partial UI. It swaps in the PartialUI tab and menu focus types, which
    /// also makes the inherited DestroyMenu send ClosePartialUIMenu, and it sets the item focus
    /// scale again after every structural change.
    /// </summary>
    internal class PartialUINListLayerView : SettingNListLayerView
    {
        /// <summary>
        /// Returned by GetLayerType to identify this layer kind.
        /// </summary>
        public static readonly string TYPE = "partialuilist";

        /// <summary>
        /// A new FocusState is built on every access; the base class reads these to decide which
        /// focus type the tab and its menu use.
        /// </summary>
        protected override FocusState FocusState => new FocusState(FocusType.PartialUITab);
        protected override FocusState MenuFocusState => new FocusState(FocusType.PartialUIMenu);

        public PartialUINListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            // Used as the log prefix; Serial keeps tags of separate instances apart.
            tag = "PartialUINListLayerView_" + Serial.ToString();
        }
        /// <summary>
        /// Hides the base Alloc with "new static", so the factory that is called decides which
        /// class gets built; the description argument is unused.
        /// </summary>
        public new static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new PartialUINListLayerView(vm);
        }
        
        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
            SetListScale();
        }
        internal override string GetLayerType()
        {
            return TYPE;
        }
        /// <summary>
        /// A null parent tile returns before the base update and the scale update, so nothing
        /// changes.
        /// </summary>
        public override void SetLayerProperty(Tile parentTile)
        {
            FSLogger.DebugC("%s1.SetBackground data=%s2", s1: tag, s2: TileUtils.Describe(vm.GetDataList()));

            if (parentTile == null)
            {
                return;
            }

            base.SetLayerProperty(parentTile);
            SetListScale();
            FSLogger.DebugC("%s1.SetBackground done", s1: tag);
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            // Always passes false for isPrecreation to the base, whatever the caller supplied.
            base.OnInsertTile(groupIndex, itemIndex, tile, false);
            SetListScale();
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            SetListScale();
        }

        protected override void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            base.OnInsertGroup(groupIndex, tile);
            SetListScale();
        }

        protected override void OnRemoveGroup(int groupIndex)
        {
            base.OnRemoveGroup(groupIndex);
            SetListScale();
        }

        protected override void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            base.OnUpdateGroup(groupIndex, tile);
            SetListScale();
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            base.OnRemoveItem(groupIndex, itemIndex);
            SetListScale();
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);
            SetListScale();
        }

        /// <summary>
        /// Sets the list's focus scale to 1.0 when the data is exactly one group holding exactly
        /// one tile whose Type contains "SetupPreview", and to StyleData.FocusedScale otherwise.
        /// Example: one group with one tile whose Type contains "SetupPreview" gives 1.0; inserting
        /// a second tile gives FocusedScale on the next call.
        /// </summary>
        private void SetListScale()
        {
            // baseList is null until views exist, so calls made before CreateViews do nothing.
            if (baseList == null)
                return;

            var datalist = vm.GetDataList();
            var grouplist = vm.GetGroupList();
            if (grouplist != null && grouplist.Count == 1 && datalist[0] != null && datalist[0].Count == 1 && datalist[0][0]?.Type?.Contains("SetupPreview") == true)
            {
                // The scale is written only when it differs, so repeated calls after each data
                // change leave an unchanged value alone.
                if (baseList.ItemFocusScaleValue != 1.0f)
                {
                    FSLogger.InfoC("ItemFocusScaleValue = 1.0f");
                    baseList.ItemFocusScaleValue = 1.0f;
                }
            }
            else if (baseList.ItemFocusScaleValue != StyleData.FocusedScale)
            {
                baseList.ItemFocusScaleValue = StyleData.FocusedScale;
            }
        }
    }

    /// <summary>
    /// System edit list used for partial UI. It swaps in the PartialUI focus types, turns on
    /// quick-launcher mode after a click, and places focus from a tile's position in the view
    /// model.
    /// </summary>
    internal class PartialUISystemNListLayerView : SystemEditNListLayerView
    {
        public static readonly string TYPE = "partialsystemuilist";

        protected override FocusState FocusState => new FocusState(FocusType.PartialUITab);
        protected override FocusState MenuFocusState => new FocusState(FocusType.PartialUIMenu);

        public PartialUISystemNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "PartialUISystemNListLayerView_" + Serial.ToString();
        }
        public new static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new PartialUISystemNListLayerView(vm);
        }

        public override void CreateViews(object parent)
        {
            base.CreateViews(parent);
        }
        internal override string GetLayerType()
        {
            return TYPE;
        }
        protected override void ItemClick(int groupIndex, int itemIndex)
        {
            base.ItemClick(groupIndex, itemIndex);
            // Set after the base click handling, so the base runs before the mode changes.
            CurrentState.IsQuickLauncherMode = true;
        }
        /// <summary>
        /// Ignores defaultFocus and withAni. It finds curr's group and item in the view model,
        /// stores them as the last focus together with LastFocusOffset, and then lets TrySetFocus
        /// focus that index. It returns false when the tile has no position.
        /// </summary>
        public override bool SetFocus(bool defaultFocus, Tile curr, bool withAni)
        {
            var pos = vm.GetPosition(curr);
            if (pos != null)
            {
                FSLogger.InfoC("TrySetFocus Group(Tile focusTile, bool withAnimation) %d1, Item %d2", pos.Group, pos.Item);
                SetLastFocusIndex(pos.Group, pos.Item, LastFocusOffset);
                return TrySetFocus(SetFocusType.AutoFocus);
            }

            return false;
        }
    }
    /*
    * Usage:
    * 
    * ScrollViewEventHandler.GetInstance().RegisterEvent(listener);
    * ScrollViewEventHandler.GetInstance().UnregisterEvent(listener);
    * bool result = ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.param); 
    */

    public class ScrollViewEventArgs
    {
        /// <summary>
        /// Untyped slots whose meaning depends on the ScrollViewEvent being sent; slots the caller
        /// doesn't pass stay null.
        /// </summary>
        public object param1, param2, param3, param4;

        public ScrollViewEventArgs(object param1, object param2 = null, object param3 = null, object param4 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
            this.param4 = param4;
        }
    }
    
    /// <summary>
    /// Singleton dispatcher: listeners are asked in registration order, and dispatch stops at the
    /// first one that reports the event as handled.
    /// </summary>
    public class ScrollViewEventHandler
    {
        private static readonly ScrollViewEventHandler instance = new ScrollViewEventHandler();
        /// <summary>
        /// A List, so registering the same listener twice stores it twice; List.Remove in
        /// UnregisterEvent removes only the first copy.
        /// </summary>
        private List<IScrollViewEventListener> listListener = new List<IScrollViewEventListener>();

        public static ScrollViewEventHandler GetInstance()
        {
            return instance;
        }

        public void RegisterEvent(IScrollViewEventListener listener)
        {
            FSLogger.DebugC("register - %s1", s1: listener?.ToString());
            listListener.Add(listener);
        }

        public void UnregisterEvent(IScrollViewEventListener listener)
        {
            if (listListener.Contains(listener))
            {
                FSLogger.DebugC("unregister - %s1", s1: listener.ToString());
                listListener.Remove(listener);
            }
        }

        public bool SendDataEvent(ScrollViewEvent e, object param = null) {
            // Wraps the single optional value as param1, with the other three slots null.
            return SendDataEvent(e, new ScrollViewEventArgs(param));
        }
        /// <summary>
        /// Returns true as soon as a listener returns true, and false when none does or the list is
        /// empty. The "using var" disposes checkTime on every exit, including the early return from
        /// inside the lock.
        /// </summary>
        public bool SendDataEvent(ScrollViewEvent e, ScrollViewEventArgs args) {
            using var checkTime = new CheckTime($"SendDataEvent: {e}");
            bool processed = false;

            lock (listListener) {
                foreach (IScrollViewEventListener li in listListener) {
                    processed = li.OnScrollViewEvent(e, args);
                    if (processed)
                        return processed;
                }
            }
            return processed;
        }
    }

    /// <summary>
    /// Display elements and Menu elements both
    /// </summary>
    internal class SettingNListLayerView : CommonNListLayerView
    {
        /// <summary>
        /// At most one popup exists at a time: CreateMenu disposes the previous one before it
        /// builds a new one.
        /// </summary>
        SystemMenu menu = null;
        public static readonly string TYPE = "systemlist";

        protected override FocusState FocusState => new FocusState(FocusType.SettingTab);
        protected override FocusState MenuFocusState => new FocusState(FocusType.SettingMenu);
        protected override bool UpdateItemsByRotation => true;

        public SettingNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
            tag = "SettingNList_" + Serial.ToString();
        }

        public new static LayerView Alloc(MultiLayerViewModel vm, Description description)
        {
            FSLogger.DebugC("Alloc");
            return new SettingNListLayerView(vm);
        }

        internal override void ListFocusGained()
        {
            base.ListFocusGained();
        }
        /// <summary>
        /// Always passes false to the base, whatever byHide the caller supplied.
        /// </summary>
        internal override void ListFocusLost(bool byHide = false)
        {
            base.ListFocusLost(false);
        }
        /// <summary>
        /// Tells the view model whether to use the show interval: false for the PartialUI subclass
        /// and true for every other instance. It then asks for the menu to close before the base
        /// tears the view down.
        /// </summary>
        public override void OnDestroy()
        {
            if (this is PartialUINListLayerView)
            {
                vm.SetShowInterval(false);
            }
            else
            {
                vm.SetShowInterval(true);
            }
            DestroyMenu();
            base.OnDestroy();
        }

        protected override void UpdateLayerStyleData()
        {
            base.UpdateLayerStyleData();
        }

        internal override string GetLayerType()
        {
            return TYPE;
        }
        /// <summary>
        /// Opens the popup menu for the focused tile and returns true only when a menu was created.
        /// When the tile's UiExtensionObject JSON has show_menu_on_focus set to true, the first
        /// menu entry is selected at once and false is returned, so no popup appears.
        /// </summary>
        public override bool ShowFocusedItemMenu(bool isMovableMenu)
        {
            baseList.GetFocusedItemIndex(out int group, out int item);
            TileViewModel tileVM = bridge.GetDataItem(group, item);
            if (tileVM == null || !tileVM.HasMenuItem())
                return false;

            bool showMenu = false;

            if (tileVM?.CurrentElement?.UiExtensionObject != null)
            {
                JsonMap map = new JsonMap();

                if (map.Parse(tileVM?.CurrentElement?.UiExtensionObject))
                    showMenu = map.GetValueBool(map.GetNode("show_menu_on_focus")).GetValueOrDefault();

                map.Dispose();
            }

            if (showMenu)
            {
                tileVM.CurrentElement?.MenuData?[0]?.Selected();
                return false;
            }

            if (tileVM.CurrentElement?.MenuData?.Count > 0)
            {
                // The menu needs the item's loaded TileView; an item that is not loaded, or is
                // another Component kind, gets no menu.
                Component targetView = baseList.GetLoadedItemView(group, item);
                if (targetView is TileView)
                {
                    CreateMenu(tileVM, targetView as TileView, ViewPluginWrapper.GetMenuWidth(tileVM));
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true, meaning the caller should close the menu, unless the menu has focus, is on
        /// screen, the tile exists, has menu items, is loaded as a TileView, and a menu object
        /// exists. In that case the SystemMenu decides from the new list, the width and the focused
        /// item height (FocusedScale times ContentHeight).
        /// </summary>
        internal bool NeedUpdateMenuData(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC("");

            if (CurrentState.IsFocused(MenuFocusState.Type) && DisplayedOnScreen)
            {
                TileViewModel curTile = bridge.GetDataItem(groupIndex, itemIndex);
                if (curTile != null)
                {
                    if (curTile.HasMenuItem() && baseList.GetLoadedItemView(groupIndex, itemIndex) is TileView tileView)
                    {
                        var list = curTile.CurrentElement?.MenuData;
                        // Only a null menu returns here; a null or empty list with a live menu
                        // still goes on to NeedUpdateMenu.
                        if (menu is null || list == null || (list != null && list.Count <= 0))
                        {
                            if (menu is null)
                            {
                                return true;
                            }
                        }

                        FSLogger.InfoC("listCount : %d1", list?.Count ?? 0);
                        return menu.NeedUpdateMenu(list, tileView, ViewPluginWrapper.GetMenuWidth(curTile), StyleData.FocusedScale * StyleData.ContentHeight);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Builds and shows a new SystemMenu for the tile and gives it focus. Nothing happens when
        /// the tile has no menu entries.
        /// </summary>
        internal void CreateMenu(TileViewModel tile, TileView tileView, int width)
        {
            FSLogger.DebugC("Enter!");
            var menulist = tile?.CurrentElement?.MenuData;
            if (menulist == null || menulist.Count <= 0)
                return;

            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }

            // Calculate item indexes of topVisibleItem and bottomVisibleItem at this point
            baseList.GetFocusedItemIndex(out int focusGroupIndex, out int focusItemIndex);
            // Example: focus at (0,3) with the first completely visible item at (0,3) gives
            // isAtTopEnd true; the same test against the last completely visible item gives
            // isAtBottomEnd.
            baseList.GetFirstCompleteVisibleItemIndex(out int topGroupIndex, out int topIndex);
            baseList.GetLastCompleteVisibleItemIndex(out int bottomGroupIndex, out int bottomIndex);
            bool isAtTopEnd = focusGroupIndex == topGroupIndex && focusItemIndex == topIndex;
            bool isAtBottomEnd = focusGroupIndex == bottomGroupIndex && focusItemIndex == bottomIndex;

            // Destroyed undoes the EnableOutsideTouchEvent call made below. MenuReturned sends
            // SettingMenuReturned for both the setting and the PartialUI menu types. OnItemClicked
            // clears the Selected state of the item at the last focused index.
            menu = new SystemMenu(menulist, tileView, width, StyleData.ContentHeight * StyleData.FocusedScale, isAtTopEnd, isAtBottomEnd)
            {
                Destroyed = DisableOutsideTouchEvent,
                CurrentType = MenuFocusState.Type,
                SelectedTile = tile.Tile,
                MenuReturned = type => ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SettingMenuReturned),
                OnItemClicked = () =>
                {
                    Component compo = baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex);
                    if (compo != null)
                    {
                        if (compo.Selected == true)
                        {
                            compo.Selected = false;
                        }
                    }
                }
            };

            // Order: show the menu, announce MenuShown with the menu focus type and tile, move
            // focus into the menu, then turn on outside touch handling.
            menu.ShowMenu();
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.MenuShown, new MenuState(MenuFocusState.Type, tile.Tile));
            menu.TrySetFocus();
            EnableOutsideTouchEvent();
            FSLogger.DebugC("Done!");
        }

        /// <summary>
        /// Does not dispose the menu itself. It only sends a close event, and only while the menu
        /// focus type is active and the layer is on screen, so calls at any other time do nothing.
        /// The event sent follows MenuFocusState: CloseSettingMenu here and ClosePartialUIMenu in
        /// the PartialUI subclass.
        /// </summary>
        internal void DestroyMenu()
        {
            if (CurrentState.IsFocused(MenuFocusState.Type) && DisplayedOnScreen)
            {
                if (MenuFocusState.Type == FocusType.SettingMenu)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.CloseSettingMenu);
                }
                else if (MenuFocusState.Type == FocusType.PartialUIMenu)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ClosePartialUIMenu);
                }
            }
        }

        /// <summary>
        /// Called when its tile is being hided.
        /// </summary>
        public override void OnHide()
        {
            // DestroyMenu is not appropriate because the specific ViewEvent is called and there will be focus confliction.
            menu?.HideMenu(false);
            // Clears the highlighted Selected state left on the last focused item, such as one set
            // while a menu was open.
            Component comp = baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex);
            if (comp != null)
            {
                if (comp.Selected == true)
                {
                    comp.Selected = false;
                }
            }
            base.OnHide();
        }

        /// <summary>
        /// Down opens the focused item's menu and returns whether one was created, so the key is
        /// consumed only then. TouchOut asks for the menu to close. Every other key, and any source
        /// that is not an FSNList, returns false.
        /// </summary>
        protected override bool ProcessKeyEvent(object source, View.KeyEventArgs args)
        {
            FSLogger.DebugC("[KeyCode] : %d1 [KeyPressedName] : %s1 [KeyState] : %s2 [KeyTime] : %d2"
                , args.Key.KeyCode
                , s1: args.Key.KeyPressedName
                , s2: FSLogger.GetEnumName(args.Key.State)
                , d2: args.Key.Time);

            FSNList NList = source as FSNList;
            if (NList == null)
            {
                FSLogger.ErrorC("key source view is null");
                return false;
            }

            if (args.Key.KeyPressedName == "Down")
            {
                return ShowFocusedItemMenu(false);
            }
            else if (args.Key.KeyPressedName == "TouchOut")
            {
                DestroyMenu();
            }

            return false;
        }

        /// <summary>
        /// After the base click, decides whether to keep the current source remembered in
        /// TVServiceController or reset it to SOURCE_MAX. It is kept when the clicked tile matches
        /// that source. Example: source "HDMI2" with an hdmi tile whose InstanceID starts with
        /// "HDMI2" keeps it; an InstanceID of "HDMI1" resets it.
        /// </summary>
        protected override void ItemClick(int groupIndex, int itemIndex)
        {
            base.ItemClick(groupIndex, itemIndex);

            if (TVServiceController.GetInstance().CurrentSource != Broadcast.TVService.Types.Source.SOURCE_MAX)
            {
                string source = TVServiceController.GetInstance().CurrentSource.ToString();
                bool needChangeResolution = true;
                var tileData = GetTileViewModel(groupIndex, itemIndex);

                /**
                 * To apply resolution one more for AV, HDMI and USB_C
                 * In source selector list, HDMI || AV || USB_C instance is changed to the most recent source instance
                 * The instance with the same name as the source means the recent source.
                 * You need to change the AV, HDMI, USB_C instance to the recent source instance or change the source.
                 */
                if (tileData != null && tileData.Tile != null)
                {
                    FSLogger.InfoC("ID=%s1, source=%s2", s1: tileData.Tile.ID, s2: source);
                    // HDMI, AV and COMP tiles need an InstanceID that starts with the source name.
                    // USB_C and DisplayPort tiles need only an exact source match.
                    if ((tileData.Tile.ClassID == "s/source.layer.hdmi" && source.StartsWith("HDMI"))
                        || (tileData.Tile.ClassID == "s/source.layer.av" && source.StartsWith("AV"))
                        || (tileData.Tile.ClassID == "s/source.layer.comp" && source.StartsWith("COMP")))
                    {
                        if (!string.IsNullOrEmpty(tileData.Tile.InstanceID) && tileData.Tile.InstanceID.StartsWith(source))
                        {
                            needChangeResolution = false;
                        }
                    }
                    else if ((tileData.Tile.ClassID == "s/source.layer.usb_c" && source.Equals("USB_C"))
                        || (tileData.Tile.ClassID == "s/source.layer.displayport" && source.Equals("DisplayPort")))
                    {
                        needChangeResolution = false;
                    }
                }

                // Also reached when the tile data is null or the tile's ClassID is not one of the
                // listed ones, so any other click resets the source.
                if (needChangeResolution == true)
                {
                    TVServiceController.GetInstance().CurrentSource = Broadcast.TVService.Types.Source.SOURCE_MAX;
                }
                else
                {
                    FSLogger.InfoC("Keep source info for reapply resolution");
                }
            }
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            base.OnInsertTile(groupIndex, itemIndex, tile, false);
            
            // Destroy this if the insert action is performed on the focused item.
            if (LastFocusGroupIndex > groupIndex || (LastFocusGroupIndex == groupIndex && LastFocusItemIndex >= itemIndex))
            {
                DestroyMenu();
            }
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnUpdateItem(groupIndex, itemIndex, tile);
            
            //Destroy this if the menu item count is changed or the menu item is removed.
            if (LastFocusGroupIndex == groupIndex && LastFocusItemIndex == itemIndex)
            {
                if (NeedUpdateMenuData(LastFocusGroupIndex, LastFocusItemIndex))
                {
                    DestroyMenu();
                }
            }
        }

        protected override void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            base.OnInsertGroup(groupIndex, tile);

            // Destroy this if the insert action is performed on the focused group.
            if (LastFocusGroupIndex >= groupIndex)
            {
                DestroyMenu();
            }
        }

        protected override void OnRemoveGroup(int groupIndex)
        {
            base.OnRemoveGroup(groupIndex);

            // Destroy this if the remove action is performed on the focused group.
            if (LastFocusGroupIndex >= groupIndex)
            {
                DestroyMenu();
            }
        }
        
        protected override void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            base.OnUpdateGroup(groupIndex, tile);

            // Destroy this if the update action is performed on or before the focused group.
            if (LastFocusGroupIndex >= groupIndex)
            {
                DestroyMenu();
            }
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            base.OnRemoveItem(groupIndex, itemIndex);

            // Destroy this if the remove action is performed on the focused item.
            if (LastFocusGroupIndex > groupIndex || (LastFocusGroupIndex == groupIndex && LastFocusItemIndex >= itemIndex))
            {
                DestroyMenu();
            }
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            // Closes the menu before the base rebuilds the views.
            DestroyMenu();
            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);
        }

        public override void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            // Only forwards the transition to the open menu; the base implementation is not
            // called.
            menu?.OnFocusTransition(oldFocus, newFocus, animate);
        }
    }
}
