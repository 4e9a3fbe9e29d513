// Stand-in for the SAF focus manager: sets and reads the focus through NUI's focus manager; a
// next-item rule is kept, not used (the stand-in moves focus in tree order).
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
// Stand-in for the SAF focus manager: the view that has focus, and the one that had it when the app
// was deactivated.
using Tizen.TV.FLUX;
// Stand-in for the SAF focus manager: the view that has focus.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class SAFFocusMgr
    {
        private static readonly SAFFocusMgr instance = new SAFFocusMgr();

        public static SAFFocusMgr GetInstance() => instance;

        public bool SetFocus(View view) => view != null && FocusManager.Instance.SetCurrentFocusView(view);

        public FluxView GetFocus() => FocusManager.Instance.GetCurrentFocusView() as FluxView;

        public void ClearFocus() => FocusManager.Instance.ClearFocus();

        public void SetNextItemRule(View from, View.FocusDirection direction, View to, bool both)
        {
        }

        public FluxView DeactiveFocusedView { get; set; }
    }
}
