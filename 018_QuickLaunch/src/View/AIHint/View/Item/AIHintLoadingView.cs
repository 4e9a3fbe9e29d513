/*
 * A loading indicator in the C_Loading_01 style with a fixed 6 by 6 unit size.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using QuickLaunch.System;

namespace QuickLaunch.View.AIHint.View.Item
{
    class AIHintLoadingView : Loading
    {
        public AIHintLoadingView() : base("C_Loading_01")
        {
            UnitSize = new UnitSize(6, 6);
        }
    }
}
