using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// The list row shared by the setting and edit-mode rows. The scroll view asks it to show or
    /// hide the information of its items while it scrolls; it keeps that state for its items.
    /// </summary>
    public class CommonNListLayerView : NListBaseLayerView
    {
        /// <summary>True while the items' information is shown.</summary>
        public bool InformationShown { get; private set; } = true;

        public CommonNListLayerView(MultiLayerViewModel vm) : base(vm)
        {
        }

        public void ShowInformation(bool withAni)
        {
            FSLogger.DebugC("ShowInformation");
            InformationShown = true;
        }

        public void HideInformation(bool withAni)
        {
            FSLogger.DebugC("HideInformation");
            InformationShown = false;
        }
    }
}
