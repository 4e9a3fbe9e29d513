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
            Tizen.Applications.MainLoop.AddCommand("voice", Deliver);
        }

        /// <summary>
        /// A voice command from the input, to the listening handler: "voice search {json}" (the
        /// bundle's raw search term), "voice navigation MORE", "voice selection 2", "voice title
        /// text". The handler's answer is written to the log.
        /// </summary>
        private static void Deliver(string line)
        {
            VoiceInteractionHandler handler = Current;
            if (handler == null) return;
            int space = line.IndexOf(' ');
            string verb = space < 0 ? line : line.Substring(0, space);
            string arg = space < 0 ? "" : line.Substring(space + 1).Trim();
            bool handled = false;
            switch (verb)
            {
                case "search":
                    var bundle = new Bundle();
                    bundle.AddItem("raw", arg);
                    handled = handler.OnSearch(bundle);
                    break;
                case "navigation":
                    handled = global::System.Enum.TryParse(arg, out VoiceNavigation navigation) && handler.OnNavigation(navigation);
                    break;
                case "selection":
                    handled = int.TryParse(arg, out int index) && handler.OnSelection((VoiceSelection)index);
                    break;
                case "title":
                    handled = handler.OnTitleSelection(arg);
                    break;
            }
            Log.Write("I", "VOICE", verb + " " + (handled ? "handled" : "not handled"));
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
