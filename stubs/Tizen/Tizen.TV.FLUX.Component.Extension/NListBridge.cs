// Stand-in for the TV UI framework's NList adapter base.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public abstract class NListBridge : Bridge
    {
    }
}
