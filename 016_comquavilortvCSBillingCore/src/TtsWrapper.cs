/*
 * Speaks text through one shared Tizen TTS client, but only while the accessibility TTS setting is
 * on. The constructor watches that setting, and OnTtsChanged calls Init when it turns on; Init
 * creates the client and InitTtsClient sets screen-reader mode, hooks events and calls Prepare.
 * Play checks the setting and init flag, then Run speaks at once if the client is Ready or parks
 * the text in waitPlayText, which OnStateChanged plays on reaching Ready. OnTerminate unhooks,
 * stops and unprepares as the state requires, then disposes the client.
 */
using System;
using Tizen.Uix.Tts;
using TextResources = BillingTextResources.TextResources;
using Tizen.TV.System;

namespace com.quavilor.tv.CSBilling.Core
{
    // Internal usage. If the enclosing class is public, it must be sealed.
    /**
    * @brief TtsWrapper Class provides the interface to call the Tts APIs.
    */
    public sealed class TtsWrapper
    {
        /// <summary>
        /// The static initializer runs the private constructor once, so the vconf subscription is
        /// registered once per process.
        /// </summary>
        private static readonly TtsWrapper instance = new TtsWrapper();

        public static TtsWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// maxTtsTextSize starts at 1900 and stays there until OnStateChanged copies
        /// client.MaxTextSize on the first Ready state.
        /// </summary>
        private TtsWrapper()
        {
            // Set a default value as same as in TfW's source code.
            maxTtsTextSize = 1900;
            // The subscription is removed only in OnTerminate; its handler only initializes and
            // never stops speech when the setting goes off, since Play rechecks the setting
            // itself.
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", OnTtsChanged, IntPtr.Zero);
        }

        private TtsClient client;
        private uint maxTtsTextSize;
        /// <summary>
        /// Holds one pending text that arrived while the client was not Ready; a later call
        /// replaces it, and OnStateChanged plays and clears it.
        /// </summary>
        private string waitPlayText;
        /// <summary>
        /// Becomes true only when Prepare returns without throwing; no code in this class sets it
        /// back to false.
        /// </summary>
        private bool isTtsInit = false;
        /**
        * @brief Obtains a TTS client
        */
        public void Init()
        {
            BillingLogger.Info("");
            try
            {
                // The client is created even when TTS is off, so later calls have an object;
                // preparing is skipped when the setting is off or already done.
                if (client == null)
                {
                    client = new TtsClient();
                }
                if (!IsTtsOn() || isTtsInit)
                {
                    BillingLogger.Info("No need to init");
                    return;
                }
                InitTtsClient();
            }
            catch (Exception e)
            {
                // Errors are logged and swallowed so a TTS failure does not propagate out of Init.
                BillingLogger.Err(e.Message);
                BillingLogger.Err(e.StackTrace);
            }
        }

        private void InitTtsClient()
        {
            if (client == null)
            {
                BillingLogger.Err("Null client");
                return;
            }

            try 
            { 
                // Handlers are attached before Prepare so the later change to Ready reaches
                // OnStateChanged; isTtsInit stays false if any step throws.
                client.CurrentMode = Mode.ScreenReader;
                client.StateChanged += OnStateChanged;
                client.ErrorOccurred += OnErrorOccured;
                client.Prepare();
                isTtsInit = true;
            }
            catch (Exception e)
            {
                BillingLogger.Info(" exception e = " + e);
            }
        }

        /**
        * @brief Initializes launch help guide text
        */
        private void InitLaunchGuideText()
        {
            waitPlayText = TextResources.Resources.TV_SID_BILLING_42682_MSG_1;
            waitPlayText += ", ";
            waitPlayText += TextResources.Resources.COM_TV_SID_VOICE_GUIDE_NOT_SUPPORTED;
            waitPlayText += " ";
            waitPlayText += TextResources.Resources.COM_TV_SID_PRESS_RETURN_PREVIOUS_SCREEN;
        }

        /**
        * @brief Terminates and Unprepares TTS
        */
        public void OnTerminate()
        {
            BillingLogger.Info("");
            try
            {
                Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", OnTtsChanged);
                if (client != null)
                {
                    client.StateChanged -= OnStateChanged;
                    client.ErrorOccurred -= OnErrorOccured;
                    // Playing or Paused clients are stopped before Unprepare, Ready ones are only
                    // unprepared, and Created ones go straight to Dispose.
                    if (client.CurrentState == State.Playing || client.CurrentState == State.Paused)
                    {
                        client.Stop();
                        client.Unprepare();
                    }
                    else if (client.CurrentState == State.Ready)
                    {
                        client.Unprepare();
                    }
                    client.Dispose();
                    // With client null, Run and InitTtsClient log and return instead of using a
                    // disposed object.
                    client = null;
                }
            }
            catch (Exception e)
            {
                BillingLogger.Info(" exception e = " + e);
            }
        }

