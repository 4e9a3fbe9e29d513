/*
 * Keeps one shared instance that grabs the home key in shared mode and later releases it. Start
 * stores the window, and until it runs both TryRegisterHomeKey and UnregisterKey do nothing.
 * homeKeyRegistered lets the grab succeed at most once between releases.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Grabs the remote keys the home handles even while another app is in front: the home key
    /// once the home has resumed, released at exit.
    /// </summary>
    public class KeyRegistrant
    {
        private static KeyRegistrant instance = null;
        private Window window = null;
        private bool homeKeyRegistered = false;

        public static KeyRegistrant GetInstance()
        {
            if (instance == null)
            {
                instance = new KeyRegistrant();
            }
            return instance;
        }

        public void Start(Window window)
        {
            this.window = window;
        }

        public void TryRegisterHomeKey()
        {
            if (window == null || homeKeyRegistered)
            {
                return;
            }
            // Result blocks until the grab reports. A false outcome leaves the flag clear, so the
            // next call tries the grab again.
            homeKeyRegistered = KeyGrabUtilVd.Instance.SetGrabKeyListAsync(IntPtr.Zero, HomeKey(GrabModes.SHARED)).Result;
            FSLogger.InfoC($"Home key grab={(homeKeyRegistered ? 'T' : 'F')}");
        }

        private static List<KeyValuePair<string, GrabModes>> HomeKey(GrabModes mode)
        {
            return new List<KeyValuePair<string, GrabModes>>() { new KeyValuePair<string, GrabModes>("XF86Home", mode) };
        }

        public void UnregisterKey()
        {
            if (window != null && homeKeyRegistered)
            {
                // The release names the same key and mode as the grab. The flag is cleared without
                // waiting for the release to report.
                KeyGrabUtilVd.Instance.UnSetGrabKeyListAsync(IntPtr.Zero, HomeKey(GrabModes.SHARED));
                homeKeyRegistered = false;
            }
        }
    }
}
