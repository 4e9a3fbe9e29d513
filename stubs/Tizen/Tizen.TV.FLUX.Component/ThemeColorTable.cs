// Stand-in for the TV UI framework's theme colors of a component: a color chip or preset by part name.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ThemeColorTable
    {
        public class ColorItem
        {
            public string ColorChip { get; set; }
            public string ColorPreset { get; set; }
        }

        private readonly Dictionary<string, ColorItem> items = new Dictionary<string, ColorItem>();

        public ColorItem this[string name]
        {
            get
            {
                if (!items.TryGetValue(name, out ColorItem item)) items[name] = item = new ColorItem();
                return item;
            }
        }
    }
}
