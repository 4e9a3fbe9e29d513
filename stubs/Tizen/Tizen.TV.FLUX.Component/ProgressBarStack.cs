// Stand-in for the TV UI framework's stacked progress bar: keeps its range and value.
namespace Tizen.TV.FLUX.Component
{
    public class ProgressBarStack : Component
    {
        public ProgressBarStack(string preset)
        {
            Preset = preset;
        }

        public float MinValue { get; set; }
        public float MaxValue { get; set; }
        public float CurrentValue { get; set; }
    }
}
