using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
//> Stand-in for the voice interaction service's application states.
    public enum VoiceApplicationState
    {
        NONE,
        BACKGROUND,
        FULLSCREEN,
    }

//> Stand-in for the voice interaction service's screen fit modes.
    public enum MediaFunctionMode
    {
        TOGGLE,
        MODE_MORE,
    }

//> Stand-in for the voice interaction service's navigation commands.
    public enum VoiceNavigation
    {
        NONE,
        MORE,
        PREVIOUS,
        NEXT,
    }

//> Stand-in for the voice interaction service's ordinal selections (the value is the 1-based position).
    public enum VoiceSelection
    {
        NONE,
        FIRST,
        SECOND,
        THIRD,
        FOURTH,
        FIFTH,
    }

//> Stand-in for the voice interaction service's search term fields.
    public enum VoiceSearchTermField
    {
        RAW,
        TITLE,
        GENRE,
    }

//> Stand-in for the voice interaction service's search term reader: a field is the bundle item of that name in lower case.
    public static class VoiceInteractionSearchTerm
    {
        public static string GetStringDataFromSearchTerm(Bundle bundle, VoiceSearchTermField field)
        {
            bundle.TryGetItem(field.ToString().ToLowerInvariant(), out string value);
            return value;
        }
    }

//> Stand-in for the voice interaction service's handler base: the service calls the overridden commands; the one listening handler is Current.
    public abstract class VoiceInteractionHandler
    {
        public static VoiceInteractionHandler Current { get; private set; }

        public void StartListeningVoiceInteractionAction()
        {
            Current = this;
            Log.Write("I", "VOICE", "listening");
        }

        public void StopListeningVoiceInteractionAction()
        {
            if (Current == this) Current = null;
        }

        protected virtual VoiceApplicationState AppState() => VoiceApplicationState.NONE;
        protected virtual bool OnTitleSelection(string title) => false;
        protected virtual bool OnSearch(Bundle bundle) => false;
        protected virtual bool OnDefaultSearch(Bundle bundle) => false;
        protected virtual bool OnChangeScreenFitMode(MediaFunctionMode value) => false;
        protected virtual bool OnNavigation(VoiceNavigation vn) => false;
        protected virtual bool OnSelection(VoiceSelection vs) => false;
    }
}
