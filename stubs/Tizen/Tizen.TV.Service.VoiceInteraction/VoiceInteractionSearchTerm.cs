// Stand-in for the voice interaction service's search term reader: a field is the bundle item of that name in lower case.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
    public static class VoiceInteractionSearchTerm
    {
        public static string GetStringDataFromSearchTerm(Bundle bundle, VoiceSearchTermField field)
        {
            bundle.TryGetItem(field.ToString().ToLowerInvariant(), out string value);
            return value;
        }
    }
}
