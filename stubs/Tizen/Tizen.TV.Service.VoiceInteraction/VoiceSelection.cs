// Stand-in for the voice interaction service's ordinal selections (the value is the 1-based position).
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public enum VoiceSelection
    {
        NONE,
        FIRST,
        SECOND,
        THIRD,
        FOURTH,
        FIFTH,
    }
}
