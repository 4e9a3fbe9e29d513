// Stand-in for the view-plug-in framework's page model: the tree of tiles made for the entities of the
// component tree, told to the view models that observe it.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class NewPageModel
    {
        private static NewPageModel instance;

        private readonly List<PageViewModelBase> observers = new List<PageViewModelBase>();
        private readonly Dictionary<Entity, Tile> tiles = new Dictionary<Entity, Tile>();
        private readonly Dictionary<Tile, List<Tile>> children = new Dictionary<Tile, List<Tile>>();
        private readonly Dictionary<Tile, Tile> parents = new Dictionary<Tile, Tile>();

        public static NewPageModel GetInstance() => instance ??= new NewPageModel();

        /// <summary>How many rows the views load at once.</summary>
        public int SyncRange { get; set; }
        public bool UiUpdateEnabled { get; private set; }

        public void EnableUiUpdate()
        {
            UiUpdateEnabled = true;
        }

        public void AddObserver(PageViewModelBase viewModel)
        {
            if (viewModel != null && !observers.Contains(viewModel))
            {
                observers.Add(viewModel);
            }
        }

        public void RemoveObserver(PageViewModelBase viewModel)
        {
            observers.Remove(viewModel);
        }

        private void Notify(PageEventArgs.PageEventType type, Tile parent, Tile tile)
        {
            var args = new PageModelEventArgs(type, parent, tile);
            foreach (var observer in observers.ToArray())
            {
                observer.OnNotify(args);
            }
        }

        public Tile GetTile(Entity entity) => entity != null && tiles.TryGetValue(entity, out var tile) ? tile : null;

        public Entity GetEntity(Tile tile) => tile?.ViewPluginEntity;

        public IReadOnlyList<Tile> GetChildren(Tile tile)
        {
            return tile != null && children.TryGetValue(tile, out var list) ? list : new List<Tile>();
        }

        /// <summary>The tile's ancestor at the given depth below the top (0 is the top tile).</summary>
        public Tile GetParent(Tile tile, int depth)
        {
            var chain = new List<Tile>();
            for (var t = tile; t != null; t = parents.TryGetValue(t, out var p) ? p : null)
            {
                chain.Insert(0, t);
            }
            return depth >= 0 && depth < chain.Count ? chain[depth] : null;
        }

        /// <summary>The children of a tile in the order focus looks for them.</summary>
        public List<Tile> FindFocusPriorityChildList(Tile tile) => new List<Tile>(GetChildren(tile));

        /// <summary>Makes the tile of an entity under its parent's tile (no parent: a top tile).</summary>
        public Tile AddItem(Entity parent, Entity entity, bool tryNotify)
        {
            if (entity == null)
            {
                return null;
            }
            var tile = GetTile(entity);
            if (tile == null)
            {
                tile = new Tile(entity);
                tiles[entity] = tile;
            }
            Fill(tile, entity);
            var parentTile = GetTile(parent);
            if (parentTile != null)
            {
                if (!children.TryGetValue(parentTile, out var list))
                {
                    children[parentTile] = list = new List<Tile>();
                }
                if (!list.Contains(tile))
                {
                    list.Add(tile);
                }
                parents[tile] = parentTile;
            }
            if (tryNotify)
            {
                Notify(PageEventArgs.PageEventType.Added, parentTile, tile);
            }
            return tile;
        }

        public void AddItems(Entity parent, List<Entity> entities, bool tryNotify)
        {
            foreach (var entity in entities)
            {
                AddItem(parent, entity, false);
            }
            if (tryNotify)
            {
                Notify(PageEventArgs.PageEventType.Added, GetTile(parent), null);
            }
        }

        public void RemoveItem(Entity parent, Entity entity, bool tryNotify)
        {
            var tile = GetTile(entity);
            if (tile == null)
            {
                return;
            }
            tiles.Remove(entity);
            var parentTile = parents.TryGetValue(tile, out var p) ? p : GetTile(parent);
            if (parentTile != null && children.TryGetValue(parentTile, out var list))
            {
                list.Remove(tile);
            }
            parents.Remove(tile);
            if (tryNotify)
            {
                Notify(PageEventArgs.PageEventType.Remove, parentTile, tile);
            }
        }

        /// <summary>Reads the entity into its tile again.</summary>
        public void UpdateItem(Entity entity, bool tryNotify)
        {
            var tile = GetTile(entity);
            if (tile == null)
            {
                return;
            }
            Fill(tile, entity);
            if (tryNotify)
            {
                Notify(PageEventArgs.PageEventType.Update, parents.TryGetValue(tile, out var p) ? p : null, tile);
            }
        }

        /// <summary>Sets a tile's children to the given tiles, in their order.</summary>
        public void UpdateTileMap(Tile parent, List<Tile> childTiles)
        {
            if (parent == null)
            {
                return;
            }
            children[parent] = new List<Tile>(childTiles);
            foreach (var child in childTiles)
            {
                parents[child] = parent;
            }
        }

        public void TryNotifyDataChanged(Tile tile)
        {
            Notify(PageEventArgs.PageEventType.ModelChanged, tile, null);
        }

        /// <summary>Puts a child right after another (first when previous is null).</summary>
        public void MoveItem(Tile parent, Tile previous, Tile tile)
        {
            if (parent == null || !children.TryGetValue(parent, out var list) || !list.Contains(tile))
            {
                return;
            }
            int from = list.IndexOf(tile);
            list.Remove(tile);
            int to = previous == null ? 0 : list.IndexOf(previous) + 1;
            list.Insert(to, tile);
            parent.ViewPluginEntity?.OnMove(from, to);
            Notify(PageEventArgs.PageEventType.ModelChanged, parent, tile);
        }

        private static void Fill(Tile tile, Entity entity)
        {
            tile.Visible = entity.Visible;
            var element = entity.CurrentElement ?? (entity.ElementIndex >= 0 && entity.ElementIndex < entity.Elements.Length ? entity.Elements[entity.ElementIndex] : null);
            tile.CurrentElement = new TileElement(tile, element);
        }
    }
}
