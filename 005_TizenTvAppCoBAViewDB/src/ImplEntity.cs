using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// A node of ImplViewDB's tree: the BPI entity, its parent and children, its depth (the root is
    /// 1) and its DB row UID (-1 until the row is written).
    /// </summary>
    internal class ImplEntity
    {
        public Tizen.TV.Service.CoBA.BPI.Entity entity { get; set; }
        public ImplEntity Parent { get; set; }
        public List<ImplEntity> Children { get; set; }
        public int UID { get; set; } = -1;
        public int Depth { get; set; }

        /// <summary>
        /// True when other lies below this node (not when it is this node): up from other through
        /// Parent, or down through the children lists (a removed node's children have Parent cleared
        /// but stay in its list).
        /// </summary>
        public bool IsAncestorOf(ImplEntity other)
        {
            for (ImplEntity node = other?.Parent; node != null; node = node.Parent)
            {
                if (node == this) return true;
            }
            return Children != null && Children.Exists(c => c == other || c.IsAncestorOf(other));
        }
    }
}
