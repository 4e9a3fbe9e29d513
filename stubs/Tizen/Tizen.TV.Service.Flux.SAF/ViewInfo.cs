// Stand-in for the SAF view information the router hands a view (or a view plug-in): the view
// navigated to, with its navigation parameter, and the view left.
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.Flux.SAF
{
    public class ViewInfo
    {
        public class NavigateViewInfo
        {
            public string ViewID { get; set; }
            public object Parameter { get; set; }
            public View ParentView { get; set; }
            public ViewType ViewType { get; set; }
            public bool IsDestroyView { get; set; }
            public string focusWidgetID { get; set; }
            public FluxView FocusWidget { get; set; }
        }

        public NavigateViewInfo navigateViewInfo { get; set; } = new NavigateViewInfo();
        public NavigateViewInfo currentViewInfo { get; set; } = new NavigateViewInfo();
    }
}
