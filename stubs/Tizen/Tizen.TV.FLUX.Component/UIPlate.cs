// Stand-in for the TV UI framework's plate behind an input field.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class UIPlate : Component
    {
    }
}
