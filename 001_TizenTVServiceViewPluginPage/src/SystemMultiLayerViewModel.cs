/*
 * Manages two kinds of system layer view models. One is a top-menu list, rooted on the first group
 * whose ClassID contains "topmenu". The others are preview lists kept in a per-tile cache, created
 * on demand, and each registered as an observer of the page model. SetPreviewTile picks the
 * current preview through that cache. GetViewModel and GetTile return the current model or tile
 * for a layer type. ClearPreviewModelData and OnDestroy remove cached models from the observers
 * and destroy them, and OnDestroy also tears down the top-menu list.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class SystemMultiLayerViewModel : ListViewModel
    {
        private readonly NewPageModel edenModel;
        private MultiLayerViewModel topMenuViewModel;
        /// <summary>
        /// The model for currentPreviewTile, taken from layerDic; it is null until SetPreviewTile
        /// runs and again after ClearPreviewModelData clears everything.
        /// </summary>
        private MultiLayerViewModel currentPreivewModel;
        /// <summary>
        /// Copied into the page model's SyncRange by CreateViewModel.
        /// </summary>
        private static readonly int syncRange = 1;
        private Tile currentPreviewTile = null;

        private Tile currentTopMenuTile = null;

        /// <summary>
        /// Holds one preview model per tile; every entry is also an observer of edenModel, so it
        /// has to be unregistered and destroyed when it is dropped.
        /// </summary>
        private readonly Dictionary<Tile, MultiLayerViewModel> layerDic =
            new Dictionary<Tile, MultiLayerViewModel>();

        public SystemMultiLayerViewModel(NewPageModel model) : base(model)
        {
            edenModel = model;
            topMenuViewModel = new MultiLayerViewModel(edenModel);
            edenModel.AddObserver(topMenuViewModel);
        }

        /// <summary>
        /// Returns the cached model for the tile, or builds one in this order: show interval, root,
        /// observer registration, cache entry. showInterval takes effect only for a newly built
        /// model, so a cached one keeps its setting. If InvalidOperationException is thrown, it is
        /// logged, and result is returned uncached, either null or a model that is missing its
        /// later steps.
        /// </summary>
        public MultiLayerViewModel PreloadParentTile(Tile parentTile, bool showInterval)
        {
            FSLogger.DebugC("Preloading %s1", parentTile?.ID);
            var result = layerDic.GetOrDefault(parentTile);
            if (result == null)
            {
                FSLogger.DebugC("Preloading %s1 reinitializing", parentTile?.ID);
                try
                {
                    result = new MultiLayerViewModel(edenModel);
                    result.SetShowInterval(showInterval);
                    result.SetRoot(parentTile);
                    edenModel.AddObserver(result);
                    layerDic.Add(parentTile, result);
                }
                catch (global::System.InvalidOperationException e)
                {
                    FSLogger.Exception(e);
                }
            }
            FSLogger.DebugC("Preloading %s1 done", parentTile?.ID);
            return result;
        }

        public void SetPreviewTile(Tile tile, bool showInterval = false)
        {
            if (tile == null)
            {
                FSLogger.ErrorC("current tile is null");
            }
            else
            {
                FSLogger.DebugC("currentTile = %s1", tile.ID);

                // Passing the same tile again changes nothing, so showInterval is ignored in that
                // case.
                if (currentPreviewTile != tile)
                {
                    currentPreviewTile = tile;
                    currentPreivewModel = PreloadParentTile(currentPreviewTile, showInterval);
                }
                FSLogger.DebugC("done");
            }
        }

        /// <summary>
        /// Scans the groups in order and roots the top-menu list on the first whose ClassID
        /// contains "topmenu", matched case-sensitively. The list is re-rooted only when that tile
        /// differs from the current one. Returns false, leaving the current top menu as it is, when
        /// no group matches.
        /// </summary>
        public bool SetTopMenuTile()
        {
            for (var i = 0; i < groups.Count; i++)
            {
                if (groups[i].Tile?.ClassID?.Contains("topmenu") == true)
                {
                    FSLogger.DebugC("ClassID  = %s1", groups[i].Tile.ClassID);
                    if (currentTopMenuTile != groups[i].Tile)
                    {
                        currentTopMenuTile = groups[i].Tile;
                        topMenuViewModel.SetRoot(currentTopMenuTile);
                    }
                    return true;
                }
            }
            return false;
        }

        public ListViewModel GetViewModel(SystemLayerType type)
        {
            switch (type)
            {
                case SystemLayerType.preview:
                    return currentPreivewModel;
                case SystemLayerType.topmenu:
                    return topMenuViewModel;
                default:
                    return null;
            }
        }

        private void DestroyPreviewModels(bool withCurrent = true)
        {
            if (withCurrent)
            {
                // Each model is removed from the observers before it is destroyed, and the cache
                // is emptied afterwards.
                foreach (var toDestroy in layerDic)
                {
                    edenModel.RemoveObserver(toDestroy.Value);
                    toDestroy.Value.Destroy();
                }
                layerDic.Clear();
            }
            else
            {
                // Keys are collected here and removed after the loop, not during enumeration; only
                // the entry for currentPreviewTile is kept.
                var toRemove = new List<Tile>();
                foreach (var checkedModel in layerDic)
                {
                    if (checkedModel.Key != currentPreviewTile)
                    {
                        toRemove.Add(checkedModel.Key);
                        edenModel.RemoveObserver(checkedModel.Value);
                        checkedModel.Value.Destroy();
                    }
                }
                foreach (var tile in toRemove)
                {
                    layerDic.Remove(tile);
                }
            }
        }

        public void OnDestroy()
        {
            topMenuViewModel.Clear();
            edenModel.RemoveObserver(topMenuViewModel);
            topMenuViewModel.Destroy();
            DestroyPreviewModels();
        }

        /// <summary>
        /// When withCurrent is false, the current preview tile and its model survive while every
        /// other cached model is destroyed; the default of true clears both fields and the whole
        /// cache.
        /// </summary>
        public void ClearPreviewModelData(bool withCurrent = true)
        {
            if (withCurrent)
            {
                currentPreviewTile = null;
                currentPreivewModel = null;
            }
            DestroyPreviewModels(withCurrent);
        }

        public Tile GetTile(SystemLayerType type)
        {
            switch (type)
            {
                case SystemLayerType.preview:
                    return currentPreviewTile;
                case SystemLayerType.topmenu:
                    return currentTopMenuTile;
                default:
                    return null;
            }
        }

        public Tile GetCurrentTile()
        {
            return null;
        }

        public void SyncViewModel()
        {
        }

        public void RemoveViewModel()
        {
        }

        /// <summary>
        /// Returns the index of the first group with an item whose refModel children include the
        /// tile, compared by reference, and only while that tile is visible. Otherwise it returns
        /// -1; for example, a tile found among the children of items[2][0] gives 2.
        /// </summary>
        public int FindTileGroupCount(Tile tile)
        {
            int index;
            for (index = 0; index < items.Count; index++)
            {
                for (var item = 0; item < items[index].Count; item++)
                {
                    var children = refModel.GetChildren(items[index][item].Tile);
                    for (var t = 0; children != null && t < children.Count
                        ; t++)
                    {
                        if (children[t] == tile && children[t].IsVisible())
                        {
                            FSLogger.DebugC("ref Item : %s1 == FocusTile: %s2, GroupCount : %d1"
                                , index, groups[index].Tile.ClassID, tile.ID);
                            return index;
                        }
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Sets the page model's SyncRange to syncRange, which is 1.
        /// </summary>
        public void CreateViewModel()
        {
            edenModel.SyncRange = syncRange;
        }
        public void Reset()
        {
            OnDataChanged();
        }
    }
}
