// Stand-in for the TV UI framework's layout omission rules and item margins (no layout is done here).
namespace Tizen.TV.FLUX.Component
{
    public enum OmissionRules
    {
        OFF,
        ON,
        ORDER,
    }

    public class Margin
    {
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
    }
}
