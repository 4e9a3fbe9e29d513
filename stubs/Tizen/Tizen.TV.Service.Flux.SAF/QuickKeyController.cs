// Stand-in for the SAF quick-key controller: keys the search does not use go to the TV's quick keys, written to standard error.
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

        public void ProcessKey(string keyName, uint time)
        {
            global::System.Console.Error.WriteLine("QUICKKEY: " + keyName);
        }
    }
}
