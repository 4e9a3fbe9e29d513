// Stand-in for the TV UI framework's page header.
namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Holds the header's settings, and adds ComponentArea as a child when it is first read.
    /// </summary>
    public class Header : Component
    {
        private readonly Layout componentArea = new Layout(LayoutTypes.LinearLayout) { Name = "ComponentArea" };

        public string Text { get; set; } = "";
        public string MainIcon { get; set; } = "";
        public bool ExpandBgWidthToUIArea { get; set; }
        public Layout ComponentArea => componentArea.GetParent() == this ? componentArea : AddArea();

        private Layout AddArea()
        {
            Add(componentArea);
            return componentArea;
        }

        internal override string TreeText => Text;

        public Header(string preset = "")
        {
            Preset = preset;
        }
    }
}
