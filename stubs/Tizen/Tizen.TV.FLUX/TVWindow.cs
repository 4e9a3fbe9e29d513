// Stand-in for the TV window helper: key grabs are recorded in the log; every key already reaches
// this program's window in the stand-in host.
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    public enum TVKeyGrabModes
    {
        Topmost,
        Shared,
        SharedTopPosition,
        Exclusive,
        OverrideExclusive,
        TV_KEY_EXCLUSIVE_GRAB,
        TV_KEY_SHARED_GRAB,
        GrabKeyShare = Shared,
        TOPMOST = Topmost,
    }

    public static class TVWindow
    {
        public static bool GrabKey(Window window, string keyName, TVKeyGrabModes mode)
        {
            Log.Write("I", "TVWINDOW", "grab " + keyName + " " + mode);
            return true;
        }

        public static global::System.IntPtr GetWindowHandle(Window window) => global::System.IntPtr.Zero;

        /// <summary>The window's resource id: the device store's "window/resource_id".</summary>
        public static int GetResourceID(Window window) => DeviceStore.GetInt("window/resource_id");

        /// <summary>Keys still reach the window here; the request is logged.</summary>
        public static void IgnoreKeyEvent(Window window) => Log.Write("I", "TVWINDOW", "ignore key events");

        public static void ReceiveKeyEvent(Window window) => Log.Write("I", "TVWINDOW", "receive key events");
        public static UnitPosition GetWindowUnitPosition(Window window)
        {
            return new UnitPosition(0, 0);
        }

        public static UnitSize GetWindowUnitSize(Window window)
        {
            return new UnitSize(DisplayMetrics.Instance.PixelToUnit(window.WindowSize.Width), DisplayMetrics.Instance.PixelToUnit(window.WindowSize.Height));
        }

        public static bool UngrabKey(Window window, string keyName)
        {
            Log.Write("I", "TVWINDOW", "ungrab " + keyName);
            return true;
        }

        public static void GrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            foreach (var key in keys) GrabKey(window, key.Key, key.Value);
        }

        public static bool UnGrabKey(Window window, string keyName, TVKeyGrabModes mode) => UngrabKey(window, keyName);

        public static void UnGrabKeyList(Window window, List<KeyValuePair<string, TVKeyGrabModes>> keys)
        {
            foreach (var key in keys) UngrabKey(window, key.Key);
        }
    }
}
