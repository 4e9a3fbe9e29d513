// Stand-in for the TV UI framework's recycler of item views.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class Recycler
    {
        public static Recycler Instance { get; } = new Recycler();

        public void ClearAll()
        {
        }
    }
}
