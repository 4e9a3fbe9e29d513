// Stand-in for the UI kit's rounded card: a component built from a registered card preset.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Flux.UIKit.ComponentEx
{
    public class RoundedCard : Component
    {
        public bool RoundCornerEnabled { get; set; }

        public RoundedCard(string preset, int type)
        {
            Preset = preset;
        }
    }
}
