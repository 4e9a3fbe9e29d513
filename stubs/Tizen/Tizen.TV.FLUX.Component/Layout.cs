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

        public Layout(string preset) : this()
        {
            Preset = preset;
        }

        public LayoutTypes Type { get; }

        /// <summary>Adds the child, as Add does.</summary>
        public void Attach(Tizen.NUI.BaseComponents.View child) => Add(child);

        public void Update() => UpdateLayout();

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
