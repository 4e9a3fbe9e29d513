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

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The layout kinds and aligns as the older API names them, through the Layout class
    /// (Layout.LayoutTypes.LinearVertical, Layout.Aligns.TopLeft), and the resize policies through
    /// LayoutItemParam; the values are the namespace's enums.</summary>
    public static class LayoutNestedNames
    {
        public sealed class LayoutTypeNames
        {
            public LayoutTypes LinearVertical => global::Tizen.TV.FLUX.Component.LayoutTypes.LinearVertical;
            public LayoutTypes LinearHorizontal => global::Tizen.TV.FLUX.Component.LayoutTypes.LinearHorizontal;
        }

        public sealed class AlignNames
        {
            public Aligns TopLeft => global::Tizen.TV.FLUX.Component.Aligns.TopLeft;
            public Aligns Left => global::Tizen.TV.FLUX.Component.Aligns.Left;
        }

        public sealed class ResizePolicyNames
        {
            public ResizePolicyTypes FillToParent => global::Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
            public ResizePolicyTypes Fixed => global::Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
        }

        extension(Layout)
        {
            public static LayoutTypeNames LayoutTypes => new LayoutTypeNames();
            public static AlignNames Aligns => new AlignNames();
        }

        extension(LayoutItemParam)
        {
            public static ResizePolicyNames ResizePolicyTypes => new ResizePolicyNames();
        }
    }
}
