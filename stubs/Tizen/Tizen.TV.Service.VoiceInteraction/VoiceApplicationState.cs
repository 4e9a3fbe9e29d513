// Stand-in for the voice interaction service's application states.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public enum VoiceApplicationState
    {
        NONE,
        BACKGROUND,
        FULLSCREEN,
    }
}
