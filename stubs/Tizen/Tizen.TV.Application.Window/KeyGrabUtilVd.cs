// Stand-in for the platform's key grab helper: grabs are written to the log; every key already
// reaches this program's window in the stand-in host.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Tizen.TV.Application.Window
{
    public class KeyGrabUtilVd
    {
        public static KeyGrabUtilVd Instance { get; } = new KeyGrabUtilVd();

        public Task<bool> SetGrabKeyListAsync(IntPtr window, List<KeyValuePair<string, GrabModes>> keys)
        {
            foreach (var key in keys) Log.Write("I", "TVWINDOW", "grab " + key.Key + " " + key.Value);
            return Task.FromResult(true);
        }

        public Task<bool> UnSetGrabKeyListAsync(IntPtr window, List<KeyValuePair<string, GrabModes>> keys)
        {
            foreach (var key in keys) Log.Write("I", "TVWINDOW", "ungrab " + key.Key);
            return Task.FromResult(true);
        }
    }
}
