/*
 * Hosts an FSNList inside a layer and keeps it in step with the layer's view model, passing data
 * and focus between the two. CreateLayerView builds an FSNListBridge over the view model's data
 * and group lists. Insert, update and remove notifications from the model go to that bridge,
 * followed by a NotifyDataChanged on the list. List events, item clicks and key presses arrive
 * through OnListEvent, OnItemClickEvent and OnKeyEvent, which update the layer's last-focus
 * indices, send view and scroll events and report the focused position over IPC. Focus state lives
 * in the layer's Focused flag, the list's Focused flag, the LastFocus indices and dummyFocus, and
 * most methods write these together.
 */
using System;
using Tizen.TV.Service.ViewPlugin.Common;
using static Tizen.TV.FLUX.Component.Extension.NList;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI.BaseComponents;

using ViewKeyEventArgs = Tizen.NUI.BaseComponents.View.KeyEventArgs;
using Component = Tizen.TV.FLUX.Component.Component;
using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.Applications;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class NListBaseLayerView : LayerView
    {
        /// <summary>
        /// Subclasses override this; it is passed to bridge.Remove in OnRemoveItem as that call's
        /// last argument.
        /// </summary>
        protected virtual bool ListMotionEnable { get { return false; } }
        protected virtual bool UpdateItemsByRotation { get { return false; } }

        /// <summary>
        /// Built in CreateLayerView from the view model's lists, and detached and cleared in
        /// OnDestroy; several methods dereference it without a null check.
        /// </summary>
        protected FSNListBridge bridge = null;
        protected FSNList baseList = null;
        /// <summary>
        /// Holds zero scales and height until UpdateLayerStyleData calls UpdateTileViewAttribute
        /// with the style's values.
        /// </summary>
        protected TileViewAttribute tileAttr = new TileViewAttribute(0.0f, 0.0f, 0);
        protected bool LastFocusToFixedArea = false;
        protected bool Visible = false;
        /// <summary>
        /// Set by ScrollStarted only when the layer was focused and the focused item view was
        /// loaded, so ScrollFinished sends its event only for a scroll that began with that view
        /// focused.
        /// </summary>
        bool hasFocusBeforeScroll = false;
        /// <summary>
        /// Set true at the end of every TrySetFocus, cleared when the list reports KEY_FOCUS_EXIST
        /// or the layer is swapped out; LOSE_KEY_FOCUS reads it to decide whether to send
        /// ReturnFocus.
        /// </summary>
        bool dummyFocus = false;

        /// <summary>
        /// These three flags are read when the list reports EDIT_MODE_EXITED, where they override
        /// the keep-position and exit decisions and decide whether FinishMoveMode runs.
        /// </summary>
        internal bool bNoKeepPosition_OnEditModeExited = false;
        internal bool bNoExit_OnEditModeExited = false;
        internal bool bMoveModeActivated = false;

        public NListBaseLayerView(MultiLayerViewModel vm) : base(vm)
        {
            this.tag = "LayerList_" + this.Serial;
        }

        protected override bool layerBg_WheelEvent(object source, Tizen.NUI.BaseComponents.View.WheelEventArgs e)
        {
            // Only records a global scrolling flag; returning false leaves the wheel event
            // unconsumed so it keeps propagating.
            VPGUIConfig.BeingScrolled = true;
            return false;
        }

        internal override bool NotifyVisibilityChange(Tile tile, bool visible)
        {
            // Acts only when the base class reports that the visibility really changed; becoming
            // visible also rebinds the list through ControlBridge.
            if (base.NotifyVisibilityChange(tile, visible))
            {
                baseList?.NotifyVisibilityChange(DisplayedOnScreen);

                if (visible)
                {
                    ControlBridge(true);
                }

                return true;
            }
            return false;
        }

        protected override void CreateLayerView()
        {
            // The base runs first, and UpdateLayerStyleData is called only after the bridge
            // exists, because UpdateTileViewAttribute uses the bridge without a null check.
            base.CreateLayerView();
            var dataList = this.vm.GetDataList();
            var groupList = this.vm.GetGroupList();

            this.bridge = new FSNListBridge(this, dataList, groupList);
            // Both handlers are removed again in OnDestroy before the bridge is cleared.
            this.bridge.ShowFocusedItemMenu += BridgeShowFocusedItemMenu;
            this.bridge.ItemMovedEvent += OnItemMovedEvent;

            UpdateLayerStyleData();
        }

        /// <summary>
        /// Empty hook raised by the bridge's ItemMovedEvent; subclasses override it to react to an
        /// item moving from one index to another within a group.
        /// </summary>
        internal virtual void OnItemMovedEvent(int groupIndex, int fromIndex, int toIndex)
        {
        }

        /// <summary>
        /// The bridge's menu request always asks for the non-movable menu variant.
        /// </summary>
        private void BridgeShowFocusedItemMenu()
        {
            ShowFocusedItemMenu(false);
        }

        protected override void UpdateLayerStyleData()
        {
            base.UpdateLayerStyleData();

            FSLogger.InfoC($"[{GetRootTile()?.ID}].UpdateLayerStyleData");
            this.UpdateTileViewAttribute(this.StyleData.FocusedScale, this.StyleData.SelectedScale, this.StyleData.ContentHeight);
            bridge?.UpdateExpectedSize(this.StyleData.ExpectedWidth, StyleData.ContentHeight);
            // When the title type is "group", titles are not refreshed here.
            if (this.StyleData.TitleData.Type != "group")
            {
                UpdateTitle();
            }

            // The list info is compared only while the list is bound to the bridge; views are
            // rebuilt only when applying the style changed some list attribute.
            if (baseList?.BindingBridge ?? false)
            {
                if (UpdateListInfo()) {
                    FSLogger.InfoC($"[{GetRootTile()?.ID}].ResetViews");
                    ResetViews();
                }
            }
        }

        void UpdateTitle()
        {
            // Asks the bridge to refresh the title of every group currently in the view model, one
            // group index at a time.
            var groupList = this.vm.GetGroupList();
            for (int i = 0; i < groupList.Count; i++)
            {
                bridge.NotifyTitleChanged(i);
            }
        }

        internal override void OnRelayout()
        {
            base.OnRelayout();
            // Any relayout rebuilds the list from the view model through ResetViews, using its
            // default arguments.
            this.ResetViews();
        }

        protected virtual void OnListEvent(object sender, ListEventArgs e)
        {
            FSLogger.DebugC(this.tag + ".OnLinearEvent EventType = " + FSLogger.GetEnumName(e.EventType));

            Component cp = ((object[])e.data)[1] as Component;
            int _preGroupIndex, _preItemIndex, _curGroupIndex, _curItemIndex;
            // The four params are the previous group and item and the current group and item;
            // EDIT_MODE_EXITED reads the same slots with a different meaning.
            int preGroupIndex = e.param[0];
            int preItemIndex = e.param[1];
            int curGroupIndex = e.param[2];
            int curItemIndex = e.param[3];

            _preGroupIndex = preGroupIndex;
            _preItemIndex = preItemIndex;
            _curGroupIndex = curGroupIndex;
            _curItemIndex = curItemIndex;

            switch (e.EventType)
            {
                case ListEventType.FOCUS_CHANGED:
                    // A current index of -1 means the list no longer has a focused item, and that
                    // case is handled as focus loss.
                    if (curGroupIndex != -1 && curItemIndex != -1)
                    {
                        FSLogger.InfoC("INPUT DEVICE: " + FSLogger.GetEnumName(FSInputDeviceManager.GetInstance().CurrentInputDevice));

                        // While the layer itself is unfocused, focus moves driven by the remote
                        // are ignored, so no focus bookkeeping or events happen.
                        if (!Focused && FSInputDeviceManager.GetInstance().CheckInputDeviceRemoteKey())
                        {
                            break;
                        }

                        FSLogger.InfoC($"{this.tag}.from: {_preGroupIndex}, {_preItemIndex} -> to: {_curGroupIndex}, {_curItemIndex}");

                        // The order matters: the flat index goes out over IPC, the last-focus
                        // indices are stored, ListFocusChange reads them back and clears the
                        // initial state, and only then is the FocusChange view event sent.
                        this.UpdateFocusedItemIndex(curGroupIndex, curItemIndex);
                        SetLastFocusIndex(curGroupIndex, curItemIndex, LastFocusOffset);
                        this.ListFocusChange(LastFocusGroupIndex, LastFocusItemIndex);
                        ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChange, this.FocusState);
                    }
                    else
                    {
                        if (this.Focused)
                            this.ListFocusLost();
                    }
                    break;

                // A focused layer runs the normal loss path; an unfocused layer that still has
                // dummyFocus from TrySetFocus, with remote-key input, asks the scroll view to
                // return focus instead. Either way the bridge's first-focus flag is re-armed.
                case ListEventType.LOSE_KEY_FOCUS:
                    if (this.Focused)
                        this.ListFocusLost();
                    else if (dummyFocus == true && FSInputDeviceManager.GetInstance().CheckInputDeviceRemoteKey())
                    {
                        FSLogger.InfoC("Return Focus[" + tag + "]");
                        ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.ReturnFocus, new ScrollViewEventArgs(GetRootTile(), null, null, null));
                    }

                    this.ResetFirstFocusOnGroup();
                    break;

                case ListEventType.KEY_FOCUS_EXIST: // KEY_FOCUS_EXIST = 2,
                    {
                        dummyFocus = false;
                        if (!this.Focused)
                        {
                            this.ListFocusGained();
                        }
                    }
                    break;

                // A touch on the list may change or leave the current show mode; see
                // ModeChangeByMouseTouch.
                case ListEventType.TOUCHED:
                    this.ModeChangeByMouseTouch();
                    break;

                case ListEventType.EDIT_MODE_EXITED:
                    FSLogger.InfoC("EditModeExited");

                    // These decoded values are only logged; the decisions below come from this
                    // layer's flags, not from the incoming params.
                    bool exitingFromFluxVD = e.param[0] == 0;
                    bool doKeepPositionFluxVD = e.param[1] == 1;
                    bool doExitEditModeFluxVD = e.param[2] == 0;

                    FSLogger.InfoC($"(Init) who exit?: {(exitingFromFluxVD ? "Flux" : "HomeApp")}, Keep Postion?: {(doKeepPositionFluxVD ? "T" : "F")}, Exit?: {(doExitEditModeFluxVD ? "T" : "F")}");

                    if (bNoKeepPosition_OnEditModeExited == true)
                    {
                        FSLogger.InfoC($"Do not keep position");
                        // Writing into e.param changes the shared array, so any code that holds
                        // the same event arguments sees the overridden keep-position and exit
                        // values.
                        e.param[1] = 0;
                    }
                    else
                    {
                        FSLogger.InfoC($"Allow to keep position");
                        e.param[1] = 1;
                    }

                    if (bNoExit_OnEditModeExited == true)
                    {
                        FSLogger.InfoC($"Do not exit edit mode");
                        e.param[2] = 1;
                    }
                    else
                    {
                        FSLogger.InfoC($"Allow to exit edit mode");
                        e.param[2] = 0;
                    }

                    // Move mode is finished only when edit mode is allowed to exit; if exit is
                    // suppressed, move mode stays active.
                    if (bNoExit_OnEditModeExited == false && bMoveModeActivated == true)
                    {
                        FinishMoveMode();
                    }
                    
                    break;
            }
        }

        /// <summary>
        /// Base behaviour finishes nothing and returns false; subclasses that support move mode
        /// override it.
        /// </summary>
        internal virtual bool FinishMoveMode()
        {
            return false;
        }

        /// <summary>
        /// Turns a group/item pair into one flat index across groups and sends it over IPC together
        /// with the total item count.
        /// </summary>
        protected void UpdateFocusedItemIndex(int group, int item)
        {
            if (this.vm == null) return;

            int itemIndex = item;
            // The loop adds the item count of each group before the target one. Example: group 2,
            // item 3, groups of 4 and 5 items give 3 + 4 + 5 = 12.
            if (group > 0)
            {
                var dataList = this.vm.GetDataList();
                var groupList = this.vm.GetGroupList();
                for (int i = 0; i < (groupList == null ? 0 : groupList.Count); i++)
                {
                    itemIndex = itemIndex + dataList[i].Count;
                    if (i == group - 1)
                    {
                        break;
                    }
                }
            }
            FSLogger.InfoC($"item count = {this.vm.GetTotalCount()}, itemIndex={itemIndex}");
            // The flat index and the total count are packed into one integer. With itemIndex 12
            // and 20 items in total, the value sent is 12 * 10000 + 20 = 120020.
            itemIndex = itemIndex * 10000 + this.vm.GetTotalCount();

            IPCManager.GetInstance().FocusedItemIndex(itemIndex);
        }

        internal override bool UpdateDummyResource(bool useNulledResoure)
        {
            // The list is told only when the base reports that the dummy state actually changed.
            if (base.UpdateDummyResource(useNulledResoure))
            {
                FSLogger.InfoC($"[{GetRootTile()?.ID}]dummy state is change to {(useNulledResoure ? "T" : "F")}");
                baseList?.UpdateDummyResource(useNulledResoure);

                return true;
            }
            else return false;
        }

        /// <summary>
        /// Empty hook for subclasses that handle leaving edit mode.
        /// </summary>
        public virtual void ListEditModeExit()
        {
        }

        public override void OnHide()
        {
            base.OnHide();
            // Hiding a focused layer runs focus loss with byHide set, which releases the playback
            // key grab.
            if (this.Focused)
                this.ListFocusLost(true);
        }

        public override void ControlBridge(bool bind)
        {
            base.ControlBridge(bind);
            if (bind)
            {
                FSLogger.InfoC($"[{GetRootTile()?.ID}].ControlBridge");
                // The list info is updated before binding. If it changed and binding did not
                // succeed, the views are rebuilt instead.
                bool neddUpdate = UpdateListInfo();
                bool success = baseList.ControlBridge(true);

                if (neddUpdate && !success)
                {
                    FSLogger.InfoC($"[{GetRootTile()?.ID}].ResetViews");
                    ResetViews();
                }
            }
            else
            {
                // Unbinding only detaches the list from the bridge; list info and views are left
                // as they are.
                baseList.ControlBridge(false);
            }
        }

        /// <summary>
        /// Registration is passed straight to the list, and the method always reports true.
        /// </summary>
        public override bool AddLastItemBindRequestedCallback(Action<Tizen.TV.FLUX.Component.Extension.NList> onLastVisibleItemBindRequested)
        {
            FSLogger.InfoC($"[DPI06] Register AddLastItemBindRequestedCallback");
            baseList.AddLastItemBindRequestedCallback(onLastVisibleItemBindRequested);
            return true;
        }

        protected bool UpdateListInfo()
        {
            // Returns false when there is no list yet. Otherwise it clears the list's need-update
            // flag, reapplies the attributes, and returns that flag, so true means the attribute
            // calls raised it.
            if (baseList == null) return false;
            FSLogger.InfoC($"[{GetRootTile()?.ID}]");
            // update atts
            this.baseList.ListInfoNeedUpdate(false);

            this.baseList.ListInfoEnableAsynchronousBinding(true);
            // Push-back is forced on for the AppEditNListLayerView and PartialUINListLayerView
            // subclasses; every other layer takes it from the style.
            this.baseList.ListInfoPushBackEnabled(this is AppEditNListLayerView || this is PartialUINListLayerView ? true : StyleData.PushBackEnabled);
            if (bridge?.IsOnNowLayer(vm?.GetRoot()) ?? false)
                this.baseList.ListInfoLocalRecycler(false);//now layer, always global recycling!!!!!
            else
                this.baseList.ListInfoLocalRecycler(!this.SyncRow);
            this.baseList.ListInfoFixedFocus(StyleData.FixedFocus);

            return this.baseList.GetListInfoNeedUpdate();
        }

        public override void ScrollStarted()
        {
            // The focused item view is told that scrolling started only if it is currently loaded
            // and is a ViewPluginWrapper; otherwise hasFocusBeforeScroll stays as it was.
            if (this.Focused)
            {
                var view = this.baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) as ViewPluginWrapper;
                if (view != null)
                {
                    view.ScrollEvent("ScrollStarted");
                    hasFocusBeforeScroll = true;
                }
            }
            else
            {
                hasFocusBeforeScroll = false;
            }
        }

        public override void ScrollFinished()
        {
            if (this.Focused && hasFocusBeforeScroll)
            {
                var view = this.baseList.GetLoadedItemView(LastFocusGroupIndex, LastFocusItemIndex) as ViewPluginWrapper;
                if (view !=null)
                {
                    view.ScrollEvent("ScrollFinished");
                }
            }
            // Always cleared, so the next scroll must begin a new pairing.
            hasFocusBeforeScroll = false;
        }

        /// <summary>
        /// Clears focus on both the layer and the list and releases the playback key grab; the
        /// byHide argument is not read here.
        /// </summary>
        internal virtual void ListFocusLost(bool byHide = false)
        {
            FSLogger.InfoC("");
            this.Focused = false;
            this.baseList.Focused = this.Focused;
            PlayBackKeyManager.GetInstance().UnGrabPlaybackKeyList();
        }

        /// <summary>
        /// Sets focus on both the layer and the list, then lets the base layer run its own
        /// focus-gained handling.
        /// </summary>
        internal virtual void ListFocusGained()
        {
			FSLogger.InfoC("");
            this.Focused = true;
            this.baseList.Focused = this.Focused;
            LayerFocusGained();
        }

        internal override void ListFocusChange(int groupIndex, int itemIndex)
        {
            // Cleared before the base runs, so a later TrySetFocus with InitFocus resets the list
            // position.
            this.isInitState = false;
            base.ListFocusChange(groupIndex, itemIndex);
        }

        /// <summary>
        /// Makes the bridge treat the next focus in a group as a first focus; called after losing
        /// key focus and after a layer list reset.
        /// </summary>
        protected virtual void ResetFirstFocusOnGroup()
        {
            if (bridge != null) {
                bridge.FirstFocus = true;
            }
        }

        internal override void ResetLayerList()
        {
            // The initial focus position comes from the view model. The list is moved back to its
            // start only when it is bound and the layer is unfocused, so a focused list keeps its
            // scroll position.
            ListViewModel.Position lastFocus = this.vm.GetFocusPosition(SetFocusType.InitFocus);
            SetLastFocusIndex(lastFocus.Group, lastFocus.Item, LastFocusOffset);
            baseList.SetInitFocus(LastFocusGroupIndex, LastFocusItemIndex);
            if (baseList.BindingBridge && !Focused)
                baseList.InitListPosition();
            base.ResetLayerList();
            this.ResetFirstFocusOnGroup();
            // The data notification is sent with true here, not DisplayedOnScreen as in most other
            // places.
            this.baseList.NotifyDataChanged(true);

            // Diagnostic only: for a SettingNListLayerView whose root tile ID is "s/source", the
            // group children are logged.
            if (this is SettingNListLayerView && this.vm.GetRoot()?.ID == "s/source")
                PrintSourceChild();
        }

        void PrintSourceChild()
        {
            var groupList = this.vm.GetGroupList();
            // Logs the group count from the view model and from the bridge, then each group's tile
            // ID, but only when there are more than five groups.
            if ( (groupList?.Count ?? 0) > 5 )
            {
                FSLogger.ErrorC($"vm.groupCount[{groupList.Count}] bridge.Count[{bridge?.GetGroupCount() ?? 0}]");
                for (int i = 0; i < groupList.Count; i++)
                {
                    FSLogger.ErrorC($"child[{i}] {groupList[i].Tile?.ID}");
                }
            }
        }

        protected virtual void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            FSLogger.DebugC($"[{tag}].{e.Type} Group = {e.GroupIndex}, item = {e.ItemIndex}");
            // "Click" only runs the item click. "Execute" first marks the last input as touch,
            // clicks, then applies the touch mode change.
            if (e.Type == "Click")
            {
                ItemClick(e.GroupIndex, e.ItemIndex);
            }
            else if (e.Type == "Execute")
            {
                KeyChecker.GetInstance().LastInputRemoteType = CoBA.BPI.RemoteType.Touch;
                ItemClick(e.GroupIndex, e.ItemIndex);
                ModeChangeByMouseTouch();
            }
        }

        protected void ModeChangeByMouseTouch()
        {
            FSLogger.DebugC("ModeChangeByMouseTouch");
            // In jump focus, a touch in share mode sends ModeBack. In sidebar focus, it changes
            // mode when in sidebar or popup mode, and otherwise asks to hide the side bar. Other
            // focus types do nothing.
            if (this.FocusState.Type == FocusType.jump)
            {
                if (CurrentState.CurrentMode == ShowMode.share)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ModeBack, false);
                }
            }
            else if (this.FocusState.Type == FocusType.sidebar)
            {
                if (CurrentState.CurrentMode == ShowMode.sidebar || CurrentState.CurrentMode == ShowMode.popup)
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.ModeChange, false);
                }
                else
                {
                    ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SideBarEvent, new ViewEventArgs("HideSideBar", null));
                }
            }
        }

		public override void OnItemClick(Tile tile)
        {
            base.OnItemClick(tile);

            // Visits every group/item pair the bridge knows about, but only loaded
            // ViewPluginWrapper views are checked. Each view whose tile is the clicked tile gets
            // OnSelected, so the cost grows with the total item count.
            for(int i = 0; i < (bridge?.GetGroupCount() ?? 0); i++)
            {
                for(int j = 0; j < (bridge?.GetItemCount(i) ?? 0); j++)
                {
                    var view = this.baseList?.GetLoadedItemView(i, j) as ViewPluginWrapper;
                    if( view != null)
                    {
                        if (tile != null && tile.ID != null && tile == view.tvm?.Tile)
                        {
                            FSLogger.InfoC($"OnItemClick[{tile.ID}]");
                            view.OnSelected(view.tvm);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; returning true consumes a key-down before the playback-key handling
        /// below.
        /// </summary>
        protected virtual bool ProcessKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            return false;
        }

        protected bool OnKeyEvent(object source, ViewKeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                // Only keys with a nonzero timestamp update the remote type. A device name
                // starting with "Smart" is recorded as voice input, and any other name as normal.
                if (e.Key.Time != 0)
                {
                    if (e.Key.DeviceName.StartsWith("Smart"))
                    {
                        KeyChecker.GetInstance().LastInputRemoteType = CoBA.BPI.RemoteType.Voice;
                    }
                    else
                    {
                        KeyChecker.GetInstance().LastInputRemoteType = CoBA.BPI.RemoteType.Normal;
                    }
                }

                if( ProcessKeyEvent(source, e)) {
                    return true;
                }

                // A playback key sends a launch request to the application with id
                // "org.tizen.alert-syspopup", with type "unavailable". A failure is logged and
                // swallowed, and the key is still not consumed.
                if (PlayBackKeyManager.GetInstance().IsPlayBackKey(e.Key.KeyPressedName))
                {
                    try
                    {
                        AppControl sendMyMenuData = new AppControl() { ApplicationId = "org.tizen.alert-syspopup" };
                        sendMyMenuData.ExtraData.Add("type", "unavailable");

                        AppControl.SendLaunchRequestAsync(sendMyMenuData, null);                   
                    }
                    catch (Exception exception) {
                        FSLogger.ErrorC($"{exception.Message}");
                    }
                }
                FSLogger.DebugC("Remote type for " + e.Key.DeviceName + " is " +
                         FSLogger.GetEnumName(KeyChecker.GetInstance().LastInputRemoteType) + ". Key: " + e.Key.KeyPressedName + " , Time : " + e.Key.Time);
            }
            return false;
        }

        /// <summary>
        /// Resolves the view model at the last recorded focus position.
        /// </summary>
        internal TileViewModel GetTileViewModelByComponent(Component component)
        {
            return vm.GetTileViewModel(LastFocusGroupIndex, LastFocusItemIndex);
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Cleanup is queued as two high-priority events in this order: first unbind the list
            // and detach its handlers, then dispose the list and clear the bridge.
            this.Stop(false);

            FSEventManager.Send(o =>
            {
                if (baseList != null)
                {
                    baseList.ControlBridge(false);
                    baseList.DestroyListVisibilityTracker();

                    baseList.KeyEvent -= OnKeyEvent;
                    baseList.ListEvent -= OnListEvent;
                    baseList.ItemClickEvent -= OnItemClickEvent;
                }
            }, null, FSEventManager.Priority.High);

            FSEventManager.Send(o=>
            {
                FSLogger.DebugC("Destroy List");
                // Disposes the list and nulls the field through the ref argument, so later queued
                // work sees baseList as null.
                EraseUtil.DisposeAndEraseComponent<FSNList>(ref baseList);

                if (this.bridge != null)
                {
                    this.bridge.ShowFocusedItemMenu -= BridgeShowFocusedItemMenu;
                    this.bridge.ItemMovedEvent -= OnItemMovedEvent;
                    this.bridge.Clear();
                    this.bridge = null;
                }
            }, null, FSEventManager.Priority.High);
        }

        /// <summary>
        /// Replaces the stored attribute and pushes it to the bridge; the bridge must already
        /// exist.
        /// </summary>
        internal void UpdateTileViewAttribute(float focusedScale, float selectedScale, int itemHeight)
        {
            this.tileAttr = new TileViewAttribute(focusedScale, selectedScale, itemHeight);
            this.bridge.SetTileViewAttribute(this.tileAttr);
        }

        internal override void ReloadView()
        {
            // Reloads with the on-screen state, so an off-screen layer does not get a full visible
            // refresh.
            baseList.NotifyDataChanged(DisplayedOnScreen);
        }

        public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null, bool withControlBridge = false)
        {
            FSLogger.DebugC($"{tag}.ResetViews data={vm?.GetDataList()?.Describe()}");

            base.ResetViews(needDefaultFocus, defaultFocus, withControlBridge);

            var dataList = this.vm?.GetDataList();
            var groupList = this.vm?.GetGroupList();

            // The focused item is captured before the reset as a tile view model, not as indices,
            // because its indices may change when the bridge is rebuilt.
            bool hasFocus = this.HasFocus();

            TileViewModel focusedBeforeReset = null;
            if (hasFocus) {
                baseList.GetFocusedItemIndex(out int groupIndex, out int itemIndex);

                if( groupIndex != -1 && itemIndex != -1) {
                    focusedBeforeReset = bridge.GetDataItem( groupIndex, itemIndex );
                } else {
                    // If the layer is focused but the list reports no focused item, focus is not
                    // restored after the reset.
                    hasFocus = false;
                }
            }

            // At position [0,0] the bridge is reset without a focus position; any other position
            // is passed along with the last offset so the list can restore it.
            if (this.LastFocusGroupIndex == 0 && this.LastFocusItemIndex == 0)
            { // focus is [0,0]
                bridge?.Reset(dataList, groupList);
            }
            else
            {
                bridge?.Reset(this.LastFocusGroupIndex, this.LastFocusItemIndex, this.LastFocusOffset, dataList, groupList);
            }

            if (withControlBridge)
            {
                ControlBridge(true);
            }

            if (hasFocus)
            {
                // Looks up where the previously focused tile now sits. If it is gone, the old
                // last-focus indices are kept and focus is retried there automatically.
                var focusedAfterReset = vm?.FindChildPosition(focusedBeforeReset?.Tile);
                SetLastFocusIndex(focusedAfterReset?.Group ?? LastFocusGroupIndex, focusedAfterReset?.Item ?? LastFocusItemIndex, LastFocusOffset);

                if( TrySetFocus(SetFocusType.AutoFocus) )
                    ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.UpdateFocus, new ScrollViewEventArgs(GetRootTile(), null, null, null));
            }

            baseList?.NotifyDataChanged(DisplayedOnScreen);
            // Clears the need-update flag, since the views were just rebuilt with the current
            // info.
            baseList?.ListInfoNeedUpdate(false);

            FSLogger.InfoC($"{GetRootTile()?.ID}.ResetViews done hasFocus: {(hasFocus?"T":"F")}, lastFocusGroupIndex {LastFocusGroupIndex} lastFocusItemIndex {LastFocusItemIndex}");
        }

        public override void NeedUpdateLayout(bool enable)
        {
            FSLogger.DebugC($"UpdateLayoutPropagatable = {(enable ? "T" : "F")}");
            base.NeedUpdateLayout(enable);
            // The flag is mirrored onto the list after the base has applied it.
            this.baseList.NeedUpdateLayout = enable;
        }

        internal override void SwapOut()
        {
            using (new CheckTime(tag + ".LayerView SwapOut"))
            {
                base.SwapOut();
                // Swapping out drops focus on the layer and the list, clears dummyFocus, and
                // detaches the layer background view.
                this.Focused = false;
                dummyFocus = false;
                this.baseList.Focused = this.Focused;
                layerBg.Unparent();
            }
        }

        internal override void SwapIn()
        {
            using (new CheckTime(tag + ".LayerView SwapIn"))
            {
                base.SwapIn();
                // An unfocused layer that is swapped back in moves the list's focus marker to the
                // last stored position without taking layer focus.
                if (!this.Focused)
                {
                    baseList.SetFocusTo(LastFocusGroupIndex, LastFocusItemIndex);
                }
            }
        }

        public override ListViewModel.Position GetListPosition()
        {
            // Reports the stored last-focus indices and offset, not the list's live focus.
            return new ListViewModel.Position(this.LastFocusGroupIndex, this.LastFocusItemIndex, this.LastFocusOffset);
        }

        public ListViewModel.Position GetFocusedComponetIndex()
        {
            // Without a list, [0,0] is returned. The offset is always 0, and the indices come from
            // the list's live focus.
            if (this.baseList == null) return new ListViewModel.Position(0, 0, 0);
            this.baseList.GetFocusedItemIndex(out int g, out int i);
            return new ListViewModel.Position(g, i, 0);
        }

        protected override void ItemClick(int groupIndex, int itemIndex)
        {
            // If the item view is not loaded, the click is dropped entirely, including the base
            // handling and the loading indicator.
            TileView view = this.baseList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            TileViewModel tvm = GetTileViewModel(groupIndex, itemIndex);

            if (view == null)
            {
                FSLogger.DebugC($"{tag}.Tile view is null, maybe out of screen!");
                return;
            }

            // The view model's click runs only when the tile view did not handle the selection
            // itself and a view model exists at that position.
            if (!view.OnSelected(tvm))
            {
                FSLogger.DebugC($"{tag}.Invoke OnSelected event here {groupIndex} {itemIndex}");
                if (tvm != null)
                {
                    vm.OnItemClick(groupIndex, itemIndex);
                }
            }
            else
            {
                FSLogger.DebugC($"{tag}.Invoke OnSelected event in tileview");
            }
            // For non-remote input on a fixed-position item, the scroll view is asked to set focus
            // directly.
            if (FSInputDeviceManager.GetInstance().CheckInputDeviceRemoteKey() == false && this.FixedPosition(groupIndex, itemIndex))
            {
                ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.TrySetFocusDirect, new ScrollViewEventArgs(GetRootTile(), null, null, null));
            }
            base.ItemClick(groupIndex, itemIndex);
            
            // A positive select-loading time on the tile's current element shows a loading
            // indicator for that tile with that time.
            int selectLoadingTime = tvm?.CurrentElement?.OnSelectLoadingTime ?? 0;
            if (selectLoadingTime > 0) {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.OnSelectLoadingShow, new ViewEventArgs(tvm.Tile, selectLoadingTime));
            }
        }

        /// <summary>
        /// With both arguments at their default of -1, the list's currently focused item is
        /// checked. True only when that item's current element has FixedPosition set.
        /// </summary>
        protected bool FixedPosition(int iGroupIndex = -1, int iItemindex = -1)
        {
            int _itemIndex = -1, _groupIndex = -1;

            if (iGroupIndex == -1 && iItemindex == -1)
                this.baseList.GetFocusedItemIndex(out _groupIndex, out _itemIndex);
            else
            {
                _groupIndex = iGroupIndex;
                _itemIndex = iItemindex;
            }

            FSLogger.InfoC("groupIndex: " + _groupIndex + ", itemIndex: " + _itemIndex);
            TileViewModel tvm = bridge.GetDataItem(_groupIndex, _itemIndex);
            return tvm?.CurrentElement?.FixedPosition == true;
        }

        public override void OnShow(bool withAni = false)
        {
            base.OnShow(withAni);
            // Showing always sends the data notification with true, whatever the on-screen state.
            baseList.NotifyDataChanged(true);
        }

        protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile, bool isPrecreation = false)
        {
            base.OnInsertTile(groupIndex, itemIndex, tile, isPrecreation);
            FSLogger.DebugC("OnInsertTile tile =" + tile?.Tile?.ID + " isPrecreation = " + (isPrecreation? "true" : " false"));
            // An insert at [0,0] is always treated as precreation, whatever the caller passed.
            if (groupIndex == 0 && itemIndex == 0)
            {
                isPrecreation = true;
            }

            this.bridge.InsertItem(groupIndex, itemIndex, tile, isPrecreation);
            this.baseList.NotifyDataChanged(DisplayedOnScreen);
        }

        protected override void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
        }

        protected override void OnRemoveGroup(int groupIndex)
        {
        }

        protected override void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            FSLogger.DebugC($"UpdateGroup = index({groupIndex}):{tile?.CurrentElement?.Title}");
            // Only the bridge is updated; the list gets no data notification here.
            this.bridge?.UpdateGroup(groupIndex, tile);
        }

        protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            base.OnUpdateItem(groupIndex, itemIndex, tile);

            FSLogger.DebugC($"{this.tag}.Update item groupIndex={groupIndex} itemIndex={itemIndex}");
            // The bridge is updated even in edit mode.
            bridge?.Update(groupIndex, itemIndex, tile);

            if (baseList.EditModeEnabled)
            {
            }
            else
            {
                // Runs only outside edit mode. If the updated item is the focused one while the
                // layer has focus, focus is re-applied; if that fails, the scroll view is asked to
                // return focus.
                if (HasFocus() && LastFocusGroupIndex == groupIndex && LastFocusItemIndex == itemIndex)
                {
                    FSLogger.DebugC("SetFocus to lastPosition");
                    if(!TrySetFocus(SetFocusType.AutoFocus))
                        ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.ReturnFocus, new ScrollViewEventArgs(GetRootTile(), null, null, null));
                }

                CheckMorphingCase(tile?.Tile);

                this.baseList.NotifyDataChanged(DisplayedOnScreen);
                FSLogger.DebugC($"{tag}.Update item done");
            }
        }

        protected override void OnRemoveItem(int groupIndex, int itemIndex)
        {
            base.OnRemoveItem(groupIndex, itemIndex);
            // The focus comparison is used only for logging; removal is the same either way, with
            // list motion taken from ListMotionEnable.
            bool _isFocused = groupIndex == LastFocusGroupIndex && itemIndex == LastFocusItemIndex;
            FSLogger.DebugC("groupIndex=" + groupIndex + ", itemIndex=" + itemIndex + ", pregroup=" + LastFocusGroupIndex + ", preitem=" + LastFocusItemIndex + ", focused=" + (_isFocused ? "T" : "F"));
            bridge.Remove(groupIndex, itemIndex, true, ListMotionEnable);
            this.baseList.NotifyDataChanged(DisplayedOnScreen);
        }

        internal override bool TrySetFocus(SetFocusType focusType, int preFocusPositionX = -1)
        {
            // Each attempt clears the fixed-area marker, and a non-initial layer asked for
            // InitFocus has its list position reset before the base runs.
            this.LastFocusToFixedArea = false;

            if (!isInitState && focusType == SetFocusType.InitFocus)
            {
                baseList.InitListPosition();
            }

            base.TrySetFocus(focusType, preFocusPositionX);

            // With no items, false is returned before any focus is applied, so dummyFocus and the
            // FocusChange event are skipped.
            if (!(vm.GetTotalCount() > 0))
            {
                FSLogger.ErrorC("No Items, GetTotalCount == 0");
                return false;
            }

            FSLogger.InfoC($"{tag}.Group : {LastFocusGroupIndex} Index : {LastFocusItemIndex} withInitFocus : " + FSLogger.GetEnumName(focusType));

            // AutoFocus keeps the stored indices. Every other type takes its position from the
            // view model.
            if (focusType != SetFocusType.AutoFocus)
            {
                ListViewModel.Position lastFocus = vm.GetFocusPosition(focusType);
                SetLastFocusIndex(lastFocus.Group, lastFocus.Item, LastFocusOffset);
            }

            // Closest-item search is requested only when the style's focus type is "closest" and
            // this is not AutoFocus.
            var success = this.baseList.TrySetFocus(LastFocusGroupIndex, LastFocusItemIndex, preFocusPositionX, StyleData.FocusType == "closest" && focusType != SetFocusType.AutoFocus);

            if (success)
                ScrollViewEventHandler.GetInstance().SendDataEvent(ScrollViewEvent.UpdateFocus, new ScrollViewEventArgs(GetRootTile(), null, null, null));

            // Set even when the list refused focus, so a later key focus loss can return focus.
            this.dummyFocus = true;
            ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.FocusChange, this.FocusState);

            int groupIndex, itemIndex;
            // The stored indices are overwritten with whatever position the list actually ended up
            // at, which may differ from the request.
            this.baseList.GetCurrentLastFocusIndex(out groupIndex, out itemIndex);
            SetLastFocusIndex(groupIndex, itemIndex, LastFocusOffset);

            return success;
        }

        internal override int GetFocusedItemPositionX()
        {
            // Reads the position of the stored last-focus item, not of the live focus.
            return this.baseList.GetFocusedItemPositionX(LastFocusGroupIndex, LastFocusItemIndex);
        }

        internal override bool HasFocus()
        {
            // Requires the layer to be focused, shown and in a focused window. Beyond that,
            // sidebar focus counts only for layer types not starting with "system", jump focus
            // only for "system" layers, and partial focus only for "partial" layers.
            if (Focused && CurrentState.Shown && CurrentState.WindowFocused)
            {
                if ((CurrentState.IsFocused(FocusType.sidebar) && !(GetLayerType()?.StartsWith("system") ?? false)) ||
                    (CurrentState.IsFocused(FocusType.jump) && (GetLayerType()?.StartsWith("system") ?? false)) ||
                    (CurrentState.IsFocused(FocusType.partial) && (GetLayerType()?.StartsWith("partial") ?? false)))
                    return true;
            }
            return false;
        }

        public override Tizen.TV.FLUX.Component.ComponentBase BaseComponent()
        {
            return this.baseList;
        }

        /* Tile Morphing */
        public override void SetMorphingWidth()
        {
            // Passed straight to the list; CheckMorphingCase calls it for tiles that target
            // themselves with a "setMedia" control.
            baseList.SetMorphingWidth();
        }

        public override Tile GetFocusedTile()
        {
            // Uses the list's live focused indices rather than the stored ones, and returns null
            // whenever the layer is unfocused.
            if (Focused)
            {
                int g, i;
                baseList.GetFocusedItemIndex(out g, out i);
                return vm.GetTileViewModel(g, i)?.Tile;
            }
            return null;
        }

        /// <summary>
        ///  Show Focused Item Menu
        /// </summary>
        /// <return>"True" if success to show item menu</return>
        public virtual bool ShowFocusedItemMenu(bool isMovableMenu)
        {
            return false;
        }

        private void CheckMorphingCase(Tile tile)
        {
            if (tile == null) return;

            if (tile?.CurrentElement?.UiExtensionObject != null)
            {
                // Both values are read from the element's UI extension object. Morphing width is
                // applied only when compId equals the tile's own ID and control is "setMedia"; a
                // missing or empty value stops here.
                var compId = Tizen.TV.Service.CoBA.Common.JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "compId");
                var control = Tizen.TV.Service.CoBA.Common.JsonMap.ParseGetValueStr(tile.CurrentElement.UiExtensionObject, "control");

                if (string.IsNullOrEmpty(compId) == true
                    || string.IsNullOrEmpty(control) == true)
                    return;

                if (compId == tile.ID
                    && control == "setMedia")
                {
                    SetMorphingWidth();
                }
            }
        }
    }
}
