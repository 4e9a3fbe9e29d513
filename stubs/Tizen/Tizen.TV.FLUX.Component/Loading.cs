// Stand-in for the TV UI framework's loading indicator: a view in the tree, nothing spins.
namespace Tizen.TV.FLUX.Component
{
    public class Loading : Component
    {
        public enum IndicatorSizeType
        {
            MiniSmallMedium,
            Small,
            Medium,
            Large,
        }

        public Loading(string preset = "C_Loading_01")
        {
            Preset = preset;
        }

        public IndicatorSizeType IndicatorSize { get; set; }
        public string Text1 { get; set; } = "";
        public string Text2 { get; set; } = "";

        internal override string TreeText => string.IsNullOrEmpty(Text1) ? null : Text1;
    }
}
