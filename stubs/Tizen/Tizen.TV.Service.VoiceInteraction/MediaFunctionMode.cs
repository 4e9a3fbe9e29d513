// Stand-in for the voice interaction service's screen fit modes.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public enum MediaFunctionMode
    {
        TOGGLE,
        MODE_MORE,
    }
}
