// Stand-in for the UI kit's card: a component built from a registered card preset (its element tree); its look only keeps what is set.
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.UIKit.ComponentEx
{
    public class Card : Component
    {
        public Card(string preset)
        {
            Preset = preset;
            PresetManager.Build(this, preset);
        }

        public bool StrokeEnabled { get; set; }
        public bool RoundCornerEnabled { get; set; }
        public bool CornerSquarenessEnabled { get; set; }
        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }
    }
}
