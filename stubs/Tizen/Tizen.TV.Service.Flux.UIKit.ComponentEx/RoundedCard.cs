// Stand-in for the UI kit's rounded card: a component built from a registered card preset (its element tree).
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.UIKit.ComponentEx
{
    public class RoundedCard : Component
    {
        public bool RoundCornerEnabled { get; set; }

        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }

        public RoundedCard(string preset, int type)
        {
            Preset = preset;
            PresetManager.Build(this, preset);
        }

        public RoundedCard(string preset) : this(preset, 0)
        {
        }
    }
}
