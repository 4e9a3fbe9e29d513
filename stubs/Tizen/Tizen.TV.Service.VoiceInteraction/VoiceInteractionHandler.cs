// Stand-in for the voice interaction service's handler base: the service calls the overridden commands; the one listening handler is Current.
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.VoiceInteraction
{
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
