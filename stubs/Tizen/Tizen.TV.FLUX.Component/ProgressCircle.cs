// Stand-in for the TV UI framework's circular progress.
namespace Tizen.TV.FLUX.Component
{
    public class ProgressCircle : Component
    {
        public float CurrentValue { get; set; }
        public string CurrentValueText { get; set; } = "";

        internal override string TreeText => CurrentValueText;

        public ProgressCircle(string preset = "")
        {
            Preset = preset;
        }
    }
}
