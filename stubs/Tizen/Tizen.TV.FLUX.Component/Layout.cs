// Stand-in for the TV UI framework's Layout: a component that holds children; a child may be
// added and found by name through the indexer.
namespace Tizen.TV.FLUX.Component
{
    public class Layout : Component
    {
        public Layout() : this(LayoutTypes.LinearLayout)
        {
        }

        public Layout(LayoutTypes type)
        {
            Type = type;
        }

        public LayoutTypes Type { get; }

        public Tizen.NUI.BaseComponents.View this[string name]
        {
            get
            {
                foreach (var child in Children)
                {
                    if (child.Name == name) return child;
                }
                return null;
            }
            set
            {
                if (value == null) return;
                value.Name = name;
                Add(value);
            }
        }
    }
}
