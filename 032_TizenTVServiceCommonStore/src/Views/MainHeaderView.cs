/*
 * Creates the main page's header once, with the localized title and a fixed height, in the layout
 * given to the constructor. DestroyView disposes the header.
 */
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The title bar of the main page ("Apps").
    /// </summary>
    public class MainHeaderView
    {
        private readonly Layout parentLayout;
        private Header header = null;

        public MainHeaderView(Layout parentLayout)
        {
            this.parentLayout = parentLayout;
        }

        public void RenderView()
        {
            // A second RenderView does nothing. Because DestroyView nulls the header, a RenderView
            // after it builds a new header.
            if (header != null)
            {
                return;
            }
            header = new Header("C_Header_01")
            {
                Name = "MainView.Header",
                Text = StoreResources.GetText("COM_SID_HOME_CEFEB_APPS"),
                UnitSizeHeight = OSDDefines.MAIN_HEADER_H,
            };
            parentLayout?.Add(header);
        }

        public void DestroyView()
        {
            CommonFunctions.ComponentDispose(header);
            header = null;
        }
    }
}
