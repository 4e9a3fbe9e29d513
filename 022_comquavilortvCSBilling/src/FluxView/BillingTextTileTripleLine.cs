/*
 * A FLUX triple-line text tile created with a default style and true as the second base argument,
 * logging when disposed.
 */
using log = com.quavilor.tv.CSBilling.Core.BillingLogger;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingTextTileTripleLine : TextTileTripleLine
    {
        public BillingTextTileTripleLine(string style = "C_TextTileTripleLine_01") : base(style, true)
        {
        }

        protected override void Dispose(DisposeTypes type)
        {
            log.Start();
            // Returns early on a second dispose so the base class is not disposed twice.
            if (this.Disposed)
            {
                return;
            }

            base.Dispose(type);
        }
    }
}
