// Stand-in for the TV UI framework's list base: a list of components that a bridge fills.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ListBase : Tizen.TV.FLUX.Component.Extension.NList
    {
        public ListBase(string presetName = null) : base(presetName)
        {
        }
    }
}
