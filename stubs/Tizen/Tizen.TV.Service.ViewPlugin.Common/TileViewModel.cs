// Stand-in for the view-plug-in framework's tile view model: the data a tile view is bound to.
using System.Collections.Generic;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class TileViewModel
    {
        public TileViewModel(Tile tile)
        {
            Tile = tile;
        }

        public Tile Tile { get; }
        public TileElement CurrentElement => Tile?.CurrentElement;
        /// <summary>The view type the tile is drawn with: its element's type ("type" of its UI JSON) where a view plug-in
        /// of that name is added, else the tile's.</summary>
        public virtual string Type => ViewPluginManager.GetInstance().Verification(CurrentElement?.Type) ? CurrentElement.Type : Tile?.Type;
        /// <summary>The view plug-in drawn for the tile.</summary>
        public object ViewPlugObj { get; set; }

        public bool HasMenuItem() => CurrentElement?.MenuData?.Count > 0;

        public virtual List<Tile> GetTiles() => new List<Tile> { Tile };
    }

    /// <summary>Several tiles shown as one entry (tiles moved together).</summary>
    public class MultiTileViewModel : TileViewModel
    {
        private readonly List<Tile> tiles;

        public MultiTileViewModel(List<Tile> tiles) : base(tiles.Count > 0 ? tiles[0] : null)
        {
            this.tiles = new List<Tile>(tiles);
        }

        public override string Type => "MultiTileView";

        public override List<Tile> GetTiles() => new List<Tile>(tiles);
    }
}
