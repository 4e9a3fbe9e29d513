/*
 * Keeps one inner multi-layer list whose root follows the tile passed to SetCurrentTile, and
 * registers it as an observer of the page model at construction. Callers read that list back
 * through GetSettingListViewModel, whatever tile they pass. Model notifications go to the base
 * list first. A ModelChanged event is then raised again to this view model's own observers, with
 * no payload and -1 for both indices.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class SettingViewModel : ListViewModel
    {
        private readonly NewPageModel edenModel;
        private MultiLayerViewModel listVM;
        private Tile currentTile = null;

        public SettingViewModel(NewPageModel model) : base(model)
        {
            edenModel = model;
            listVM = new MultiLayerViewModel(model);
            edenModel.AddObserver(listVM);
        }

        public void SetCurrentTile(Tile tile)
        {
            if (tile == null)
            {
                FSLogger.ErrorC("current tile is null");
            }
            else
            {
                FSLogger.DebugC("currentTile = %s1", tile.ID);
                // The tiles are compared by reference, so passing the same tile again does not
                // re-root the inner list.
                if (currentTile != tile)
                {
                    currentTile = tile;

                    listVM.SetRoot(tile);
                }
                FSLogger.DebugC("done");
            }
        }

        public Tile GetCurrentTile()
        {
            // Reads the first group from the base list, so the result can differ from the tile
            // last given to SetCurrentTile; an empty group list gives null.
            var parentGroup = this.GetGroupList();
            if (parentGroup.Count > 0)
            {
                return parentGroup[0]?.Tile;
            }
            return null;
        }

        public void SyncViewModel()
        {
        }

        public MultiLayerViewModel GetSettingListViewModel(Tile parentTile)
        {
            return listVM;
        }

        public override void OnNotify(PageModelEventArgs args)
        {
            FSLogger.DebugC("%s1.OnNotify %s2", LogTag, args.ToString());

            base.OnNotify(args);

            switch (args.Type)
            {
                case PageEventArgs.PageEventType.ModelChanged:
                    Notify(new PageViewModelEventArgs(PageEventArgs.PageEventType.ModelChanged,
                        null, null, null, null, null, -1, -1));
                    break;
            }
        }

        public void Reset()
        {
            OnDataChanged();
        }
    }
}
