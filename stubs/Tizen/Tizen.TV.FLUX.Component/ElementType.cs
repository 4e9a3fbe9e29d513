// Stand-in for the TV UI framework's names of a component's parts.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public enum ElementType
    {
        ComponentArea,
        MainImage,
        MainText,
        SubText,
        SubText1,
    }
}
