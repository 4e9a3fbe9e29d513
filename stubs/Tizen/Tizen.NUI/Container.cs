// Stand-in for NUI's Container: holds child views in order.
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public abstract class Container : BaseHandle
    {
        public uint GetChildCount() => ChildCount;

        internal readonly List<View> children = new List<View>();

        public List<View> Children => children;

        public uint ChildCount => (uint)children.Count;

        public virtual void Add(View child)
        {
            if (child == null || child == this) return;
            child.Unparent();
            children.Add(child);
            child.parent = this;
        }

        public virtual void Remove(View child)
        {
            if (child == null) return;
            if (children.Remove(child)) child.parent = null;
        }

        public View GetChildAt(uint index) => index < children.Count ? children[(int)index] : null;
    }
}
