/*
 * Speaks text through a Tizen TTS client in screen-reader mode, following the accessibility TTS
 * vconf key. Init subscribes to changes of that key and calls Create, which builds and prepares a
 * client when TTS is on or tears the existing one down when it is off. Play speaks at once only
 * when the client is Ready and OnStateChanged has recorded readiness. Otherwise Play stores the
 * text in waitPlayText, and OnStateChanged plays it when the client reaches Ready. OnTerminate
 * releases the client and removes the key subscription.
 */
using System;
using Tizen.TV.System;
using Tizen.Uix.Tts;

namespace CSServiceProvider.Common
{
    public class TtsUtil
    {
        private TtsClient client = null;
        /// <summary>
        /// Holds only the latest text requested before the client was ready. A newer Play call
        /// overwrites it, and OnStateChanged clears it after speaking it.
        /// </summary>
        private string waitPlayText = string.Empty;
        private bool isTtsInit = false;   //Tts resource has been created
        /// <summary>
        /// Set to true only by OnStateChanged on a Ready state and reset to false by Create. Play
        /// needs both this flag and a Ready state before it speaks directly.
        /// </summary>
        private bool isReady = false;

        /// <summary>
        /// Created once when the class is first used and reached through Instance. Init must run
        /// first, because only Create sets isTtsInit, which Play requires.
        /// </summary>
        private static readonly TtsUtil instance = new TtsUtil();

        public static TtsUtil Instance
        {
            get
            {
                return instance;
            }
        }

        public void Init()
        {
            SPLog.Start();
            // Toggling the TTS setting runs Create again through OnTtsChanged, so the client
            // follows the setting while the app runs.
            Vconf.NotifyKeyChanged("db/setting/accessibility/tts", OnTtsChanged, IntPtr.Zero);
            Create();
        }

