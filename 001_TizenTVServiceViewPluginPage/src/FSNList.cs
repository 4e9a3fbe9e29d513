/*
 * A horizontal NList that ties itself to an optional FSNListBridge, binds and unbinds it on
 * demand, and forwards ListInfo settings to it. Each setting that actually changes also sets
 * NeedUpdate. A visibility tracker, created and destroyed explicitly, raises per-tile visibility
 * and resource events; these drive tile show/hide calls and dummy-resource swaps on loaded views.
 * TrySetFocus binds the bridge, then FindFocusIndex walks a fallback chain that rewrites the
 * shared lastFocus indices before SetFocusTo uses them. UpdateDummyResource switches resources in
 * bulk, over either the visible range or every item.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;
using Tizen.TV.Service.CoBA.Common;
using View = Tizen.NUI.BaseComponents.View;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// List 구현체입니다.
    /// </summary>
    public class FSNList : NList
    {
        public string Tag { get; set; } = null;

        /// <summary>
        /// TrySetFocus writes these, and each FindFocusIndex probe overwrites them, so they end at
        /// the position that was last tried. If every probe fails, they are left at (0,0).
        /// GetCurrentLastFocusIndex reads them back.
        /// </summary>
        private int lastFocusGroupIndex = 0;
        private int lastFocusItemIndex = 0;

        /// <summary>
        /// When true, UpdateDummyResource always takes the visible-range restore path, and
        /// TileVisibilityChanged restores real resources even for tiles that are going hidden.
        /// </summary>
        public bool Focused = false;

        /// <summary>
        /// The ListInfo setters return silently when this or its ListInfo is null, and
        /// ControlBridge(true) does nothing without it.
        /// </summary>
        private FSNListBridge bridge = null;
        public bool BindingBridge { get; protected set; } = false;
        protected NListVisibilityTracker listVisibilityTracker = null;
        public bool NoUpdateDummyResource = false;

        public FSNList(FSNListBridge bridge = null, LoopMode loopMode = default(LoopMode))
            : base(loopMode, "P_NListH_01")
        {
            this.bridge = bridge;
        }

        /// <summary>
        /// Creation happens only once, so repeated calls never subscribe the handlers twice.
        /// NotifyVisibilityChange and NotifyDataChanged(true) dereference the tracker, so this must
        /// run before them.
        /// </summary>
        public void CreateListVisibilityTracker()
        {
            if (listVisibilityTracker == null)
            {
                listVisibilityTracker = new NListVisibilityTracker(this);
                listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
                listVisibilityTracker.ItemResourceChanged += TileResourceChanged;
            }
        }

        public void DestroyListVisibilityTracker()
        {
            if (listVisibilityTracker != null)
            {
                // 2022.03.03. Invalid Operation: dispose timer error
                listVisibilityTracker.SetListVisibilityWithoutTimer(false);
                // The handlers are removed before Dispose, and the field is then nulled so a later
                // CreateListVisibilityTracker builds a fresh tracker.
                listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
                listVisibilityTracker.ItemResourceChanged -= TileResourceChanged;
                listVisibilityTracker.Dispose();
                listVisibilityTracker = null;
            }
        }

        public void NotifyVisibilityChange(bool isVisible)
        {
            FSLogger.DebugC($"NotifyVisibilityChange = {(isVisible ? "T" : "F")}");
            listVisibilityTracker.SetListVisibilityWithoutTimer(isVisible);
        }

        /// <summary>
        /// Returns true only when the bound state actually changes. Binding needs a non-null bridge
        /// that is not yet bound, and unbinding needs a current binding. A repeated call with the
        /// same argument returns false. BindingBridge is set before BindBridge or UnbindBridge is
        /// called.
        /// </summary>
        public bool ControlBridge(bool binding)
        {
            if (binding)
            {
                if ((bridge != null) && !BindingBridge)
                {
                    BindingBridge = true;
                    BindBridge(bridge);
                    FSLogger.InfoC($"BindBridge [{(binding ? "bind" : "unbind")}]");
                    return true;
                }
            }
            else
            {
                if (BindingBridge)
                {
                    BindingBridge = false;
                    UnbindBridge();
                    FSLogger.InfoC($"BindBridge [{(binding ? "bind" : "unbind")}]");
                    return true;
                }
            }
            return false;
        }

        private void OnHideItemView()
        {
        }

        /// <summary>
        /// With isVisible false the tracker is not touched at all, so this call is also safe before
        /// the tracker exists.
        /// </summary>
        public void NotifyDataChanged(bool isVisible = true)
        {
            // 2022.01.31. setupNList 에 대한 visibilityTracker 의 NotifyDataChanged 가 필요 없는 곳에서도 호출했으나,
            // visibility 문제를 겪은 적이 없어서 setupNList 인 경우 스킵하도록 조치했음.
            if (isVisible)
            {
                listVisibilityTracker.NotifyDataChanged();
            }
        }

        /// <summary>
        /// Writes the start position straight into the bridge's ListInfo, so the list must have
        /// been built with a bridge.
        /// </summary>
        public void SetInitFocus(int groupIndex, int itemIndex)
        {
            bridge.ListInfo.InitGroupIndex = groupIndex;
            bridge.ListInfo.InitItemIndex = itemIndex;
        }

        /// <summary>
        /// Binds the bridge first, which does nothing if it is already bound. Then the requested
        /// position and the bridge's last focused tile ID go through FindFocusIndex, which may
        /// replace the position. On success, the list focuses the resolved item and the NUI
        /// FocusManager makes this list its current focus view.
        /// </summary>
        public bool TrySetFocus(int groupIndex, int itemIndex, int preFocusPositionX, bool closest)
        {
            ControlBridge(true);

            lastFocusGroupIndex = groupIndex;
            lastFocusItemIndex = itemIndex;

            string lastFocusItemTileID = (bridge as FSNListBridge)?.GetLastFocusedTileID();
            FSLogger.DebugC($"lastFocusGroupIndex: {lastFocusGroupIndex}, lastFocusItemIndex: {lastFocusItemIndex}, lastFocusItileID: {lastFocusItemTileID}");

            if (!FindFocusIndex(lastFocusGroupIndex, lastFocusItemIndex, lastFocusItemTileID))
            {
                FSLogger.InfoC($"{Tag}.can't SetFocus. lastPosition : ({lastFocusGroupIndex},{lastFocusItemIndex})");
                return false;
            }

            FSLogger.InfoC($"{Tag}.SetFocus. lastPosition : ({lastFocusGroupIndex},{lastFocusItemIndex})");

            SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);

            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(this);

            return true;
        }

        /// <summary>
        /// Writes only on a change; unlike the setters below, this one sets NeedUpdate itself
        /// rather than forcing it to true.
        /// </summary>
        public void ListInfoNeedUpdate(bool enable)
        {
            if (bridge?.ListInfo != null)
            {
                if (bridge.ListInfo.NeedUpdate != enable)
                {
                    bridge.ListInfo.NeedUpdate = enable;
                }
            }
        }

        /// <summary>
        /// Like the next setters, this writes only when the value differs and then sets NeedUpdate.
        /// Calling it twice with the same value leaves NeedUpdate as it was after the first call.
        /// </summary>
        public void ListInfoEnableAsynchronousBinding(bool enable)
        {
            if (bridge?.ListInfo != null)
            {
                if (bridge.ListInfo.EnableAsynchronousBinding != enable)
                {
                    FSLogger.InfoC($"EnableAsynchronousBinding[{(enable ? "T" : "F")}]");
                    bridge.ListInfo.EnableAsynchronousBinding = enable;
                    bridge.ListInfo.NeedUpdate = true;
                }
            }
        }

        public void ListInfoPushBackEnabled(bool enable)
        {
            if (bridge?.ListInfo != null)
            {
                if (bridge.ListInfo.PushBackEnabled != enable)
                {
                    FSLogger.InfoC($"PushBackEnabled[{(enable ? "T" : "F")}]");
                    bridge.ListInfo.PushBackEnabled = enable;
                    bridge.ListInfo.NeedUpdate = true;
                }
            }
        }

        public void ListInfoLocalRecycler(bool enable)
        {
            if (bridge?.ListInfo != null)
            {
                if (bridge.ListInfo.UseLocalRecycler != enable)
                {
                    FSLogger.InfoC($"UseLocalRecycler[{(enable ? "T" : "F")}]");
                    bridge.ListInfo.UseLocalRecycler = enable;
                    // The cache holds 5 entries while the local recycler is on and is reset to 0
                    // when it is switched off.
                    bridge.ListInfo.LocalRecyclerCacheSize = enable ? 5 : 0;
                    bridge.ListInfo.NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Reports false when there is no bridge or ListInfo.
        /// </summary>
        public bool GetListInfoNeedUpdate()
        {
            return bridge?.ListInfo != null ? bridge.ListInfo.NeedUpdate : false;
        }

        public void ListInfoFixedFocus(bool enable)
        {
            if (bridge?.ListInfo != null)
            {
                if (bridge.ListInfo.FixedFocus != enable)
                {
                    FSLogger.InfoC($"FixedFocus[{(enable ? "T" : "F")}]");
                    bridge.ListInfo.FixedFocus = enable;
                    bridge.ListInfo.NeedUpdate = true;
                }
            }
        }

        /// <summary>
        /// Only loaded views of type TileViewWrapper react; unloaded items and other view types are
        /// skipped by the null-conditional call.
        /// </summary>
        private void TileResourceChanged(int groupIndex, int itemIndex, bool dummyResource)
        {
            (GetLoadedItemView(groupIndex, itemIndex) as TileViewWrapper)?.UpdateDummyResource(dummyResource);
        }

        /// <summary>
        /// Show or hide goes to the tile before any view lookup, so it happens even when the item
        /// has no loaded view.
        /// </summary>
        private void TileVisibilityChanged(Tile tile, int groupIndex, int itemIndex, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.DebugC($"{Tag}.Tile.Show: d:{(tile?.Dummy == true ? "T" : "F")} id:{tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.DebugC($"{Tag}.Tile.Hide: d:{(tile?.Dummy == true ? "T" : "F")} id:{tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeHide();
            }

            // The remaining work needs a loaded TileView and a non-null tile.
            if (GetLoadedItemView(groupIndex, itemIndex) is TileView view)
            {
                if (tile == null)
                    return;

                // This is null when the bridge is not an FSNListBridge or has no item here; the
                // tile comparison below then fails for any real tile, and CheckResource receives
                // null.
                TileViewModel viewModel = (GetBridge() as FSNListBridge)?.GetDataItem(groupIndex, itemIndex);

                // Redraw of loaded item has occurred even though the same tile via Geometry Change.
                if (!tile.Dummy && tile == viewModel?.Tile)
                {
                    view.EntirelyVisibilityChanged(tileVisible);

                    if (view is TileViewWrapper wrapper)
                    {
                        // Real resources come back when the list is focused or the tile becomes
                        // visible; a tile going hidden in an unfocused list keeps whatever
                        // resource it has.
                        if (Focused || tileVisible)
                        {
                            wrapper.UpdateDummyResource(false);
                        }
                    }
                }

                // 2022.02.16. 노출 Tile View Check Resource() 호출
                if (tileVisible) (view as ViewPluginWrapper)?.CheckResource(viewModel);
            }
        }

        /// <summary>
        /// Carries the same show/hide and logging steps as the first half of TileVisibilityChanged,
        /// without touching any view.
        /// </summary>
        private void TileEntirelyVisibilityChanged(Tile tile, int groupIndex, int itemIndex, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.DebugC($"{Tag}.Tile.Show: d:{(tile?.Dummy == true ? "T" : "F")} id:{tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.DebugC($"{Tag}.Tile.Hide: d:{(tile?.Dummy == true ? "T" : "F")} id:{tile?.ID} ({tile?.CurrentElement?.Title})");
                tile?.InvokeHide();
            }
        }

        /// <summary>
        /// There are two modes. When Focused is true or useNulledResource is false, real resources
        /// are restored across the visible range. Otherwise every item in every group is switched
        /// to its dummy resource. If any visible bound is -1, the call logs an error and stops
        /// without changing anything.
        /// </summary>
        public void UpdateDummyResource(bool useNulledResource)
        {
            using (new CheckTime("UpdateResource", "UpdateDummyResource"))
            {
                if (Focused || !useNulledResource)
                {
                    FSLogger.InfoC($"BindingBridge {BindingBridge}");

                    GetFirstVisibleItemIndex(out var firstGroupIndex, out var firstItemIndex);
                    GetLastVisibleItemIndex(out var lastGroupIndex, out var lastItemIndex);

                    if (firstGroupIndex == -1 || firstItemIndex == -1 || lastGroupIndex == -1 || lastItemIndex == -1)
                    {
                        FSLogger.ErrorC($"fG:{firstGroupIndex},fI:{firstItemIndex},lG:{lastGroupIndex},lI:{lastItemIndex}");
                        return;
                    }

                    FSLogger.InfoC($"firstGroup:{firstGroupIndex}, firstItem:{firstItemIndex}, lastGroup:{lastGroupIndex}, lastItem:{lastItemIndex}");

                    for (int groupIndex = firstGroupIndex; groupIndex <= lastGroupIndex; groupIndex++)
                    {
                        int fromItemIndex = groupIndex == firstGroupIndex ? firstItemIndex : 0;
                        // Groups between the first and last visible group are covered from item 0
                        // to their last item.
                        int toItemIndex = groupIndex == lastGroupIndex ? lastItemIndex : bridge.GetItemCount(groupIndex) - 1;

                        FSLogger.InfoC($"fromItemIndex:{fromItemIndex}, toItemIndex:{toItemIndex}");

                        // A start past the end in the same group means the visible range wraps
                        // around. For example, in a group of 10 items with first item 8 and last
                        // item 1, items 8 and 9 are updated and then items 0 and 1.
                        if (fromItemIndex > toItemIndex)
                        {
                            for (int itemIndex = fromItemIndex; itemIndex <= bridge.GetItemCount(groupIndex) - 1; itemIndex++)
                                TileResourceChanged(groupIndex, itemIndex, false);

                            for (int itemIndex = 0; itemIndex <= toItemIndex; itemIndex++)
                                TileResourceChanged(groupIndex, itemIndex, false);
                        }
                        else
                        {
                            for (int itemIndex = fromItemIndex; itemIndex <= toItemIndex; itemIndex++)
                                TileResourceChanged(groupIndex, itemIndex, false);
                        }
                    }
                }
                else
                {
                    for (int groupIndex = 0; groupIndex < bridge.GetGroupCount(); groupIndex++)
                        for (int itemIndex = 0; itemIndex < bridge.GetItemCount(groupIndex); itemIndex++)
                            TileResourceChanged(groupIndex, itemIndex, true);
                }
            }
        }

        /// <summary>
        /// Returns the indices from the most recent TrySetFocus, after any replacement made by
        /// FindFocusIndex.
        /// </summary>
        public void GetCurrentLastFocusIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = lastFocusGroupIndex;
            itemIndex = lastFocusItemIndex;
        }

        /// <summary>
        /// Tries four positions in order. First, the given position is accepted only if its loaded
        /// view is a focusable ViewPluginWrapper. Second, the bridge looks up the last focused tile
        /// ID. Third, the given position is tried again leniently. Fourth, (0,0) is tried
        /// leniently. The parameters are copies, so overwriting the fields during a probe does not
        /// change later probes.
        /// </summary>
        private bool FindFocusIndex(int local_lastFocusGroupIndex, int local_lastFocusItemIndex, string lastFocusItemTileID)
        {
            if (CheckFocusableItem(local_lastFocusGroupIndex, local_lastFocusItemIndex)) return true;
            if (bridge.FindIndexFromTileID(lastFocusItemTileID, out int out_lastFocusGroupIndex, out int out_lastFocusItemIndex))
            {
                lastFocusGroupIndex = out_lastFocusGroupIndex;
                lastFocusItemIndex = out_lastFocusItemIndex;

                return true;
            }
            if (CheckFocusableItem(local_lastFocusGroupIndex, local_lastFocusItemIndex, true)) return true;
            if (CheckFocusableItem(0, 0, true)) return true;
            return false;
        }

        /// <summary>
        /// The fields are written before the test, so after a success they already hold the
        /// accepted position.
        /// </summary>
        private bool CheckFocusableItem(int groupIndex, int itemIndex, bool returnValue = false)
        {
            lastFocusGroupIndex = groupIndex;
            lastFocusItemIndex = itemIndex;
            
            return GetFocusable(groupIndex, itemIndex, returnValue);
        }

        /// <summary>
        /// returnValue decides the result for any item without a loaded ViewPluginWrapper. Strict
        /// probes pass false; lenient probes pass true, so those fail only when a loaded plugin
        /// reports that it is not focusable.
        /// </summary>
        private bool GetFocusable(int groupIndex, int itemIndex, bool returnValue)
        {
            if (GetLoadedItemView(groupIndex, itemIndex) is ViewPluginWrapper vp)
            {
                FSLogger.InfoC($"vp.GetFocusable() - [{(vp.GetFocusable() ? "T" : "F")}]");
                return vp.GetFocusable();
            }
            return returnValue;
        }

        // -----------------------------
        // ONNOW ViewPlugin
        // -----------------------------
        // OnNow 의 각 Tile 의 Morphing width 를 변경하기 위해서 추가한 함수
        //
        public int GetFocusedItemPositionX(int groupIndex, int itemIndex)
        {
            try
            {
                return 0;
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return 0;
            }
        }

        /// <summary>
        /// Acts only on the loaded TileView at the focused index when its TileType is one of the
        /// two preview types. Morphing plays only when the view's unit width is smaller than the
        /// target width; a view that is already as wide or wider is left unchanged.
        /// </summary>
        public void SetMorphingWidth()
        {
            GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (GetLoadedItemView(groupIndex, itemIndex) is TileView view)
            {
                if ((view.TileType == "HomeVideoPreview") || (view.TileType == "HomeVideoRecentPreview"))
                {
                    FSLogger.InfoC($"view - [{view.UnitSizeWidth}]x[{view.UnitSizeHeight}], focusedwidth - [{GetMorphingWidth()}]");
                    if (view.UnitSizeWidth < GetMorphingWidth())
                    {
                        PlayMorphing(GetMorphingWidth(), view.UnitSizeHeight);
                    }
                }
            }

        }

        private int GetMorphingWidth()
        {
            // VPGUIConfig.HD_MODEL picks between the HD-model tile width and the default tile
            // width.
            int focusWidth = VPGUIConfig.HD_MODEL ? VPGUIConfig.DEFAULT_ONNOW_TILE_WIDTH_HD_MODEL : VPGUIConfig.DEFAULT_ONNOW_TILE_WIDTH;
            return focusWidth;
        }
    }
}
