// Stand-in for the SAF view information given to a view plug-in: its navigation parameter.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class ViewInfo
    {
        public class NavigateViewInfo
        {
            public object Parameter { get; set; }
        }

        public NavigateViewInfo navigateViewInfo { get; } = new NavigateViewInfo();
    }
}
