/*
 * Runs a vertical list of layer rows, made of a fixed group 0 plus one group per tab, and keeps
 * focus, visibility, rendering and morphing of those rows in step with list, key, input-device and
 * Vdb events. List events feed visibleLayerIndexList and CurrentFocusData, and ControlAllLayer
 * then pushes per-layer commands such as visibility, dummy-resource and reset to every loaded
 * LayerViewWrapper. Focus requests go through TrySetFocus, which settles the target index and
 * either re-runs ItemFocusGained or asks the base list to move focus; the resulting
 * UIFocusCompleted event calls ItemFocusGained, which focuses inside the layer, applies any
 * pending request mode and plays morphing. UpdateCurrentScrollView sets onShow, which gates
 * visibility and media handling. DestroyScrollView must be called to undo the subscriptions made
 * in the constructor.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Core;
using ListEventType = Tizen.TV.FLUX.Component.Extension.NList.ListEventType;
using Tizen.TV.UIFW.UIConfig;


namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class FSScrollView : NScrollViewV, IChangeValue
    {
        /// <summary>
        /// Raised only when ScrollViewOffsetChanged computes a scroll type different from the
        /// stored one, so listeners see changes rather than every offset update.
        /// </summary>
        internal event Action<ScrollTypes> ScrollTypeChanged = null;

        public string Tag { get; set; } = null;
        public bool Focused = false;
        public LayerViewWrapper CurrentLayerview { get; set; } = null;
        /// <summary>
        /// Declared and initialised but not read or written anywhere in this class.
        /// </summary>
        private LayerViewWrapper morphingLayerView = null;
        /// <summary>
        /// Set when a long press delays morphing of the newly focused layer; LongPressEnd then
        /// plays the deferred morphing once and clears it.
        /// </summary>
        private bool skipShowDescription = false;
        /// <summary>
        /// Mirrors the last UpdateCurrentScrollView argument; it is passed as param1 to every
        /// CheckVisibility pass and also picks the buffer size and gates media_control handling.
        /// </summary>
        private bool onShow = false;
        /// <summary>
        /// One-shot initial focus position stored by InitStateIndex; the next TrySetFocus applies
        /// it and sets it back to null.
        /// </summary>
        private ListViewModel.Position defaultIndex = null;
        public Action ShowKnoxLogo { get; set; }
        public Action HideKnoxLogo { get; set; }
        /// <summary>
        /// Focus target shared by TrySetFocus, ItemFocusGained and the ItemRemoved handler; its
        /// tile and focus type are reset after each ItemFocusGained, so they apply to one focus
        /// pass only.
        /// </summary>
        public FocusData CurrentFocusData { get; private set; } = null;
        /// <summary>
        /// Pending menu or move request from PrepareForRequest, applied by RequestToLayer once the
        /// target layer gains focus and cleared at the end of ItemFocusGained.
        /// </summary>
        private RequestModeData requestModeData = null;
        private ScrollTypes scrollTypes = default(ScrollTypes);
        private readonly Layout bgLayout = null;

        /// <summary>
        /// Group 0 holds rows that stay on screen whatever tab is selected; the tab groups start at
        /// 1.
        /// </summary>
        private readonly int FIXED_GROUP = 0;

        /// <summary>
        /// (group, item) pairs the list currently reports as on screen, maintained by
        /// ScrollViewVisibilityChanged; being a set, duplicate reports are harmless.
        /// </summary>
        private HashSet<(int,int)> visibleLayerIndexList = new HashSet<(int, int)>();
        /// <summary>
        /// Rebuilt on each CheckVisibility pass: indices near the focused item plus the first four
        /// items of each relevant group, which keep real resources even when off screen.
        /// </summary>
        private HashSet<(int,int)> focusedVisibleLayer = new HashSet<(int, int)>();
        /// <summary>
        /// Group index of the selected tab, which is tab index + 1 because group 0 is the fixed
        /// group; starts on the first tab.
        /// </summary>
        private int currentTabGroup = 1;
        private int preTabGroup = -1;
        private bool usingTab = false;
        /// <summary>
        /// Set when a focus-completed event arrives for a tab group that is not the current one, so
        /// TabFocusChanged knows to move focus into the new tab itself.
        /// </summary>
        public bool skipSetFocustobyCollapsed = false;


        /// <summary>
        /// The view adds itself to bgLayout, so the caller must not add it again; it starts with
        /// Opacity 0 and stays invisible until something else raises the opacity.
        /// </summary>
        public FSScrollView(Layout bgLayout, bool usingTab = false) : base("C_NScrollViewV_02")
        {
            Name = "NScrollView";

            LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fit;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            LayoutParam.ExpandWidthToUIArea = true;

            ScrollBarEnabled = true;

            UseVisibilityChange = true;

            GroupUnitGap = 0;
            ColumnUnitGap = 0;
            GroupDividerUnitSize = 0;
            TabCacheCount = 2;

            // These three handlers plus the input-device, repeat-key and Vdb registrations below
            // are the ones DestroyScrollView removes; keep the two lists matching when adding new
            // subscriptions.
            ItemVisibilityChanged += ScrollViewVisibilityChanged;
            ListEvent += ScrollViewListEvent;
            KeyEvent += OnKeyEvent;

            this.bgLayout = bgLayout;
            this.bgLayout.Add(this);

            this.usingTab = usingTab;

            // The RootLayout element may be absent from the style, so its padding is zeroed only
            // when it is found.
            Layout element = GetElement("RootLayout") as Layout;
            if (element != null)
            {
                element.LayoutParam.Padding.Left = 0;
                element.LayoutParam.Padding.Right = 0;
                element.LayoutParam.Padding.Top = 0;
            }

            // Initial focus target is (0,0) with AutoFocus and no key, so the first TrySetFocus
            // without a default index aims at the first row.
            CurrentFocusData = new FocusData(false, SetFocusType.AutoFocus, 0, 0, null, "none");

            FSInputDeviceManager.GetInstance().InputDeviceChanged += InputDeviceChangedEvent;
            RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;

            Vdb.GetInstance().RegisterListener("media_control", this);
            Opacity = 0f;
        }

        /// <summary>
        /// Reacts only when the active input device is not the remote key device; focus on the
        /// first row (0,0) keeps item morphing, any other position turns it off and stops the
        /// immersive banner of row (0,0). ItemFocusLost also calls this to re-check the same rule.
        /// </summary>
        private void InputDeviceChangedEvent()
        {
            FSLogger.InfoC();
            if (!FSInputDeviceManager.GetInstance().CheckInputDeviceRemoteKey())
            {
                GetFocusedItemIndex(out var group, out var item);
                FSLogger.InfoC("groupIndex : %d1, itemIndex : %d2", group, item);
                if (group == 0 && item == 0)
                {
                    KeepItemMorphing = true;
                }
                else
                {
                    KeepItemMorphing = false;
                    // A failure while stopping the banner is logged and swallowed so the
                    // input-device change still completes.
                    try
                    {
                        LayerViewWrapper firstLayer = GetLoadedItemView<LayerViewWrapper>(0, 0);
                        if (firstLayer != null)
                        {
                            firstLayer.StopImmersiveBanner();
                        }
                    }
                    catch
                    {
                        FSLogger.ErrorC(nameof(InputDeviceChangedEvent));
                    }
                }
                FSLogger.DebugC("KeepItemMorphing : %s1", s1: KeepItemMorphing.ToString());
            }
        }

        /// <summary>
        /// Scans loaded rows in group-then-item order and returns the first one in select mode, or
        /// null when none is loaded or in that mode.
        /// </summary>
        public LayerViewWrapper GetSelectModeLayer()
        {
            for (int i = 0; i < GetBridge().GetGroupCount(); i++)
            {
                for (int j = 0; j < GetBridge().GetItemCount(i); j++)
                {
                    LayerViewWrapper item = GetLoadedItemView<LayerViewWrapper>(i, j);
                    if (item != null)
                    {
                        if (item.IsSelectMode())
                        {
                            FSLogger.InfoC("Find SelectMode Layer");
                            return item;
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Sends a command to every loaded layer, optionally limited to one group (currentGroup)
        /// and, for Reset only, skipping one item index (currentItem) in each scanned group.
        /// CheckVisibility is handled specially: it computes per-layer visibility and rendering.
        /// Returns false in every path, including when the bridge is missing or has no groups.
        /// </summary>
        public bool ControlAllLayer(Command command, CommandArgs commandArgs = null, int currentGroup = -1, int currentItem = -1)
        {
            if ((GetBridge()?.GetGroupCount() ?? 0) <= 0)
            {
                return false;
            }

            int lastVisibleGroupIndex = -1, lastVisibleItemIndex = -1;
            int firstVisibleGroupIndex = -1, firstVisibleItemIndex = -1;

            if (command == Command.CheckVisibility)
            {
                focusedVisibleLayer.Clear();

                GetFocusedItemIndex(out int focusedGroup, out int focusedItem);
                focusedVisibleLayer.Add((focusedGroup, focusedItem));

                // Keeps focused item ±1 (lite memory) or ±3 rendered; for focus (1,5) outside lite
                // mode this adds items 2 to 8 of group 1. Negative indices may be added but never
                // match a real item.
                for (int item = 1; item <= (VPGUIConfig.LITE_MEMORY_SUPPORT ? 1 : 3); item++)
                {
                    focusedVisibleLayer.Add((focusedGroup, focusedItem - item));
                    focusedVisibleLayer.Add((focusedGroup, focusedItem + item));
                }
                for (int group = 0; group < GetBridge().GetGroupCount(); group++)
                {
                    // On lite-memory devices only the fixed group and the current tab group keep
                    // their first rows rendered.
                    if (VPGUIConfig.LITE_MEMORY_SUPPORT && (currentTabGroup != group && FIXED_GROUP != group))
                    {
                        continue;
                    }
                    for (int item = 0; item <= 3; item++)
                    {
                        focusedVisibleLayer.Add((group, item));
                    }
                }
                // These find the hidden neighbour just before the first visible item and just
                // after the last one, so rows about to scroll in get treated as showing.
                GetFirstVisibleIndex(out firstVisibleGroupIndex, out firstVisibleItemIndex);
                GetLastVisibleIndex(out lastVisibleGroupIndex, out lastVisibleItemIndex);
                FSLogger.InfoC("firstVisibleIndex[%d1x%d2]lastVisibleIndex:[%d3x%d4]", firstVisibleGroupIndex, firstVisibleItemIndex,lastVisibleGroupIndex, lastVisibleItemIndex);
            }

            int visibleLayerCount = 0;

            for (int i = 0; i < GetBridge().GetGroupCount(); i++)
            {
                if (currentGroup != -1 && i != currentGroup)
                {
                    continue;
                }

                for (int j = 0; j < GetBridge().GetItemCount(i); j++)
                {
                    bool visibility = false;

                    // A row counts as visible only if the list reports it on screen and it belongs
                    // to the fixed group or the selected tab; rows of other tabs are never
                    // visible.
                    if ((i == FIXED_GROUP || currentTabGroup == i) && visibleLayerIndexList.Contains((i, j)))
                    {
                        visibleLayerCount++;
                        visibility = true;
                    }

                    // The skip comes after the visibility count so that counting is unaffected;
                    // only the Reset command honours currentItem.
                    if (currentItem != -1 && command == Command.Reset && currentItem == j)
                    {
                        continue;
                    }

                    LayerViewWrapper element = GetLoadedItemView<LayerViewWrapper>(i, j);
                    if (element == null)
                    {
                        continue;
                    }

                    switch (command)
                    {
                        case Command.CheckVisibility:
                            // param1 carries onShow; a null commandArgs is treated as false, so
                            // nothing is visible or rendered when no args are given.
                            bool isVisible = (bool)(commandArgs?.param1 ?? false) & visibility;

                            UpdateKnoxLogoVisiblity(element, i, isVisible);

                            bool showingItem = (lastVisibleGroupIndex != -1 &&
                                                                        i == lastVisibleGroupIndex &&
                                                                        j == lastVisibleItemIndex) ||
                                                                        (firstVisibleItemIndex != -1 &&
                                                                        i == firstVisibleGroupIndex &&
                                                                        j == firstVisibleItemIndex);
                            

                            element.ControlLayer(command, new CommandArgs(isVisible, showingItem));

                            // A layer keeps real resources if the page is shown and it is near
                            // focus, visible or a showing neighbour; otherwise it gets true for
                            // UpdateDummyResource and switches to its dummy resource.
                            bool isRendering = (bool)(commandArgs?.param1 ?? false) && (focusedVisibleLayer.Contains((i, j)) | isVisible | showingItem);

                            element.ControlLayer(Command.UpdateDummyResource, new CommandArgs(!(isRendering)));
                            break;
                        default:
                            element.ControlLayer(command, commandArgs);
                            break;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Scans backward for the last reported-visible item and returns the item right after it
        /// when both are in the same group. Example: group 1 has items 0–4 with 1–3 visible: (1,4)
        /// is stored, (1,3) is visible, so the result is (1,4). If the last visible item ends its
        /// group, or nothing is visible, both outputs stay -1.
        /// </summary>
        private void GetLastVisibleIndex(out int lastVisibleGroupIndex, out int lastVisibleItemIndex)
        {
            lastVisibleGroupIndex = -1;
            lastVisibleItemIndex = -1;
            int tempLastVisibleGroupIndex = -1, tempLastVisibleItemIndex = -1;
            for (int i = GetBridge().GetGroupCount() - 1; i >= 0; i--)
            {
                for (int j = GetBridge().GetItemCount(i) - 1; j >= 0; j--)
                {
                    if (visibleLayerIndexList.Contains((i, j)))
                    {
                        if (tempLastVisibleGroupIndex != -1 && i == tempLastVisibleGroupIndex)
                        {
                            lastVisibleGroupIndex = tempLastVisibleGroupIndex;
                            lastVisibleItemIndex = tempLastVisibleItemIndex;
                        }
                        return;
                    }
                    else
                    {
                        tempLastVisibleGroupIndex = i;
                        tempLastVisibleItemIndex = j;
                    }
                }
            }
        }
        /// <summary>
        /// Mirror of GetLastVisibleIndex scanning forward: returns the item right before the first
        /// visible one when it is in the same group. Example: visible items (0,2) and (0,3) give
        /// (0,1); if (0,0) is itself visible there is no earlier item and the result stays (-1,-1).
        /// </summary>
        private void GetFirstVisibleIndex(out int firstVisibleGroupIndex, out int firstVisibleItemIndex)
        {
            firstVisibleGroupIndex = -1;
            firstVisibleItemIndex = -1;
            int tempFirstVisibleGroupIndex = -1, tempFirstVisibleItemIndex = -1;
            for (int i = 0; i < GetBridge().GetGroupCount(); i++)
            {
                for (int j = 0; j < GetBridge().GetItemCount(i); j++)
                {
                    if (visibleLayerIndexList.Contains((i, j)))
                    {
                        if (tempFirstVisibleGroupIndex != -1 && i == tempFirstVisibleGroupIndex)
                        {
                            firstVisibleGroupIndex = tempFirstVisibleGroupIndex;
                            firstVisibleItemIndex = tempFirstVisibleItemIndex;
                        }
                        return;
                    }
                    else
                    {
                        tempFirstVisibleGroupIndex = i;
                        tempFirstVisibleItemIndex = j;
                    }


                }
            }
        }

        /// <summary>
        /// Every list event marks the UI as being scrolled in VPGUIConfig, even events that then do
        /// nothing.
        /// </summary>
        private void ScrollViewListEvent(object sender, NList.ListEventArgs e)
        {
            FSLogger.InfoC("%s1 : (%d1, %d2)", e.param[0], e.param[1], s1: FSLogger.GetEnumName(e.EventType));
            VPGUIConfig.BeingScrolled = true;
            
            switch (e.EventType)
            {
                case ListEventType.UIFocusGained:
                    // Hides information on the layer passed in e.data[0]; ItemFocusLost ignores
                    // null, so non-layer data is safe here.
                    ItemFocusLost(e.data[0] as LayerViewWrapper);
                    break;
                case ListEventType.UIFocusCompleted:
                    // Ignored while the view does not hold focus; in that state focus is later
                    // restored through TrySetFocus or FocusMovedIn.
                    if (Focused && e.data[0] is LayerViewWrapper item)
                    {
                        int group = e.param[0];
                        int pos = e.param[1];

                        // Ignoring unwanted focus event when scroll view is collapsed with changing tab
                        
                        if (usingTab && (group != FIXED_GROUP && group != currentTabGroup))
                        {
                            FSLogger.ErrorC("skipSetFocusToOnCollapsed - [%d1][0]", currentTabGroup);
                            skipSetFocustobyCollapsed = true;
                        }
                        else
                        {
                            skipSetFocustobyCollapsed = false;
                            // Report the new index first, then focus into the layer, then refresh
                            // visibility around the new focus position.
                            UpdateFocusedLayerIndex(group, pos);
                            ItemFocusGained(item, group, pos);
                            ControlAllLayer(Command.CheckVisibility, new CommandArgs(onShow), -1, -1);
                        }
                        
                    }
                    break;
                case ListEventType.FocusMovedOut:
                    FocusMoveOut();
                    break;
                case ListEventType.FocusMovedIn:
                    FocusMoveIn();
                    ControlAllLayer(Command.CheckVisibility, new CommandArgs(onShow), -1, -1);
                    break;
                case ListEventType.ScrollStarted:
                    ControlAllLayer(Command.ScrollStarted);
                    break;
                case ListEventType.ItemRemoved:
                    FSLogger.InfoC("Focused: %s1, CurrentFocusData.GroupIndex: %d1, CurrentFocusData.ItemIndex: %d2",
                        CurrentFocusData.GroupIndex, CurrentFocusData.ItemIndex, s1: Focused ? "T" : "F");

                    // param[0] and param[1] are the group and item of the removed row.
                    int group_INDEX = e.param[0];
                    int item_INDEX = e.param[1];
                    if (Focused == true)
                    {
                        if (CurrentFocusData.GroupIndex == group_INDEX && CurrentFocusData.ItemIndex == item_INDEX)
                        {
                            // Focus moves to the next item's loaded view, but only when the group
                            // has more than one item and that view is loaded; otherwise nothing is
                            // done here.
                            int lastFocusItemIndex = item_INDEX + 1;
                            if (GetBridge().GetItemCount(group_INDEX) > 1)
                            {
                                LayerViewWrapper nextItem = GetLoadedItemView<LayerViewWrapper>(group_INDEX, lastFocusItemIndex);
                                if (nextItem != null)
                                {
                                    UpdateFocusedLayerIndex(group_INDEX, lastFocusItemIndex);
                                    ItemFocusGained(nextItem, group_INDEX, lastFocusItemIndex);
                                    ControlAllLayer(Command.CheckVisibility, new CommandArgs(onShow), -1, -1);
                                }
                            }
                        }
                    }
                    else
                    {
                        if (CurrentFocusData.GroupIndex == group_INDEX)
                        {
                            if (CurrentFocusData.ItemIndex >= item_INDEX)
                            {
                                // When not focused, the stored target shifts down to follow the
                                // removal, clamped at 0. Example: target item 3 with item 1
                                // removed becomes 2; target 0 with item 0 removed stays 0.
                                CurrentFocusData.ItemIndex = CurrentFocusData.ItemIndex - 1 < 0 ? 0 : CurrentFocusData.ItemIndex - 1;
                                FSLogger.InfoC("==> New CurrentFocusData.GroupIndex: %d1, CurrentFocusData.ItemIndex: %d2",
                                    CurrentFocusData.GroupIndex, CurrentFocusData.ItemIndex);
                            }
                        }
                    }
                    break;
                case ListEventType.ItemAdded:
                    break;
                case ListEventType.ItemsReordering:
                    break;
                case ListEventType.ItemsReordered:
                    break;
            }
        }

        /// <summary>
        /// Sends IPCManager a combined value of the focused row's position across the fixed group
        /// plus one tab group and the total row count of those two groups, packed as position *
        /// 10000 + count. Example: group 0 with 2 rows, focus at (2,3) where group 2 has 5 rows:
        /// position 3+2 = 5, count 2+5 = 7, sent as 50007.
        /// </summary>
        private void UpdateFocusedLayerIndex(int group, int item)
        {
            int layerIndex = item;
            int layerItemCount = GetBridge().GetItemCount(0);
            if (group == 0)
            {
                // For a row in the fixed group the total uses the selected tab's row count, since
                // that is the tab shown under the fixed rows.
                layerItemCount += GetBridge().GetItemCount(currentTabGroup);
            }
            else
            {
                layerIndex += GetBridge().GetItemCount(0);
                layerItemCount += GetBridge().GetItemCount(group);
            }

            FSLogger.InfoC("layer count = %d1, layerIndex=%d2", layerItemCount, layerIndex);

            layerIndex = layerIndex*10000 + layerItemCount;

            IPCManager.GetInstance().FocusedLayerIndex(layerIndex);
        }

        /// <summary>
        /// Shows or hides the logo only for the bottom layer of the single group or of the selected
        /// tab; the logo shows only when that layer is visible and the group is tall enough.
        /// </summary>
        private void UpdateKnoxLogoVisiblity(LayerViewWrapper layer, int groupIndex, bool isVisible)
        {
            bool useTabGroup = (GetBridge().GetGroupCount() == 1) ? false : true; 
            // Without tabs there is one group and one row is left out of the count.
            int itemCount = useTabGroup ? GetBridge().GetItemCount(groupIndex) : GetBridge().GetItemCount(groupIndex) - 1;
            bool isValidRow = true;

            // Too few rows means the logo is not shown: two or fewer in landscape, six or fewer in
            // portrait.
            if( ((!CurrentState.PortraitMode && itemCount <= 2) ||
                (CurrentState.PortraitMode && itemCount <= 6)))
            {
                isValidRow = false;
            }

            if ((!useTabGroup || ( useTabGroup && currentTabGroup == groupIndex)) && layer.CheckBottomLayer())
            {
                if (isVisible & isValidRow)
                {
                    ShowKnoxLogo?.Invoke();
                }
                else
                {
                    HideKnoxLogo?.Invoke();
                }
            }
        }

        /// <summary>
        /// Applies the list's incoming and outgoing (group, item) pairs to visibleLayerIndexList,
        /// then re-runs CheckVisibility so every layer's visibility and rendering follow the new
        /// set.
        /// </summary>
        private void ScrollViewVisibilityChanged(object sender, IList<(int, int)> incomingItemIndex,
            IList<(int, int)> outgoingItemIndex)
        {

            FSLogger.InfoC();
            foreach (var item in incomingItemIndex)
            {
                var group = item.Item1;
                var index = item.Item2;
                FSLogger.DebugC("OnShow[%d1][%d2]", group, index);
                if (!visibleLayerIndexList.Contains((group, index)))
                {
                    visibleLayerIndexList.Add((group, index));
                }
            }

            foreach (var item in outgoingItemIndex)
            {
                var group = item.Item1;
                var index = item.Item2;
                FSLogger.DebugC("OnHide[%d1][%d2]", group, index);
                if (visibleLayerIndexList.Contains((group, index)))
                {
                    visibleLayerIndexList.Remove((group, index));
                }
            }

            ControlAllLayer(Command.CheckVisibility, new CommandArgs(onShow));
        }


        /// <summary>
        /// Handles only key-down Left/Right that come from a wheel; all other keys return false so
        /// other handlers can take them.
        /// </summary>
        protected bool OnKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.DebugC("Key : %s1", s1: e.Key.KeyPressedName);

                switch (e.Key.KeyPressedName)
                {
                    case "Left":
                    case "Right":
                        if (!TVKeyExtension.IsWheelEvent(e.Key))
                        {
                            return false;
                        }
                        FSLogger.InfoC("ARK WHEEL");
                        // On a tab layer the wheel event is consumed without moving focus.
                        if (CurrentLayerview != null && CurrentLayerview.IsTabLayerView())
                        {
                            FSLogger.InfoC("Tablist. Stop wheeling");
                            return true;
                        }
                        break;
                    default:
                        return false;
                }

                CurrentState.SetWindowHintLimitFPS(false);
                SetFocusType type;
                string eKey;
                // The wheel direction is mirrored for right-to-left layouts: LTR Left or RTL Right
                // goes to the last item with an "Up" key, the other direction to the first item
                // with "Down".
                if ((SystemProperty.Instance.UIDirection == UIDirection.LTR && e.Key.KeyPressedName == "Left") ||
                    (SystemProperty.Instance.UIDirection == UIDirection.RTL && e.Key.KeyPressedName == "Right"))
                {
                    type = SetFocusType.LastItem;
                    eKey = "Up";
                }
                else
                {
                    type = SetFocusType.FirstItem;
                    eKey = "Down";
                }
                FSLogger.InfoC("type: %s1, key: %s2", s1: FSLogger.GetEnumName(type), s2: eKey);
                // With a key other than "none", TrySetFocus keeps the stored group and item and
                // only updates focus type and tile, so the wheel changes how focus lands inside
                // the current row.
                TrySetFocus(new FocusData(true, type, 0, 0, null, eKey));
                return true;
            }

            return false;
        }

        private int GetBufferSize()
        {
            // A 2000-unit buffer area is used while the page is shown, and none while hidden.
            return onShow ? 2000 : 0;
        }

        public void UpdateCurrentScrollView(bool onShow)
        {
            this.onShow = onShow;
            int bufferSize = GetBufferSize();
            // BufferAreaUnitSize is written only when it changes.
            if (BufferAreaUnitSize != bufferSize)
            {
                BufferAreaUnitSize = bufferSize;
            }
            FSLogger.DebugC("UpdateCurrentScrollView[%s1][%d1]", BufferAreaUnitSize, s1: onShow ? "T" : "F");
        }

        /// <summary>
        /// Removes each subscription the constructor made; it does not remove the view from
        /// bgLayout or clear ScrollTypeChanged listeners.
        /// </summary>
        public void DestroyScrollView()
        {
            FSInputDeviceManager.GetInstance().InputDeviceChanged -= InputDeviceChangedEvent;
            RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
            ListEvent -= ScrollViewListEvent;
            KeyEvent -= OnKeyEvent;
            ItemVisibilityChanged -= ScrollViewVisibilityChanged;

            Vdb.GetInstance().UnregisterListener("media_control", this);
        }

        /// <summary>
        /// The defaultIndex argument is only logged here; InitStateIndex is what stores it.
        /// Scrolling back to the top is skipped while the view holds focus, but the scroll type is
        /// always recomputed for (0,0).
        /// </summary>
        public void InitState(ListViewModel.Position defaultIndex, bool withAni = true)
        {
            if (!Focused)
            {
                if (withAni)
                {
                    ScrollTo(0, 0);
                }
                else
                {
                    ScrollToWithoutMotion(0, 0);
                }
            }
            ScrollViewOffsetChanged(0, 0);
            FSLogger.InfoC("InitState Index[%d1:%d2]", defaultIndex.Group, defaultIndex.Item);
        }

        public void InitStateIndex(ListViewModel.Position defaultIndex)
        {
            FSLogger.InfoC("InitState Index[%d1:%d2]", defaultIndex.Group, defaultIndex.Item);
            InitState(defaultIndex);
            // Stored after InitState so the next TrySetFocus uses it as the initial focus target.
            this.defaultIndex = defaultIndex;
        }

        /// <summary>
        /// Asks the bridge, when it is a ScrollViewBridge, for the scroll type at the given index
        /// and raises ScrollTypeChanged only on a change; with any other bridge type nothing
        /// happens.
        /// </summary>
        public void ScrollViewOffsetChanged(int groupIndex, int itemIndex)
        {
            if (GetBridge() is ScrollViewBridge bridge)
            {
                ScrollTypes resultType = bridge.GetScrollType(groupIndex, itemIndex);
                if (scrollTypes != resultType)
                {
                    scrollTypes = resultType;
                    ScrollTypeChanged?.Invoke(scrollTypes);
                }
            }
        }

        /// <summary>
        /// Moves focus to a neighbour of the given row: the previous item in the same group, (0,1)
        /// for (0,0), or the last row of the fixed group for the first item of a tab group.
        /// Example: group 0 with 3 rows and ReturnFocus(2,0) gives (0,2). Always returns false.
        /// </summary>
        public bool ReturnFocus(int groupIndex, int itemIndex)
        {
            FSLogger.DebugC("ReturnFocus[%d1][%d2]", groupIndex, itemIndex);
            if (itemIndex == 0)
            {
                if (groupIndex == 0)
                {
                    TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, groupIndex, itemIndex + 1, null, "none"));
                }
                else
                {
                    if (GetBridge().GetGroupCount() > 0)
                    {
                        TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, 0,
                            GetBridge().GetItemCount(0) - 1, null, "none"));
                    }
                }
            }
            else
            {
                TrySetFocus(new FocusData(false, SetFocusType.AutoFocus, groupIndex, itemIndex - 1, null, "none"));
            }

            return false;
        }

        /// <summary>
        /// Settles the focus target in CurrentFocusData and then either re-runs ItemFocusGained on
        /// the already focused layer or asks the base list to move focus, which later arrives as
        /// UIFocusCompleted. Returns true in every path.
        /// </summary>
        public bool TrySetFocus(FocusData focusData)
        {
            FSLogger.InfoC("Index[%d1,%d2]", focusData.GroupIndex, focusData.ItemIndex);

            // While tiles are being moved, focus goes back to the last position with AutoFocus
            // instead of any requested tile.
            if (CurrentState.MovingState)
            {
                focusData.LastFocus = true;
                focusData.FocusedTile = null;
                focusData.FocusType = SetFocusType.AutoFocus;
            }

            if (defaultIndex != null)
            {
                FSLogger.DebugC("DefaultIndex : [%d1][%d2]", defaultIndex.Group, defaultIndex.Item);
                // The default index wins unless the caller named a specific tile; the stored
                // target takes the default index in both cases.
                if (focusData.FocusedTile == null)
                {
                    focusData.LastFocus = false;
                    focusData.GroupIndex = defaultIndex.Group;
                    focusData.ItemIndex = defaultIndex.Item;
                    focusData.FocusType = SetFocusType.InitFocus;
                    focusData.FocusedTile = null;
                }
                CurrentFocusData.GroupIndex = defaultIndex.Group;
                CurrentFocusData.ItemIndex = defaultIndex.Item;
                defaultIndex = null;
            }

            // Key-driven requests keep the stored group and item, and LastFocus requests do too.
            if (focusData.KeyEvent != "none")
            {
                // do nothing
            }
            else if (!focusData.LastFocus)
            {
                CurrentFocusData.GroupIndex = focusData.GroupIndex;
                CurrentFocusData.ItemIndex = focusData.ItemIndex;
            }
            CurrentFocusData.FocusedTile = focusData.FocusedTile;
            CurrentFocusData.FocusType = focusData.FocusType;

            GetFocusedItemIndex(out var group, out var item);

            FSLogger.InfoC("Index[%d1,%d2]Type[%s1]FocusTile[%s2],focusedIndex[%d3,%d4",
                CurrentFocusData.GroupIndex,
                CurrentFocusData.ItemIndex, group, item,
                s1: FSLogger.GetEnumName(CurrentFocusData.FocusType),
                s2: CurrentFocusData.FocusedTile?.ID);

            // When the list already sits on the target row and its loaded view is the current
            // layer, focus is reapplied inside that layer directly; if the view is not loaded,
            // nothing happens.
            if (group == CurrentFocusData.GroupIndex && item == CurrentFocusData.ItemIndex && CurrentLayerview != null)
            {
                LayerViewWrapper view = GetLoadedItemView<LayerViewWrapper>(CurrentFocusData.GroupIndex,
                    CurrentFocusData.ItemIndex);
                if (view != null)
                {
                    if (view == CurrentLayerview)
                    {
                        ItemFocusGained(CurrentLayerview, CurrentFocusData.GroupIndex, CurrentFocusData.ItemIndex);
                    }
                    else
                    {
                        FSLogger.InfoC("SetFocusTo: [%d1,%d2]", CurrentFocusData.GroupIndex,
                            CurrentFocusData.ItemIndex);
                        SetFocusTo(CurrentFocusData.GroupIndex, CurrentFocusData.ItemIndex);
                    }
                }
            }
            else
            {
                FSLogger.InfoC("SetFocusTo: [%d1,%d2]", CurrentFocusData.GroupIndex,
                    CurrentFocusData.ItemIndex);
                SetFocusTo(CurrentFocusData.GroupIndex, CurrentFocusData.ItemIndex);
            }
            return true;
        }

        /// <summary>
        /// Clears the tile and focus type only when leaving a focused state, so the next entry
        /// starts with AutoFocus.
        /// </summary>
        public void FocusMoveOut()
        {
            if (Focused)
            {
                CurrentFocusData.FocusedTile = null;
                CurrentFocusData.FocusType = SetFocusType.AutoFocus;

                CurrentLayerview = null;
            }
            Focused = false;
            UpdateLayerOrder();
        }

        public void FocusMoveIn()
        {
            if (!Focused)
            {
                // do nothing
            }
            Focused = true;
            UpdateLayerOrder();
        }

        /// <summary>
        /// Stores a menu or move request; if the target row already has focus it is applied at
        /// once, otherwise focus is moved there and ItemFocusGained applies it through
        /// RequestToLayer.
        /// </summary>
        public void PrepareForRequest(RequestModeData requestData)
        {
            if (requestData == null || requestData.Mode == RequestMode.None)
            {
                return;
            }

            requestModeData =
                new RequestModeData(requestData.Tile, requestData.GroupIndex,
                    requestData.ItemIndex, requestData.Mode, requestData.Timeout);

            GetFocusedItemIndex(out var indexGroup, out var indexItem);

            if (indexItem == requestData.ItemIndex && indexGroup == requestData.GroupIndex)
            {
                RequestToLayer(indexGroup, indexItem);
                requestModeData = null;
                return;
            }

            TrySetFocus(new FocusData(false,
                SetFocusType.AutoFocus, requestData.GroupIndex, requestData.ItemIndex, requestData.Tile, "none"));
        }

        /// <summary>
        /// The request is applied only after the layer has focused the requested tile; if either
        /// the view or the pending request is missing, or the focus fails, it returns false and
        /// nothing is requested.
        /// </summary>
        private bool RequestToLayer(int groupIndex, int itemIndex)
        {
            LayerViewWrapper item = GetLoadedItemView<LayerViewWrapper>(groupIndex, itemIndex);
            if (item != null && requestModeData != null)
            {
                if (item.SetFocus(false, requestModeData.Tile, false))
                {
                    if (requestModeData != null && requestModeData.Mode != RequestMode.None)
                    {
                        if (requestModeData.Mode == RequestMode.MenuMode)
                        {
                            item.RequestMenu(requestModeData.Tile);
                        }
                        else if (requestModeData.Mode == RequestMode.MoveMode)
                        {
                            item.RequestMove(requestModeData.Tile, requestModeData.Timeout);
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adjusts the drawing order of loaded layers: the first two fixed rows matching certain
        /// root tile IDs are lowered, then every layer in edit mode is raised to the top.
        /// </summary>
        public void UpdateLayerOrder()
        {
            if (usingTab)
            {
                // Items are lowered from index 1 down to 0, so the first row is lowered last.
                for (int i = 1; i >= 0; i--)
                {
                    LayerViewWrapper item = GetLoadedItemView<LayerViewWrapper>(0, i);
                    if (item != null)
                    {
                        if (item.GetRootTile()?.ID != null)
                        {
                            if (item.GetRootTile().ID.Contains("d/topbanner") || item.GetRootTile().ID.Contains("d/tabs"))
                            {
                                item.LowerToBottom();
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = 1; i >= 0; i--)
                {
                    LayerViewWrapper item = GetLoadedItemView<LayerViewWrapper>(0, i);
                    if (item != null)
                    {
                        if (item.GetRootTile()?.ID != null)
                        {
                            if (item.GetRootTile().ID.Contains("d/topbanner.gamehome"))
                            {
                                item.LowerToBottom();
                            }
                        }
                    }
                }
            }
            

            // This runs after the lowering so layers in edit mode end up above everything else.
            for (int group = 0; group < GetBridge().GetGroupCount(); group++)
            {
                 for (int item = 0; item < GetBridge().GetItemCount(group); item++)
                {
                    LayerViewWrapper loadedItemView = GetLoadedItemView<LayerViewWrapper>(group, item);
                    if (loadedItemView != null)
                    {
                        if (loadedItemView.GetRootTile()?.ID != null)
                        {
                            if (loadedItemView.IsLayerInEditMode())
                            {
                                loadedItemView.RaiseToTop();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only acts while focused with a current layer: scrolls the stored focus position back on
        /// screen and replays its morphing.
        /// </summary>
        public void RquestChildOnScreen()
        {
            if (Focused && CurrentFocusData != null && CurrentLayerview != null)
            {
                ScrollTo(CurrentFocusData.GroupIndex, CurrentFocusData.ItemIndex);
                PlayFocusedItemMorphing(CurrentLayerview);
            }
        }

        /// <summary>
        /// Runs when the list reports focus on a row, or from TrySetFocus when the row is already
        /// focused. It focuses inside the layer with the stored tile, focus type or pending
        /// request, resets other layers on initial focus, plays morphing for remote-key input, and
        /// then clears the one-shot focus data.
        /// </summary>
        public bool ItemFocusGained(LayerViewWrapper layerView, int groupIndex, int itemIndex)
        {
            skipShowDescription = false;
            CurrentState.SetWindowHintLimitFPS(false);

            FSLogger.InfoC("[%d1][%s1][%s2]", itemIndex,
                s1: FSLogger.GetEnumName(CurrentFocusData.FocusType),
                s2: CurrentFocusData.FocusedTile?.ID);

            bool result; ;

            // The stored tile or request applies only when the event is for the stored target row;
            // any other row takes over the target and focuses by type.
            if (CurrentFocusData.GroupIndex == groupIndex && CurrentFocusData.ItemIndex == itemIndex)
            {
                if (requestModeData == null)
                {
                    if (CurrentFocusData.FocusedTile != null)
                    {
                        result = layerView.SetFocus(false, CurrentFocusData.FocusedTile, false);
                    }
                    else
                    {
                        result = layerView.TrySetFocus(CurrentFocusData.FocusType);
                    }
                }
                else
                {
                    result = RequestToLayer(groupIndex, itemIndex);
                }
            }
            else
            {
                CurrentFocusData.GroupIndex = groupIndex;
                CurrentFocusData.ItemIndex = itemIndex;

                result = layerView.TrySetFocus(CurrentFocusData.FocusType);
            }

            // On initial focus with a tile, the targeted item is left out of the reset, so its
            // focus is kept.
            if (CurrentFocusData.FocusType == SetFocusType.InitFocus)
            {
                if (CurrentFocusData.FocusedTile == null)
                {
                    ControlAllLayer(Command.Reset);
                }
                else
                {
                    if (usingTab)
                    {
                        // With tabs only the selected tab group is reset, and the focused item is
                        // skipped only if it is in that group.
                        ControlAllLayer(Command.Reset, null, currentTabGroup, currentTabGroup == CurrentFocusData.GroupIndex? CurrentFocusData.ItemIndex : -1);
                    }
                    else
                    {
                        ControlAllLayer(Command.Reset, null, -1, CurrentFocusData.ItemIndex);
                    }
                }                
            }

            // Morphing plays only for remote-key input; during a long press a layer that asks for
            // delay is deferred until LongPressEnd.
            if (FSInputDeviceManager.GetInstance().CheckInputDeviceRemoteKey())
            {
                if (!CurrentState.LongPressed)
                {
                    PlayFocusedItemMorphing(layerView);
                }
                else
                {
                    if (layerView.IsNeedDelayMorphingWithLongPress())
                    {
                        skipShowDescription = true;
                    }
                    else
                    {
                        skipShowDescription = false;
                        PlayFocusedItemMorphing(layerView);
                    }
                }
            }

            ScrollViewOffsetChanged(groupIndex, itemIndex);
            // Tile, focus type and pending request are single-use, so later focus changes fall
            // back to AutoFocus.
            CurrentFocusData.FocusedTile = null;
            CurrentFocusData.FocusType = SetFocusType.AutoFocus;
            CurrentLayerview = layerView;
            requestModeData = null;

            UpdateLayerOrder();
            return result;
        }

        /// <summary>
        /// Re-checks input-device morphing rules and hides the layer's information; returns false
        /// only for a null layer.
        /// </summary>
        public bool ItemFocusLost(LayerViewWrapper layerView)
        {
            if (layerView == null)
            {
                return false;
            }
            InputDeviceChangedEvent();
            layerView.ControlLayer(Command.HideInformation);
            return true;
        }

        /// <summary>
        /// Finds the first game top immersive banner row, tells it to morph, and animates its item
        /// height to the morphing height when the layer reports one; the game banner list row is
        /// told to morph only when the immersive banner exists.
        /// </summary>
        public void TopBannerMorphing()
        {
            if (FindGameRow(GameTopImmersiveBannerLayerView.TYPE, out LayerViewWrapper gameTopImmersiveItem,
                    out int group, out int item))
            {
                gameTopImmersiveItem.ControlLayer(Command.GameTopBannerMorphing);
                int height = gameTopImmersiveItem.GetMorphingHeight(out bool result);
                FSLogger.InfoC("height[%d1], morphing : %s1", height, s1: result ? "True" : "False");
                if (result)
                {
                    UpdateItemSizeWithMotion(group, item, height);
                }

                if (FindGameRow(GameBannerNListLayerView.TYPE, out LayerViewWrapper gamebanner,
                        out int groupnoglist, out int itemnolist))
                {
                    gamebanner.ControlLayer(Command.GameTopBannerMorphing);
                }
            }
            else
            {
                FSLogger.InfoC("not found banner row");
            }
        }

        /// <summary>
        /// Restores the immersive banner row to its unit height with motion.
        /// </summary>
        public void TopBannerUnMorphing()
        {
            if (FindGameRow(GameTopImmersiveBannerLayerView.TYPE, out LayerViewWrapper gameTopImmersiveItem,
                    out int group, out int item))
            {
                int height = gameTopImmersiveItem.UnitSizeHeight;
                FSLogger.InfoC("height[%d1]", height);
                UpdateItemSizeWithMotion(group, item, height);
            }
            else
            {
                FSLogger.InfoC("not found banner row");
            }
        }

        /// <summary>
        /// Returns the first loaded layer whose type equals rowType, in group-then-item order, with
        /// its indices. When nothing matches, the outputs hold the loop end values and are not a
        /// valid position.
        /// </summary>
        private bool FindGameRow(string rowType, out LayerViewWrapper foundLayer, out int groupIndex,
            out int itemIndex)
        {
            foundLayer = null;
            itemIndex = 0;
            for (groupIndex = 0; groupIndex < GetBridge().GetGroupCount(); groupIndex++)
            {
                for (itemIndex = 0; itemIndex < GetBridge().GetItemCount(groupIndex); itemIndex++)
                {
                    LayerViewWrapper item = GetLoadedItemView<LayerViewWrapper>(groupIndex, itemIndex);
                    if (item != null)
                    {
                        if (item.GetLayerType().Equals(rowType))
                        {
                            FSLogger.InfoC("found %s1 layer", s1: rowType);
                            foundLayer = item;
                            break;
                        }
                    }
                }

                if (foundLayer != null)
                {
                    break;
                }
            }

            return foundLayer != null;
        }

        public void TryPlayFocusedItemMorphing(int groupIndex, int itemIndex)
        {
            FSLogger.InfoC();
            LayerViewWrapper layerView = GetLoadedItemView<LayerViewWrapper>(groupIndex, itemIndex);
            if (layerView != null)
            {
                PlayFocusedItemMorphing(layerView);
            }
        }

        /// <summary>
        /// When focus came from the first key and sits on row (0,0), focus is sent to (0,1) unless
        /// the layer already has it, and no morphing plays. Otherwise the layer shows its
        /// information and the list morphs it, keeping the top, when it reports a morphing height.
        /// </summary>
        private void PlayFocusedItemMorphing(LayerViewWrapper layerView)
        {
            if (layerView == null)
            {
                return;
            }

            GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (FSInputDeviceManager.GetInstance().IsFocusGainedByFirstKey() && groupIndex == 0 && itemIndex == 0)
            {
                if (!layerView.IsFocused())
                {
                    FSLogger.InfoC("SetFocusTo: Tab[0,1]");
                    SetFocusTo(0, 1);
                }
                return;
            }
            
            layerView.ControlLayer(Command.ShowInformation);
            int height = layerView.GetMorphingHeight(out bool result);
            FSLogger.InfoC("height[%d1]", height);
            if (result)
            {
                PlayFocusedItemMorphing(height, "KeepTop");
            }
        }

        /// <summary>
        /// Plays the morphing that ItemFocusGained deferred during a long press, at most once per
        /// deferral.
        /// </summary>
        public void LongPressEnd()
        {
            FSLogger.DebugC();            
            if (skipShowDescription && CurrentLayerview != null)
            {
                skipShowDescription = false;
                PlayFocusedItemMorphing(CurrentLayerview);
            }
        }
        /// <summary>
        /// A repeat KeyDown marks a long press in CurrentState; the matching KeyUp ends it and
        /// triggers any deferred morphing.
        /// </summary>
        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs repeatKeyEventArgs)
        {
            FSLogger.InfoC("OnRepeatKeyEvent[%s1]",
                s1: FSLogger.GetEnumName(RepeatKeyManager.EventType.KeyDown));
            switch (repeatKeyEventArgs.EventType)
            {
                case RepeatKeyManager.EventType.KeyDown:
                    CurrentState.LongPressed = true;
                    break;
                case RepeatKeyManager.EventType.KeyUp:
                    if (CurrentState.LongPressed)
                    {
                        CurrentState.LongPressed = false;
                        LongPressEnd();
                    }
                    break;
            }
        }

        /// <summary>
        /// Switches the selected tab group when the tab changes, refreshing visibility before
        /// scrolling and resetting the previous tab's layers afterwards. The layer order is updated
        /// even when the tab is unchanged.
        /// </summary>
        public void TabFocusChanged(int tabIndex, bool withAni = false)
        {
            using (new CheckTime("TabFocusChanged"))
            {
                if (currentTabGroup != tabIndex+1)
                {
                    preTabGroup = currentTabGroup;
                    // Tab indices are shifted by one because group 0 is the fixed group. Example:
                    // tabIndex 2 becomes group 3.
                    currentTabGroup = tabIndex + 1;
                    FSLogger.DebugC("TabFocusChanged[%d1]->[%d2]",preTabGroup,currentTabGroup);
                    
                    ControlAllLayer(Command.CheckVisibility, new CommandArgs(onShow), -1, -1);

                    if (withAni)
                    {
                        ScrollTabLayout(tabIndex);
                        ControlAllLayer(Command.Reset, null, preTabGroup, -1);
                        // A focus event skipped during the collapse is replaced here by focusing
                        // the first item of the new tab group.
                        if (skipSetFocustobyCollapsed)
                        {
                            SetFocusTo(currentTabGroup, 0);
                        }
                    }
                    else
                    {
                        ScrollTabLayout(tabIndex, false);
                        ControlAllLayer(Command.Reset, null, preTabGroup, -1);
                    }
                }
                UpdateLayerOrder();
            }
        }

        /// <summary>
        /// While shown with a current layer, a media_control value holding a dictionary whose
        /// "control" entry is "setMedia" makes that layer update its morphing width; other values
        /// are ignored.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            if (key == "media_control")
            {
                if (CurrentLayerview != null && onShow)
                {
                    if (value is Dictionary<string, string> vdb)
                    {
                        vdb.TryGetValue("compId", out var compId);
                        vdb.TryGetValue("control", out var control);
                        FSLogger.InfoC("compId: %s1, control: %s2", s1: compId, s2: control);
                        if (control == "setMedia")
                        {
                            CurrentLayerview.SetMorphingWidth();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// String and integer Vdb keys are ignored by this view.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {

        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {

        }
    }
}
