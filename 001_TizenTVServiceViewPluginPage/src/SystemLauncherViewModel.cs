/*
 * Builds a one-group layout for a launcher. Each visible child of the root whose Type is
 * "HomeMenuView" is placed under a dummy group tile, which is created once in the constructor.
 * GenerateGroupsAndItems returns that single group together with the generated item lists.
 * GetTotalChildCount counts only the first item list.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class SystemLauncherViewModel : MultiLayerViewModel
    {
        private TileViewModel systemLauncherGroup = null;

        public SystemLauncherViewModel(NewPageModel model) : base(model)
        {
            KeepEmptyGroups = true;
            systemLauncherGroup = new TileViewModel(CreateDummyTile("systemLauncherGroup"));
        }

        /// <summary>
        /// Makes a placeholder tile marked Dummy and Visible, whose CurrentElement is built from
        /// two nulls; here it serves only as the launcher group's tile.
        /// </summary>
        Tile CreateDummyTile(string id)
        {
            Tile itemTile = new Tile()
            {
                Visible = true,
                LoadError = false,
                NoImage = false,
                ID = id,
                Dummy = true
            };
            itemTile.CurrentElement = new TileElement(null, null);

            return itemTile;
        }


        public override int GetTotalChildCount()
        {
            // Gives zero when there are no item lists or the first one is null; for example, items
            // [[a, b, c]] gives 3.
            return items.Count > 0 ? items[0]?.Count ?? 0 : 0;
        }
        protected override (List<TileViewModel> groups, List<List<TileViewModel>> items) GenerateGroupsAndItems()
        {
            var childrenTiles = GetVisibleChildren(root, true);
            var itemsCurrent = new List<List<TileViewModel>>();
            List<TileViewModel> groupCurrent = new List<TileViewModel>();
            // Logs the groups field as it stands before this call, not the group list being built
            // here.
            FSLogger.DebugC("%s1 after = %s2", LogTag, TileUtils.Describe(groups));

            var launcherTiles = new List<TileViewModel>();
            for (int i = 0; i < childrenTiles.Count; i++)
            {
                // Only children with this exact Type are kept, in their original order; every
                // other visible child is left out of the layout.
                if (childrenTiles[i].Type == "HomeMenuView")
                {
                    launcherTiles.Add(childrenTiles[i]);
                }
            }

            // The dummy group's ID is passed, and itemsCurrent is passed by ref so that
            // GenerateItems can fill it.
            GenerateItems(systemLauncherGroup.Tile.ID, launcherTiles, ref itemsCurrent);

            groupCurrent.Add(systemLauncherGroup);

            FSLogger.DebugC("%s1 after = %s2", LogTag, TileUtils.Describe(items));
            return (groupCurrent, itemsCurrent);
        }
    }
}
