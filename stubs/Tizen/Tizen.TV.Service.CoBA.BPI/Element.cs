// Stand-in for the CoBA business-plug-in interface's element of an entity and its menu items.
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class Element
    {
        public Element()
        {
        }

        /// <summary>An element of a component: Update fills its UIJson.</summary>
        public Element(Entity parent, string json = null)
        {
            Parent = parent;
            UIJson = json;
        }

        public Entity Parent { get; protected set; }

        public virtual void Update()
        {
        }

        public string ElementID { get; set; }
        public bool Focusable { get; set; }
        public string UIJson { get; set; }
        public List<MenuItem> Menu { get; set; }
    }

    public class MenuItem
    {
        public string ID { get; set; }
        /// <summary>An item is enabled unless its component switches it off.</summary>
        public bool Enable { get; set; } = true;
        public string Title { get; set; }
        public bool Visible { get; set; } = true;

        public virtual void Update()
        {
        }

        public virtual void OnSelected()
        {
        }
    }
}
