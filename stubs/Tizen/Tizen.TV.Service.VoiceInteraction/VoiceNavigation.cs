// Stand-in for the voice interaction service's navigation commands.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public enum VoiceNavigation
    {
        NONE,
        MORE,
        PREVIOUS,
        NEXT,
    }
}
