// Stand-in for the TV UI framework's vertical list: Up/Down move between its items.
namespace Tizen.TV.FLUX.Component
{
    public class ListV : ListBase
    {
        public ListBase.ClippingArea ExpandingClippingArea { get; set; }

        public ListV(string preset = "P_ListV_01")
        {
            Preset = preset;
        }

        protected override bool Vertical => true;
    }
}