        public void Create()
        {
            SPLog.Start();
            try
            {
                // When TTS is off, this branch unhooks the handlers, then stops and unprepares or
                // only unprepares according to the client's state, disposes the client and nulls
                // it. isTtsInit is left as it was, but Play and ConcatTtsText also check IsTtsOn.
                if (!IsTtsOn())
                {
                    SPLog.Err("tts is off.");
                    if (this.client != null)
                    {
                        this.client.StateChanged -= new EventHandler<StateChangedEventArgs>(OnStateChanged);
                        this.client.ErrorOccurred -= new EventHandler<ErrorOccurredEventArgs>(OnErrorOccured);
                        if (this.client.CurrentState == State.Playing || this.client.CurrentState == State.Paused)
                        {
                            this.client.Stop();
                            this.client.Unprepare();
                        }
                        else if (this.client.CurrentState == State.Ready)
                        {
                            this.client.Unprepare();
                        }
                        this.client.Dispose();
                        this.client = null;
                    }
                    return;
                }

                // Readiness is reported later through the StateChanged event, so isReady starts
                // false until OnStateChanged sees Ready.
                this.client = new TtsClient();
                SPLog.Err($"isReady = {this.isReady},Current state = {this.client.CurrentState}");
                this.client.CurrentMode = Mode.ScreenReader;
                this.client.StateChanged += this.OnStateChanged;
                this.client.ErrorOccurred += this.OnErrorOccured;
                this.client.Prepare();
                this.isTtsInit = true;
                this.isReady = false;
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        private void OnTtsChanged(IntPtr node, IntPtr userData)
        {
            SPLog.Info($"");
            Create();
        }

        public void Play(string ttsText)
        {
            try
            {
                if (!IsTtsOn() || !this.isTtsInit)
                {
                    SPLog.Err($"tts is off.");
                    return;
                }
                if (string.IsNullOrEmpty(ttsText))
                {
                    SPLog.Err($"ttsText is empty.");
                    return;
                }

                SPLog.Info("Current state: " + this.client.CurrentState.ToString());
                // Moves the client toward Ready. A Created client is prepared, and a Playing or
                // Paused one is stopped, so the new text replaces the current speech.
                switch (this.client.CurrentState)
                {
                    case State.Created:
                        this.client.Prepare();
                        break;
                    case State.Playing:
                        this.client.Stop();
                        break;
                    case State.Paused:
                        this.client.Stop();
                        break;
                }
                SPLog.Err($"isReady = {this.isReady},Current state = {this.client.CurrentState}");
                // Example: if Play runs before OnStateChanged has seen Ready, isReady is false.
                // The text is then kept in waitPlayText and spoken by OnStateChanged once Ready
                // arrives; any earlier waiting text is lost.
                if (this.client.CurrentState == State.Ready && this.isReady)
                {
                    this.client.AddText(ttsText);
                    this.client.Play();
                }
                else
                {
                    SPLog.Err("CurrentState is not ready, need to wait");
                    waitPlayText = ttsText;
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        private void OnErrorOccured(object sender, ErrorOccurredEventArgs e)
        {
            SPLog.Info("Error occurred: " + e.ErrorMessage);
        }

        private void OnStateChanged(object sender, StateChangedEventArgs e)
        {
            try
            {
                SPLog.Info(String.Format("preState: {0}, curState: {1}", e.Previous, e.Current));
                if (client == null)
                {
                    SPLog.Err("Null client");
                    return;
                }

                SPLog.Err($"isReady = {this.isReady},Current state = {this.client.CurrentState}");
                // Checks the client's current state rather than e.Current. Any state other than
                // Ready clears isReady, so a later Play waits again.
                if (this.client.CurrentState == State.Ready)
                {
                    this.isReady = true;
                    // Text deferred by Play is spoken here and then cleared, so it is spoken only
                    // once.
                    if (!string.IsNullOrEmpty(waitPlayText)) {
                        this.client.AddText(waitPlayText);
                        this.client.Play();
                        waitPlayText = string.Empty;
                    }
                }
                else {
                    this.isReady = false;
                }
            }
            catch (Exception e1)
            {
                SPLog.All(e1.ToString());
            }
        }

        public bool IsTtsOn()
        {
            bool ttsOn = false;
            // The vconf key is read fresh on each call, so Create, Play and ConcatTtsText see the
            // setting as it is at that moment.
            Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            SPLog.Info("ttsOn: " + ttsOn.ToString());
            return ttsOn;
        }

        //release resoure when app destory
        public void OnTerminate()
        {
            SPLog.Info("");
            try
            {
                // Uses the same teardown sequence as the TTS-off branch of Create, then removes
                // the vconf subscription that Init registered.
                if (this.client != null)
                {
                    this.client.StateChanged -= new EventHandler<StateChangedEventArgs>(OnStateChanged);
                    this.client.ErrorOccurred -= new EventHandler<ErrorOccurredEventArgs>(OnErrorOccured);
                    if (this.client.CurrentState == State.Playing || this.client.CurrentState == State.Paused)
                    {
                        this.client.Stop();
                        this.client.Unprepare();
                    }
                    else if (this.client.CurrentState == State.Ready)
                    {
                        this.client.Unprepare();
                    }
                    this.client.Dispose();
                    this.client = null;

                    Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", OnTtsChanged);
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }

        //sourceText + subText
        public string ConcatTtsText(string sourceText, string subText, string segSymbol = ", ")
        {
            try
            {
                // Returns an empty string when TTS is off or was never initialized, so callers
                // that build speech text have nothing to speak.
                if (!IsTtsOn() || !this.isTtsInit)
                {
                    return "";
                }

                SPLog.Err("sourceText:" + sourceText);
                SPLog.Err("subText:" + subText);
                // Example: ("Channel 5", "Selected") gives "Channel 5, Selected", ("", "Selected")
                // gives "Selected", and two empty inputs give "".
                if (!string.IsNullOrEmpty(sourceText) && !string.IsNullOrEmpty(subText))
                {
                    return sourceText + segSymbol + subText;
                } 
                else if (string.IsNullOrEmpty(sourceText) && string.IsNullOrEmpty(subText))
                {
                    return string.Empty;
                }
                else if (string.IsNullOrEmpty(subText))
                {
                    return sourceText;
                }
                else
                {
                    return subText;
                }
            }
            catch (Exception e1)
            {
                SPLog.All(e1.ToString());
            }
            // Reached only after an exception, and returns sourceText unchanged.
            return sourceText;
        }
    }
}
