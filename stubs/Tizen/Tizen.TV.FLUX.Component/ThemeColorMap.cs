// Stand-in for the TV UI framework's theme colours of a component's parts: kept, not drawn.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class ThemeColor
    {
        public string ColorPreset { get; set; }
        public string ColorChip { get; set; }
    }

    public class ThemeColorMap
    {
        private readonly Dictionary<string, ThemeColor> parts = new Dictionary<string, ThemeColor>();

        public ThemeColor this[string part]
        {
            get
            {
                if (!parts.TryGetValue(part, out ThemeColor color)) parts[part] = color = new ThemeColor();
                return color;
            }
        }
    }
}
