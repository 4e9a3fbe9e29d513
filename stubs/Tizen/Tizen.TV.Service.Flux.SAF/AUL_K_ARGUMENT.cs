// Stand-in for the SAF names of app launch arguments.
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.Flux.SAF
{
    public static class AUL_K_ARGUMENT
    {
        public const string K_RELOCATE_BELOW = "__K_RELOCATE_BELOW__";
        public const string K_SPLASH_SCREEN = "__K_SPLASH_SCREEN__";
    }
}
