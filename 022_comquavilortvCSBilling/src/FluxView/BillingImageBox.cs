/*
 * An image box that holds a normal and a high-contrast image path and switches ResourceUrl between
 * them when "EVENT_HIGHCONTRAST_CHANGED" is raised. It subscribes in the constructor and
 * unsubscribes in Dispose.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingImageBox : ImageBox
    {
        private string resourceUrl = "";
        private string resourceHcUrl = "";

        public BillingImageBox()
        {
            EventMediator.On("EVENT_HIGHCONTRAST_CHANGED", new _EventHandler(OnHighContrastChanged));
            this.BackgroundColor = Color.Transparent;
            MinimumUnitSize = new UnitSize(1, 1);
        }

        public new void ImageUrl(string url = "", string hcUrl = "")
        {
            // An empty url clears the image but keeps the stored paths, so a later contrast change
            // can show the previous image again.
            if (url == "")
            {
                ResourceUrl = "";
                return;
            }

            resourceUrl = url;
            // Without a high-contrast path, the normal path serves both modes.
            resourceHcUrl = hcUrl != "" ? hcUrl : url;
            
            ResourceUrl = CommonReosurce.GetLocalImageResourceURL(TVStatusGetter.Instance.IsHighContrast ? resourceHcUrl : resourceUrl);
        }

        public void UpdateImageUrl(string newUrl)
        {
            // Clearing first makes the property change even when newUrl equals the current value.
            // The stored paths are not updated, so a later contrast change switches back to them.
            this.ResourceUrl = "";
            this.ResourceUrl = newUrl;
        }

        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info();

            if (Disposed)
            {
                return;
            }

            EventMediator.Remove("EVENT_HIGHCONTRAST_CHANGED", new _EventHandler(OnHighContrastChanged));
            base.Dispose(type);
        }

        public void OnHighContrastChanged(object obj)
        {
            BillingLogger.Info(" ");
            
            // Skips when there is nothing to switch (both paths equal, including both empty) or
            // when the path for the new mode is empty.
            if(resourceHcUrl == resourceUrl || (TVStatusGetter.Instance.IsHighContrast && resourceHcUrl == "") || (!TVStatusGetter.Instance.IsHighContrast && resourceUrl == ""))
            {
                return;
            }

            ResourceUrl = CommonReosurce.GetLocalImageResourceURL(TVStatusGetter.Instance.IsHighContrast ? resourceHcUrl : resourceUrl);
        }
    }
}
