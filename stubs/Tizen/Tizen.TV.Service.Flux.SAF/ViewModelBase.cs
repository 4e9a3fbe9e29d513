// Stand-in for the SAF view model base.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public class ViewModelBase
    {
        public ViewModelBase(object collection)
        {
        }
    }
}
