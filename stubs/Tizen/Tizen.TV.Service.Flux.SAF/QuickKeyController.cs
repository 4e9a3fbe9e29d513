// Stand-in for the SAF quick-key controller: keys a page does not use go to the TV's quick keys,
// written to standard error, and count as used; keys that move the focus, select or go back are not quick keys.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class QuickKeyController
    {
        public static QuickKeyController Instance { get; } = new QuickKeyController();

        public static void Init()
        {
        }

        private static readonly HashSet<string> NotQuickKeys = new HashSet<string> { "Up", "Down", "Left", "Right", "Return", "XF86Back" };

        public bool ProcessKey(string keyName, uint time)
        {
            if (NotQuickKeys.Contains(keyName)) return false;
            global::System.Console.Error.WriteLine("QUICKKEY: " + keyName);
            return true;
        }
    }
}
