// Stand-in for the TV UI framework's frame animation image: its end actions.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class FrameImageBox : Component
    {
        public enum EndActions
        {
            Cancel,
            Stop,
            StopFinal,
        }
    }
}
