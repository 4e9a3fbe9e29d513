/*
 * An ImageTileBottom with a default style whose Dispose logs the call and returns early if the
 * view is already disposed; otherwise it hands off to the base class.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingImageTileBottom : ImageTileBottom
    {
        public BillingImageTileBottom(string style = "C_ImageTileBottom_06")
          : base(style)
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Start();

            if (Disposed)
            {
                return;
            }

            base.Dispose(type);
        }
    }
}
