/*
 * A divider with the default style DividerH whose Dispose logs the call and returns early if the
 * divider is already disposed.
 */
using com.quavilor.tv.CSBilling.Core;
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingDivider : Divider
    {
        public BillingDivider(string style = "DividerH") : base(style)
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
