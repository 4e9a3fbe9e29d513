/*
 * Holds a settable ready flag that Initialize clears, and reads the current voice-control language
 * through a short-lived VoiceControlClient session.
 */
using System;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System;
using Tizen.Uix.VoiceControl;
using Tizen.Applications;
using QuickLaunch.Config;

namespace QuickLaunch.Common
{
    class Voice : Singleton<Voice>
    {
        private const string VCONF_BIXBY_READY = "db/voice-app/activate_first_time";
        private const string VCONF_LANGUAGE    = "db/menu_widget/language";

        public bool IsBixbyReady { get; set; }

        public void Initialize()
        {
            IsBixbyReady = false;
        }

        /// <summary>
        /// Initializes the client only if it is neither Initialized nor Ready, reads
        /// CurrentLanguage, then deinitializes it, even when it was already running. On an
        /// exception it returns false with an empty language.
        /// </summary>
        private bool GetBixbyLanguage(out string curLanguage)
        {
            bool ret = false;
            curLanguage = "";
            try
            {
                if (VoiceControlClient.State != State.Initialized && VoiceControlClient.State != State.Ready)
                {
                    VoiceControlClient.Initialize();
                }
                curLanguage = VoiceControlClient.CurrentLanguage;
                VoiceControlClient.Deinitialize();
                Log.E("voice language ? " + curLanguage );
                ret = true;
            }
            catch (Exception ex)
            {
                Log.E("voice Fail: " + ex.Message);
            }
            return ret;
        }
    }
}
