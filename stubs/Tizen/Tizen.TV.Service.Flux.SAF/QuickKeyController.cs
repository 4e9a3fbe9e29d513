// Stand-in for the SAF quick-key controller: keys a page does not use go to the TV's quick keys,
// written to standard error; the key counts as used.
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

        public bool ProcessKey(string keyName, uint time)
        {
            global::System.Console.Error.WriteLine("QUICKKEY: " + keyName);
            return true;
        }
    }
}
