namespace Tizen.TV.Service.AppsTab.Widget
{
    /// <summary>
    /// The Brazil age-lock PIN request under its own command: the shared AppsTabPinPopup shows it
    /// and answers the caller.
    /// </summary>
    public class AppsTabBRPinPopupInfo : AppsTabWidgetInfo
    {
        private static AppsTabBRPinPopupInfo instance = new AppsTabBRPinPopupInfo();

        public static AppsTabBRPinPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabBRPinPopupInfo() : base()
        {
            ATWidgetLogger.Error("AppsTabBRPinPopupInfo");
            Command = "AppsTabBRPinPopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";
            OnShow += AppsTabPinPopup.Instance.Show;
            OnHide += AppsTabPinPopup.Instance.OnHide;
        }
    }
}
