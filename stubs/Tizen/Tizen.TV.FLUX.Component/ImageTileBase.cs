// Stand-in for the TV UI framework's image tile base: a focusable tile with a main image and texts.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ImageTileBase : Component
    {
        public ImageTileBase(string presetName = null)
        {
            Preset = presetName;
            Focusable = true;
        }

        public string MainImageResourceURL { get; set; } = "";
        public string MainText { get; set; } = "";
        public string SubText { get; set; } = "";

        internal override string TreeText => MainText;
        internal override string TreeUrl => MainImageResourceURL;
    }
}
