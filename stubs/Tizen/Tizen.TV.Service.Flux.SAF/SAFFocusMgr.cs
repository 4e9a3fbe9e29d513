// Stand-in for the SAF focus manager: the view that has focus, and the one that had it when the app
// was deactivated.
using Tizen.TV.FLUX;
// Stand-in for the SAF focus manager: the view that has focus.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class SAFFocusMgr
    {
        private static readonly SAFFocusMgr instance = new SAFFocusMgr();

        public static SAFFocusMgr GetInstance() => instance;

        public FluxView GetFocus() => Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() as FluxView;

        public FluxView DeactiveFocusedView { get; set; }
    }
}
