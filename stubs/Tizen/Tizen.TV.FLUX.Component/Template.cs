// Stand-in for the TV UI framework's screen template placed on a layer.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class Template : Component
    {
        public Template(Layer layer, string type)
        {
            Type = type;
            layer?.Add(this);
        }

        public string Type { get; }

        /// <summary>The layout of a named area of the template (made on first use).</summary>
        public Layout GetAreaLayout(string area)
        {
            if (FindChildByName(area) is Layout layout) return layout;
            layout = new Layout { Name = area, UnitSize = new UnitSize(0, 0) };
            Add(layout);
            return layout;
        }

        public void AddItem(string area, View item) => GetAreaLayout(area).Add(item);

        public void Update()
        {
        }
    }
}
