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
    }
}
