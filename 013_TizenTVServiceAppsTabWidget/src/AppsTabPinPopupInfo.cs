/*
 * Registers the PIN popup under the command "AppsTabPinPopupInfo" through a shared instance.
 * OnShow and OnHide are routed to the AppsTabPinPopup singleton's Show and OnHide.
 */
namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabPinPopupInfo : AppsTabWidgetInfo
    {

        private static AppsTabPinPopupInfo instance = new AppsTabPinPopupInfo();

        public static AppsTabPinPopupInfo GetInstance()
        {
            return instance;
        }

        public AppsTabPinPopupInfo() : base()
        {
            ATWidgetLogger.Error("AppsTabPinPopupInfo");
            Command = "AppsTabPinPopupInfo";
            Doxygen = "key: uiJson, value: {title, comp, number}";
            OnShow += AppsTabPinPopup.Instance.Show;
            OnHide += AppsTabPinPopup.Instance.OnHide;
        }
    }
}
