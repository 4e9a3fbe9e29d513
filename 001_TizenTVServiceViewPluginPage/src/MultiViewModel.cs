/*
 * Builds the row list for a multi-layer page from a NewPageModel tile tree, and hands out one
 * MultiLayerViewModel per row tile. GenerateGroupsAndItems walks the root's visible children and
 * gathers the fixed-position groups into one synthetic group. When tabs are used, each row of the
 * first tab becomes a further group. Layer view models are pooled: PreloadParentTile takes one
 * from unusedLayers or creates one, observes the model with it and keys it by tile in layerDic,
 * and RemovePageViewModel clears it and returns it to the pool. Row count is capped until the
 * first focus change or the row-loading timer clears limitRowsEachTab and triggers a full rebuild.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.NUI;
using System.Resources;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.Applications;
using Tizen.TV.System;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class MultiViewModel : ListViewModel
    {
        /// <summary>
        /// Same model object passed to the base class; used here for observer registration, child
        /// lookups and focus-priority lookups.
        /// </summary>
        private readonly NewPageModel edenModel;
        /// <summary>
        /// Active layer view models keyed by row tile; added in PreloadParentTile and removed in
        /// RemovePageViewModel, Stop/Start only detach and reattach them.
        /// </summary>
        private readonly Dictionary<Tile, MultiLayerViewModel> layerDic = new Dictionary<Tile, MultiLayerViewModel>();
        /// <summary>
        /// Pool of cleared layer view models; new ones are added at the front and PreloadParentTile
        /// takes from the end.
        /// </summary>
        private readonly LinkedList<MultiLayerViewModel> unusedLayers = new LinkedList<MultiLayerViewModel>();
        private static readonly int SYNC_RANGE = 3;

        /// <summary>
        /// Replaced by CreateViewModel with the root's sync range; read here only in log output.
        /// </summary>
        private int maxGroupCount = SYNC_RANGE;
        private int syncRange = SYNC_RANGE;
        private int dpiRange = 4;
        /// <summary>
        /// Both Tick handlers return false, so each timer fires once per Start; updateTimer waits
        /// 100 ms and rowLoadingTimer 300 ms.
        /// </summary>
        private Timer updateTimer = new(100);
        private Timer rowLoadingTimer = new(300);

        /// <summary>
        /// Synthetic group whose items are all fixed-position groups; its dummy tile only supplies
        /// the ID "fixedPositionGroup" for GenerateItems.
        /// </summary>
        private TileViewModel fixedPositionGroup = null;
        /// <summary>
        /// Remembered MultiTabLayer group; set only in tab mode and kept across rebuilds.
        /// </summary>
        private TileViewModel tabLayerViewModel = null;

        public bool UsingTab { get; set; } = false;
        /// <summary>
        /// Raised from GenerateGroupsAndItems when the tab row count goes from zero to non-zero.
        /// </summary>
        public Action TabDataReset { get; set; }

        public MultiViewModel(NewPageModel model, bool usingTab = false) : base(model)
        {
            edenModel = model;
            UsingTab = usingTab;
            // Start with the capped row count; LimitRowsOnEachTab later lifts the cap once.
            limitRowsEachTab = true;

            UseBridgeMove = false;
            fixedPositionGroup = new TileViewModel(CreateDummyTile("fixedPositionGroup"));

            // The root's extension JSON overrides the default sync range of 3 only when the string
            // is non-empty.
            if (!string.IsNullOrEmpty(root?.CurrentElement?.UiExtensionObject))
            {
                syncRange = GetRootSyncRange(root?.CurrentElement?.UiExtensionObject);
            }
            updateTimer.Tick += (source, args) =>
            {
                using (var timelog = new CheckTime("UpdateAndNotifyViewChange " + root?.ID))
                {
                    UpdateAndNotifyViewChange();
                }
                return false;
            };
            rowLoadingTimer.Tick += (source, args) =>
            {
                using (var timelog = new CheckTime("LimitRowsOnEachTab " + root?.ID))
                {
                    LimitRowsOnEachTab();
                }
                return false;
            };

            // The first focus change lifts the row cap; the handler unsubscribes itself.
            CurrentState.FocusChanged += FocusChanged;
        }

        /// <summary>
        /// Creates a visible tile with no backing data, marked Dummy, with an empty TileElement so
        /// CurrentElement is not null.
        /// </summary>
        private Tile CreateDummyTile(string id)
        {
            var tile = new Tile(null)
            {
                Visible = true,
                LoadError = false,
                NoImage = false,
                ID = id,
                Dummy = true
            };
            tile.CurrentElement = new TileElement(null, null);
            return tile;
        }

        private bool limitRowsEachTab = true;

        /// <summary>
        /// One-way switch: the first call clears the flag and rebuilds the full list; later calls
        /// do nothing, so the timer and focus paths cannot rebuild twice.
        /// </summary>
        private void LimitRowsOnEachTab() {
            if (limitRowsEachTab) {
                FSLogger.InfoC("Create AllRow");
                limitRowsEachTab = false;
                UpdateAndNotifyViewChange();
            }
        }

        private int fixedGroupItemCount = 0;

        private void FocusChanged() {
            FSLogger.DebugC("FocusChanged - START");
            LimitRowsOnEachTab();

            // Unsubscribing makes this handler run at most once per instance.
            CurrentState.FocusChanged -= FocusChanged;
            FSLogger.DebugC("FocusChanged - END");
        }

        private int preTabCount = -1;

        /// <summary>
        /// Row indices of 2 or more count as async rows in SetParentTile.
        /// </summary>
        public readonly int SYNC_RANGE_USING_TAB = 2;

        /// <summary>
        /// Reads the JSON key "sync_range", defaulting to 3. In portrait mode it uses
        /// "portrait_sync_range" if present, otherwise adds 4: sync_range 5 with no portrait value
        /// gives 9, and no keys at all gives 3 landscape or 7 portrait. Unparsable or null input
        /// yields 3.
        /// </summary>
        private int GetRootSyncRange(string extension)
        {
            int sync = SYNC_RANGE;

            JsonMap jsonMap = new JsonMap();
            if (extension != null && jsonMap.Parse(extension))
            {
                sync = jsonMap.GetValueInt(jsonMap.GetNode(nameof(ViewModelExtension.sync_range))) ?? sync;
                if (CurrentState.PortraitMode) {
                    var portraitSync = jsonMap.GetValueInt(jsonMap.GetNode(nameof(ViewModelExtension.portrait_sync_range))) ?? -1;
                    // -1 marks a missing portrait value.
                    sync = portraitSync == -1 ? sync + 4 : portraitSync;
                }
            }

            // Disposed whether or not parsing succeeded.
            jsonMap.Dispose();
            return sync;
        }

        /// <summary>
        /// Returns the row cap used while limitRowsEachTab is set. For "d/media.category", a vconf
        /// value of 1 returns 100, effectively no cap. Otherwise "dpi_range" is used, with
        /// "portrait_dpi_range" overriding it in portrait mode; a missing or -1 value gives 3 for
        /// the lifeplus and art categories and 4 elsewhere. Null or unparsable input gives 4.
        /// </summary>
        private int GetRootDPIRange(string extension)
        {
            if (root?.ID == "d/media.category") {
                try {
                    Vconf.GetInt("memory/touch_interactive/touch_interactive_running",out int val);
                    if (val == 1) {
                        return 100;
                    }
                } catch (Exception) {
                    // A vconf read failure is only logged; the JSON rules below still apply.
                    FSLogger.ErrorC("Vconf Parshing Error");    
                }
            }

            int dpi = 4;

            JsonMap jsonMap = new JsonMap();
            if (extension != null && jsonMap.Parse(extension)) {
                var t = jsonMap.GetValueInt(jsonMap.GetNode(nameof(ViewModelExtension.dpi_range)));
                if ((t ?? -1) == -1) {
                    switch (root?.ID) {
                        case "d/game.category":
                            dpi = 4;
                            break;
                        case "d/lifeplus.category":
                            dpi = 3;
                            break;
                        case "d/art.category":
                            dpi = 3;
                            break;
                        default:
                            dpi = 4;
                            break;
                    }      
                }
                else{
                    // Reached only when dpi_range is present and not -1.
                    dpi = jsonMap.GetValueInt(jsonMap.GetNode(nameof(ViewModelExtension.dpi_range))) ?? -1;
                    if (CurrentState.PortraitMode) {
                        var dpiPortrait = jsonMap.GetValueInt(jsonMap.GetNode(nameof(ViewModelExtension.portrait_dpi_range))) ?? -1;
                        dpi = dpiPortrait == -1 ? dpi : dpiPortrait;
                    }
                    FSLogger.InfoC("syncRange [{0}]", dpi);    
                }
            }
            jsonMap.Dispose();

            return dpi;
        }

        /// <summary>
        /// Property names serve as JSON keys through nameof; the methods here apply their own
        /// defaults, not these initializers.
        /// </summary>
        public class ViewModelExtension
        {
            public int sync_range { get; set; } = SYNC_RANGE;
            public int dpi_range { get; set; } = -1;
            public int portrait_dpi_range { get; set; } = 4;
            public int portrait_sync_range { get; set; } = -1;
            public bool no_move_mode { get; set; } = false;
        }

        /// <summary>
        /// Counts the items of the first group, which is the fixed-position group when any fixed
        /// groups exist; assumes items has an entry for each group.
        /// </summary>
        public int GetLayerCount()
        {
            if (groups.Count > 0)
            {
                return items[0].Count;
            }
            return 0;
        }
        /// <summary>
        /// Reference comparison over every row and item; returns null when the tile is not shown.
        /// </summary>
        public override Position FindChildPosition(Tile tile)
        {
            for (int i = 0; i < items.Count; i++)
            {
                for (int j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j].Tile == tile)
                    {
                        return new Position(i, j);
                    }
                }
            }
            return null;
        }
        public int GetDPIRange()
        {
            // Re-parses the root's extension JSON and re-reads vconf on every call; nothing is
            // cached.
            int dpi = GetRootDPIRange(root?.CurrentElement?.UiExtensionObject);
            return dpi;
        }
        /// <summary>
        /// Rows left for tab content after the fixed groups: a DPI range of 4 with 2 fixed groups
        /// gives 2.
        /// </summary>
        public int GetCurrentGroupDPIRange()
        {
            return GetDPIRange() - fixedGroupItemCount;
        }
        public int GetSyncRange()
        {
            return syncRange;
        }

        /// <summary>
        /// Returns a row's layer to the pool: it is cleared, queued for reuse, detached from the
        /// model and unkeyed. An unknown tile is ignored.
        /// </summary>
        public void RemovePageViewModel(Tile parentTile)
        {
            if (parentTile == null)
            {
                FSLogger.ErrorC("ParentTile is null");
                return;
            }

            FSLogger.DebugC("RemovePageViewModel {0}", parentTile.ID);

            var layer = layerDic.GetOrDefault(parentTile);
            if (layer != null)
            {
                layer.Clear();
                unusedLayers.AddLast(layer);
                edenModel.RemoveObserver(layer);
                layerDic.Remove(parentTile);
            }
        }

        public void SetParentTile(Tile parentTile, int groupIndex, int itemIndex)
        {
            if (parentTile == null)
            {
                FSLogger.ErrorC("parent tile is null");
                return;
            }

            FSLogger.DebugC("SetParentTile {0}", parentTile.ID);
            // A show interval is requested only for the Apps row at an item index of 2 or more.
            PreloadParentTile(parentTile, IsAppsRow(groupIndex, parentTile) && IsAsyncRow(itemIndex));
            FSLogger.DebugC("SetParentTile {0} done", parentTile.ID);
        }

        private bool IsAsyncRow(int itemIndex) {
            return itemIndex >= SYNC_RANGE_USING_TAB;
        }

        /// <summary>
        /// True only when the row's extension JSON has layer_type "topfullbanner"; the parse result
        /// is not checked before the lookup.
        /// </summary>
        private bool IsTopFullBannerRow(Tile parentTile) {
            var uiExtensionObj = parentTile?.CurrentElement?.UiExtensionObject;
            if (uiExtensionObj == null) {
                return false;
            }

            JsonMap jsonMap = new JsonMap();
            jsonMap.Parse(uiExtensionObj);
            var isTopFullBannerRow = jsonMap.CheckValueStr(jsonMap.GetNode("layer_type"), "topfullbanner");
            jsonMap.Dispose();

            return isTopFullBannerRow;
        }

        /// <summary>
        /// Default index of the Apps row; GenerateGroupsAndItems overwrites it when it finds
        /// "d/apps.tab".
        /// </summary>
        private int appsTabGroupIndex = 3;

        private bool IsAppsRow(int groupIndex, Tile parentTile)
        {
            // Requires both the expected group index and an ID containing "apps.tab.content".
            if (groupIndex == appsTabGroupIndex && parentTile != null && parentTile.ID != null && parentTile.ID.Contains("apps.tab.content")) {
                // incrase syncRange, for example, when new contents installed using content-downloader,
                // the appearance of the Apps row may look a little bit odd if syncRange is small without this.
                FSLogger.InfoC("IsAppsRow[{0}]", parentTile.ID);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Clearing the flag keeps the row cap off after a restart. Layers stay in layerDic so
        /// Start can reattach them as observers.
        /// </summary>
        public void Stop()
        {
            limitRowsEachTab = false;

            rowLoadingTimer?.Stop();
            updateTimer?.Stop();
            foreach (var t in layerDic)
            {
                edenModel.RemoveObserver(t.Value);
            }
        }

        public void Start()
        {
            foreach (var t in layerDic)
            {
                edenModel.AddObserver(t.Value);
            }

            // Stop then Start restarts the full 300 ms countdown if the timer was already running.
            if (limitRowsEachTab) {
                rowLoadingTimer.Stop();
                rowLoadingTimer.Start();
            }
        }

        public void RemoveViewModel()
        {
        }

        public void CreateViewModel()
        {
            maxGroupCount = GetRootSyncRange(root?.CurrentElement?.UiExtensionObject);
        }

        public MultiLayerViewModel GetLayerViewModel(Tile parentTile)
        {
            return layerDic.GetOrDefault(parentTile);
        }

        /// <summary>
        /// After base handling, an Added event schedules one rebuild 100 ms later; Added events
        /// arriving while the timer runs do not restart it, so bursts lead to a single rebuild.
        /// </summary>
        public override void OnNotify(PageModelEventArgs args)
        {
            FSLogger.DebugC("{0}.OnNotify {1} {2}", LogTag, args, args.Parent);
            base.OnNotify(args);
            switch (args.Type)
            {
                case PageEventArgs.PageEventType.Added:
                    if (!updateTimer.IsRunning())
                    {
                        FSLogger.DebugC("Start updateTimer. loadCount : {0}, visibleCount : {1}", this.maxGroupCount, edenModel.GetChildren(root).Count);
                        updateTimer.Start();        // If data is added after setting listData and count, additional process is required.
                    }
                    break;
            }
        }

        public void Reset()
        {
            // Rebuilds this list before resetting each active layer.
            OnDataChanged();
            foreach (var tmp in layerDic)
            {
                tmp.Value.Reset();
            }
        }

        /// <summary>
        /// Returns the layer view model for a row tile, creating or reusing one on first use, and
        /// re-roots an existing one.
        /// </summary>
        public MultiLayerViewModel PreloadParentTile(Tile parentTile, bool usingShowInterval  = false)
        {
            FSLogger.DebugC("Preloading {0}", parentTile?.ID);
            var layer = layerDic.GetOrDefault(parentTile);
            if (layer == null)
            {
                FSLogger.DebugC("Preloading {0} reinitializing", parentTile?.ID);
                try
                {
                    // With an empty pool, a new layer is added and then immediately taken back out
                    // by the next lines.
                    if (unusedLayers.Count <= 0)
                    {
                        var newLayers = new MultiLayerViewModel(edenModel);
                        unusedLayers.AddFirst(newLayers);
                    }

                    layer = unusedLayers.Last();
                    unusedLayers.RemoveLast();
                    // The layer is keyed and observing the model before SetRoot, so model events
                    // reach it from the start.
                    layerDic.Add(parentTile, layer);
                    edenModel.AddObserver(layer);

                    // Top full banner rows always get a show interval with argument 1; other rows
                    // use the caller's flag.
                    if (IsTopFullBannerRow(parentTile)) {
                        layer.SetShowInterval(true, 1);
                    } else {
                        layer.SetShowInterval(usingShowInterval);
                    }

                    layer.SetRoot(parentTile);
                }
                catch (InvalidOperationException ex)
                {
                    FSLogger.Exception(ex);
                }
            }
            else
            {
                if (parentTile != null)
                {
                    // An existing layer is re-rooted without changing its show interval or
                    // observer registration.
                    layer.SetRoot(parentTile);
                }
            }
            FSLogger.DebugC("Preloading {0} done", parentTile?.ID);
            return layer;
        }

        /// <summary>
        /// Produces the shown groups and one item list per group. The first pass keeps a root child
        /// if it has visible children, KeepEmptyGroups is set, or it is fixed-position. In tab mode
        /// only fixed-position groups are collected; the tab rows come from the second pass.
        /// </summary>
        protected override (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems()
        {
            IReadOnlyList<TileViewModel> newGroups = GetVisibleChildren(root, true);
            var newItems = new List<List<TileViewModel>>();

            var shownGroups = new List<TileViewModel>();
            var fixedPositionViewModel = new List<TileViewModel>();
            for (var i = 0; i < newGroups?.Count; i++)
            {
                var itemGroupChildren = GetVisibleChildren(newGroups[i].Tile);
                var isFixedPosition = newGroups[i].Tile.CurrentElement?.FixedPosition ?? false;
                if (itemGroupChildren.Count > 0 || KeepEmptyGroups  || isFixedPosition)
                {
                    int itemCount = 0;
                    foreach (var t in itemGroupChildren)
                    {
                        // Counts visible grandchildren of the group, so a group whose children are
                        // all empty gives 0.
                        itemCount += CountVisibleChildren(t.Tile);
                    }
                    FSLogger.InfoC("ContentLayer itemCount : {0}, isFixedPosition[{1}]", itemCount, isFixedPosition ? "true" : "false");

                    if (UsingTab)
                    {
                        if(isFixedPosition){
                            fixedPositionViewModel.Add(newGroups[i]);

                            if (newGroups[i].Tile.CurrentElement?.Type == "MultiTabLayer") {
                                FSLogger.DebugC("TabLayer[{0}]", newGroups[i].Tile?.ID);
                                tabLayerViewModel = newGroups[i];
                            }
                            FSLogger.InfoC("{0} Group {1}, Item count = {2}", LogTag, newGroups[i].Tile.ID, itemGroupChildren.Count);
                        }
                    }
                    else
                    {
                        if (itemCount > 0 || isFixedPosition)
                        {
                            fixedPositionViewModel.Add(newGroups[i]);

                            // The check runs after adding, so with a DPI range of 4 the fourth
                            // qualifying group is kept and the loop stops, showing 4 rows.
                            if (limitRowsEachTab && fixedPositionViewModel.Count >= GetDPIRange()) {
                                FSLogger.InfoC("limitRowsEachTab[{0}]", fixedPositionViewModel.Count);
                                break;
                            }
                            FSLogger.InfoC("{0} Group {1}, Item count = {2}", LogTag, newGroups[i].Tile.ID, itemGroupChildren.Count);
                        }
                    }
                }
            }

            // Recorded for GetCurrentGroupDPIRange, which the tab pass uses as its cap.
            fixedGroupItemCount = fixedPositionViewModel?.Count ?? 0;

            if (fixedPositionViewModel?.Count > 0)
            {
                // All fixed-position groups become the items of one group placed first.
                GenerateItems(fixedPositionGroup.Tile.ID, fixedPositionViewModel, ref newItems);
                shownGroups.Add(fixedPositionGroup);
            }

            if (UsingTab && tabLayerViewModel != null) {
                // Only the first tab's rows are built.
                var tabGroups = GetVisibleChildren(tabLayerViewModel.Tile);
                if (tabGroups.Count > 0)
                {
                    FSLogger.InfoC("Tab GroupCount[{0}]", tabGroups.Count);
                    var focusedTabRows = GetVisibleChildren(tabGroups[0].Tile);
                    FSLogger.InfoC("Tab ItemCount[{0}]", focusedTabRows.Count);
                    for (var i = 0; i < focusedTabRows.Count; i++)
                    {
                        var itemGroupChildren = GetVisibleChildren(focusedTabRows[i].Tile);
                        var currentItemGroups = new List<TileViewModel>();
                        FSLogger.InfoC("[{0}]'s Count[{1}]", focusedTabRows[i].Tile?.ID, itemGroupChildren.Count);
                        if (focusedTabRows[i].Tile?.ID == "d/apps.tab") {
                            // fixedPositionGroup is assigned in the constructor, so this is always
                            // i + 1.
                            appsTabGroupIndex = i + (fixedPositionGroup == null ? 0 : 1);
                        }

                        for (var j = 0; j < itemGroupChildren?.Count;j++) {
                            var itemIndex = itemGroupChildren[j];
                            var itemGroupGrandChildren = GetVisibleChildren(itemIndex.Tile);

                            // KeepEmptyGroups only admits a group to counting; it is kept only if
                            // its children have visible children.
                            if (itemGroupGrandChildren.Count > 0 || KeepEmptyGroups)
                            {
                                int itemCount = 0;
                                foreach (var t in itemGroupGrandChildren)
                                {
                                    itemCount += CountVisibleChildren(t.Tile);
                                }

                                if (itemCount > 0) {
                                    currentItemGroups.Add(itemGroupChildren[j]);
                                }
                            }
                            
                            // Checked after each group, including ones not kept. With a cap of 2
                            // the loop breaks once a third group is kept, so three are shown.
                            if (limitRowsEachTab && currentItemGroups.Count > GetCurrentGroupDPIRange()) {
                                FSLogger.InfoC("limitRowsEachTab[{0}]", currentItemGroups.Count);
                                break;
                            }
                        }
                        // A tab row with no kept groups gets no group of its own.
                        if (currentItemGroups.Count > 0) {
                            GenerateItems(focusedTabRows[i].Tile.ID, currentItemGroups, ref newItems);
                            shownGroups.Add(focusedTabRows[i]);
                        }
                    }
                    // data reset for checking the start-of-app-indicator-ui
                    if (preTabCount == 0 && preTabCount != focusedTabRows.Count)
                    {
                        // Fires only when the previous rebuild saw zero tab rows and this one sees
                        // some; preTabCount starts at -1, so the first rebuild never fires it.
                        TabDataReset?.Invoke();
                    }
                    preTabCount = focusedTabRows.Count;
                }

            }

            FSLogger.InfoC("MaxGroup = {0}, CurrentGroupCount = {1}, visibleGroupCount = {2}", maxGroupCount, shownGroups.Count, newGroups?.Count ?? 0);

            return (shownGroups, newItems);
        }

        public void Destroy()
        {
            // Timers go first so no pending tick rebuilds during teardown; then every active and
            // pooled layer is destroyed.
            EraseUtil.DisposeAndEraseTimer(ref updateTimer);
            EraseUtil.DisposeAndEraseTimer(ref rowLoadingTimer);
            foreach (var t in layerDic)
            {
                edenModel.RemoveObserver(t.Value);
                t.Value.Destroy();
            }
            layerDic.Clear();
            foreach (var layer in unusedLayers)
            {
                layer.Destroy();
            }
            unusedLayers.Clear();
            this.Clear();
            groups.Clear();
            items.Clear();
        }

        /// <summary>
        /// Forces a synchronous rebuild, then reports whether the first group has any items.
        /// </summary>
        public bool HasVisibleLayer()
        {
            UpdateAndNotifyViewChange();
            if (groups.Count > 0)
            {
                if (items[0].Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Finds the row containing a tile: either the row tile itself (focusToLayer true) or a
        /// visible grandchild of it in refModel (focusToLayer false). Returns (-1, -1) when nothing
        /// matches; only visible tiles match.
        /// </summary>
        public Position FindLayerCount(Tile tile, out bool focusToLayer)
        {
            focusToLayer = false;
            for (var i = 0; i < groups.Count; i++)
            {
                for (var j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j].Tile == tile && items[i][j].Tile.IsVisible())
                    {
                        focusToLayer = true;
                        return new Position(i, j);
                    }
                    var cguard = refModel.GetChildren(items[i][j].Tile);
                    if (cguard == null)
                    {
                        continue;
                    }
                    foreach (var cg in cguard)
                    {
                        var children = refModel.GetChildren(cg);
                        if (children == null)
                        {
                            continue;
                        }
                        foreach (var t in children)
                        {
                            if (t == tile && t.IsVisible())
                            {
                                FSLogger.DebugC("ref Item : {0} == FocusTile: {1}, GroupCount : {2}", j, t.ID, tile.ID);
                                return new Position(i, j);
                            }
                        }
                    }
                }
            }
            return new Position(-1, -1);
        }

        /// <summary>
        /// Takes the first focus-priority child that is visible and has a visible child with a
        /// visible child, and returns its row position. A match not found in the rows gives (0, 0);
        /// no candidate gives (0, 1).
        /// </summary>
        public Position GetDefaultFocusIndex()
        {
            List<Tile> list = edenModel.FindFocusPriorityChildList(root);
            if (list != null && list.Count > 0)
            {
                foreach (var child in list)
                {
                    if (child == null || !child.IsVisible())
                    {
                        continue;
                    }
                    var childList = edenModel.GetChildren(child);
                    if (childList == null)
                    {
                        continue;
                    }
                    foreach (var grandChild in childList)
                    {
                        if (!grandChild.IsVisible())
                        {
                            continue;
                        }

                        var grandChildList = edenModel.GetChildren(grandChild);
                        if (grandChildList == null)
                        {
                            continue;
                        }
                        foreach (var grandGrandChild in grandChildList)
                        {
                            if (grandGrandChild.IsVisible())
                            {
                                // Locates the candidate itself; its visible descendants only
                                // qualify it.
                                var firstFocus = FindLayerCount(child, out bool focusToLayer);

                                FSLogger.InfoC("GetDefaultFocus : [{0}][{1}]-{2}", firstFocus.Group, firstFocus.Item, child.ID);

                                // A negative item comes only from the (-1, -1) not-found result.
                                if (firstFocus.Item < 0)
                                {
                                    return new Position(0, 0);
                                }
                                return firstFocus;
                            }
                        }
                    }
                }
            }
            return new Position(0, 1);
        }
    }
}
