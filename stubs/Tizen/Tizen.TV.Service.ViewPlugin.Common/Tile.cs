// Stand-in for the view-plug-in framework's tile: one node of the page model, made for an entity of the
// component tree, with its current element and its visibility.
using System;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class Tile
    {
        public Tile()
        {
        }

        public Tile(Entity entity)
        {
            ViewPluginEntity = entity;
            if (entity != null)
            {
                ID = entity.ID;
                ClassID = entity.ClassID;
                Type = entity.ClassID;
                InstanceID = entity.ID;
                Visible = entity.Visible;
            }
        }

        /// <summary>The entity the tile stands for.</summary>
        public Entity ViewPluginEntity { get; set; }
        public string ID { get; set; }
        public string ClassID { get; set; }
        public string InstanceID { get; set; }
        /// <summary>The view type the tile is drawn with.</summary>
        public string Type { get; set; }
        public bool Visible { get; set; }
        public bool LoadError { get; set; }
        public bool NoImage { get; set; }
        /// <summary>A tile made by a view model to group others; it has no entity.</summary>
        public bool Dummy { get; set; }
        public TileElement CurrentElement { get; set; }

        public bool IsVisible() => Visible;

        /// <summary>The tile came on screen: its entity is told.</summary>
        public void InvokeShow()
        {
            ViewPluginEntity?.OnShow();
        }

        /// <summary>A tile got the focus (the host keeps it as the page's focused tile).</summary>
        public static event Action<Tile> FocusGained;

        /// <summary>The tile got the focus: its entity is told, then the host.</summary>
        public void InvokeFocused()
        {
            ViewPluginEntity?.OnFocused();
            FocusGained?.Invoke(this);
        }

        public void InvokeUnfocused()
        {
            ViewPluginEntity?.OnUnfocused();
        }

        /// <summary>The tile went off screen: its entity is told.</summary>
        public void InvokeHide()
        {
            ViewPluginEntity?.OnHide();
        }
    }
}
