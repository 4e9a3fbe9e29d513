// Stand-in for the SAF event handler of the event mediator.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public delegate void _EventHandler(object data = null);
}
