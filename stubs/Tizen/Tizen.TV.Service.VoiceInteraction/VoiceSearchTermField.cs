// Stand-in for the voice interaction service's search term fields.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public enum VoiceSearchTermField
    {
        RAW,
        TITLE,
        GENRE,
    }
}
