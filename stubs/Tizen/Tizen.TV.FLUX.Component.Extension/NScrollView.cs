// Stand-in for the TV UI framework's NScrollView: a vertical scroll view of rows that a scroll-view bridge fills.
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.Extension
{
    public class NScrollView : NList
    {
        public NScrollView(string preset = "P_NScrollView_01") : base(preset)
        {
        }

        public event Action<object, IList<(int groupIndex, int itemIndex)>, IList<(int groupIndex, int itemIndex)>> ItemVisibilityChanged;
    }
}
