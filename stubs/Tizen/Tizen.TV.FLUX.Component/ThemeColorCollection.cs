// Stand-in for the TV UI framework's theme colours of a component: each named colour keeps the chip
// or preset set on it; nothing is drawn.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class ThemeColorItem
    {
        public string ColorChip { get; set; }
        public string ColorPreset { get; set; }
    }

    public class ThemeColorCollection
    {
        private readonly Dictionary<string, ThemeColorItem> items = new Dictionary<string, ThemeColorItem>();

        public ThemeColorItem this[string name]
        {
            get
            {
                if (!items.TryGetValue(name, out var item)) items[name] = item = new ThemeColorItem();
                return item;
            }
        }
    }
}
