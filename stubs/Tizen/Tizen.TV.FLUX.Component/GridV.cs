// Stand-in for the TV UI framework's vertical grid: a list whose items move with Up/Down.
namespace Tizen.TV.FLUX.Component
{
    public class GridV : ListBase
    {
        public GridV(string preset = "P_GridV_01")
        {
            Preset = preset;
        }

        protected override bool Vertical => true;
    }
}
