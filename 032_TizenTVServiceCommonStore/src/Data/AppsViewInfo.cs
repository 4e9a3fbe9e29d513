using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// What a page is opened with, or left with: the app or category it shows and the widget that
    /// had focus (with its group and item index in a list), so that going back restores it.
    /// </summary>
    public class AppsViewInfo
    {
        public string AppID;
        public string CategoryType;
        public string CategoryName;
        public string Title;
        public string FocusWidgetID;
        public FluxView FocusWidget;
        public int FocusWidgetGroupIndex;
        public int FocusWidgetItemIndex;
    }
}
