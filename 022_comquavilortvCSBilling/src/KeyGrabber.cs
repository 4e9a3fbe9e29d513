/*
 * Grabs remote-control keys for the application window in share mode, through a single shared
 * instance. GrabNeedToBlockKeys is called during environment setup. The virtual pad pair grabs and
 * releases a separate key set, and the two must use the same key names and mode to undo each
 * other.
 */
using System;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.FLUX;

namespace com.quavilor.tv.CSBilling
{
    public sealed class KeyGrabber
    {
        public static KeyGrabber Instance => instance;
        private static readonly KeyGrabber instance = new KeyGrabber();
        public void GrabNeedToBlockKeys()
        {
            BillingLogger.Start();
            // Any exception is logged and swallowed. Keys listed after the failing call in this
            // block are then not grabbed.
            try
            {
                TVWindow.GrabKey(Window.Instance, "XF86Home", TVKeyGrabModes.GrabKeyShare);
                TVWindow.GrabKey(Window.Instance, "XF86Display", TVKeyGrabModes.GrabKeyShare);
                TVWindow.GrabKey(Window.Instance, "XF86KeyAmbientLong", TVKeyGrabModes.GrabKeyShare);
                TVWindow.GrabKey(Window.Instance, "XF86MultiView", TVKeyGrabModes.GrabKeyShare);
            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
        }

        public void GrabVirtualPadKeys()
        {
            BillingLogger.Start();
            try
            {
                TVWindow.GrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.GrabKeyShare);
                TVWindow.GrabKey(Window.Instance, "XF86NumberPad", TVKeyGrabModes.GrabKeyShare);
                TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.GrabKeyShare);
            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
        }

        public void UnGrabVirtualPadKeys()
        {
            BillingLogger.Start();
            try
            {
                // The release uses the same share mode as the grab in GrabVirtualPadKeys.
                TVWindow.UnGrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.GrabKeyShare);
                TVWindow.UnGrabKey(Window.Instance, "XF86NumberPad", TVKeyGrabModes.GrabKeyShare);
                TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.GrabKeyShare);
            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
        }
    }
}