        /**
        * @brief Checks whether TTS is currently turned on.
        *
        * @return TRUE if TTS is turned on. Otherwise, FALSE.
        *
        */
        private bool IsTtsOn()
        {
            bool enable = false;
            Vconf.GetBool("db/setting/accessibility/tts", out enable);
            BillingLogger.Info("Accessibility tts setting: " + enable.ToString());
            return enable;
        }

        /**
        * @brief Checks the limit of text size.
        *
        * @return Updated text
        *
        */
        private string GetMaxText(string text)
        {
            BillingLogger.Info("");
            // Truncates to the current limit: with the default 1900, a 2500-character text keeps
            // its first 1900 characters.
            if (text.Length > maxTtsTextSize)
            {
                BillingLogger.Info(string.Format("Text size exceed max: {0}, {1}", text.Length, maxTtsTextSize));
                text = text.Substring(0, Convert.ToInt32(maxTtsTextSize));
            }
            return text;
        }

        /**
         * @brief Plays a text through TTS.
         */
        public void Play(string text, bool ifContinue = false)
        {
            BillingLogger.Info(" ");
            if (string.IsNullOrEmpty(text))
            {
                BillingLogger.Err("Text is null or empty, return");
                return;
            }
            BillingLogger.Info("Text: " + text);

            if (!IsTtsOn() || !isTtsInit)
            {
                BillingLogger.Info("Tts is turn off, return");
                return;
            }

            Run(text, ifContinue);
        }

        private void Run(string text, bool ifContinue = false)
        {
            if (client == null)
            {
                BillingLogger.Err("Null client");
                return;
            }
            BillingLogger.Info("Current state: " + client.CurrentState.ToString());
            // Created: Prepare is called and, unless the state is Ready right after, the text is
            // parked below. Playing with ifContinue: the text is appended and playback goes on.
            // Playing otherwise, or Paused: Stop is called so the new text replaces what was
            // speaking.
            switch (client.CurrentState)
            {
                case State.Created:
                    client.Prepare();
                    break;
                case State.Playing:
                    BillingLogger.Info("IfContinue: " + ifContinue.ToString());
                    if(ifContinue == false)
                    {
                        client.Stop();
                    }
                    else
                    {
                        string maxText = GetMaxText(text);
                        client.AddText(maxText, null, 0, 0);
                        return ;
                    }
                    break;
                case State.Paused:
                    client.Stop();
                    break;
            }

            BillingLogger.Info("Current state = " + client.CurrentState.ToString());
            // Parked text is stored untruncated; OnStateChanged applies GetMaxText when it finally
            // plays it.
            if (client.CurrentState == State.Ready)
            {
                string maxText = GetMaxText(text);
                client.AddText(maxText, null, 0, 0);
                client.Play();
            }
            else
            {
                BillingLogger.Err("CurrentState is not ready, need to wait");
                waitPlayText = text;
            }
        }

        /**
         * @brief Called when VCONFKEY_SETAPPL_ACCESSIBILITY_TTS changed.
         */
        private void OnTtsChanged(IntPtr node, IntPtr userData)
        {
            BillingLogger.Info("");
            // Only the switch to on with no prior init does anything.
            if (IsTtsOn() && !isTtsInit)
            {
                Init();
            }
        }

        private void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            BillingLogger.Info(string.Format("State changed, previous state: {0}, current state: {1}", e.Previous, e.Current));
            if (client == null)
            {
                BillingLogger.Err("Null client");
                return;
            }

            // Ready follows Prepare and also a Stop, so parked text from Run plays on whichever
            // comes next; the size limit is refreshed each time.
            if (client.CurrentState == State.Ready)
            {
                maxTtsTextSize = client.MaxTextSize;
                if (!string.IsNullOrEmpty(waitPlayText))
                {
                    string maxText = GetMaxText(waitPlayText);
                    client.AddText(maxText, null, 0, 0);
                    client.Play();

                    waitPlayText = null;
                }
            }
        }
        private void OnErrorOccured(object sender, ErrorOccurredEventArgs e)
        {
            // Errors are only logged; the client state and pending text are left as they are.
            BillingLogger.Info("Error occurred: " + e.ErrorMessage);
        }
    }

}
