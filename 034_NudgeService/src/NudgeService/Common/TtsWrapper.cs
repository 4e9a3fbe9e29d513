/*
 * Sends logging to Tizen's internal log under one tag. Wraps a single shared Tizen TTS client that
 * speaks only while the accessibility TTS setting is on. Also looks up localized strings and
 * checks setup-wizard type names. TtsWrapper.Instance is created once: Init prepares the client
 * and subscribes its events, Play passes text to Run, and Deinitialize releases the client, so
 * Play does nothing until Init has completed. Run and TtsStateChanged share strNeedRead: when the
 * client is not Ready, Run parks the text there, and TtsStateChanged speaks it once Ready arrives.
 * The chunking and truncation helpers share maxTextSize and replace its 1900 default with the
 * client's own limit the first time they find the client Ready.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;  
using System.Runtime.CompilerServices;
using Tizen;
using TextResources;

namespace NudgeService.Common
{
    public class Common_Log
    {
        public Common_Log() { }

        /// <summary>
        /// Tag attached to every Logger entry, so all messages from this service can be filtered
        /// together.
        /// </summary>
        public static readonly string LOG_TAG = "ACCOUNTNUDGE";
    }

    /// <summary>
    /// Each method forwards to InternalLog with the caller's file, member and line, which the C#
    /// caller-info attributes fill in at each call site, so callers pass only the text.
    /// </summary>
    public class Logger
    {
        public static void Debug(string text,
            [System.Runtime.CompilerServices.CallerFilePath]string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string member = "",
            [System.Runtime.CompilerServices.CallerLineNumber] int line = 0)
        {
            InternalLog.Debug(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Err(string text,
            [System.Runtime.CompilerServices.CallerFilePath]string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string member = "",
            [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, text, file, member, line);
        }

        public static void Info(string text,
            [System.Runtime.CompilerServices.CallerFilePath]string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string member = "",
            [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Info(Common_Log.LOG_TAG, text, file, member, line);
        }

        /// <summary>
        /// Writes at error level, not info, with a "[Start]" prefix; End does the same with
        /// "[End]", so both markers appear wherever error-level entries are kept.
        /// </summary>
        public static void Start(string text = "",
            [System.Runtime.CompilerServices.CallerFilePath]string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string member = "",
            [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, "[Start]" + text, file, member, line);
        }

        public static void End(string text = "",
            [System.Runtime.CompilerServices.CallerFilePath]string file = "",
            [System.Runtime.CompilerServices.CallerMemberName] string member = "",
            [System.Runtime.CompilerServices.CallerLineNumber]int line = 0)
        {
            InternalLog.Error(Common_Log.LOG_TAG, "[End]" + text, file, member, line);
        }
    }
    
    /// <summary>
    /// Play, Stop and Deinitialize first check that the TTS setting is on and that Init has
    /// completed; Init itself does its work only once.
    /// </summary>
    public class TtsWrapper
    {
        public static TtsWrapper Instance
        {
            get { return instance; }
        }
        private Tizen.Uix.Tts.TtsClient client = null;
        private string strNeedRead = null;
        /// <summary>
        /// Character limit used for splitting and truncation until the client reports its own; the
        /// value 1900 also serves as the "not yet queried" marker tested in getSplitStringArray and
        /// getMaxText.
        /// </summary>
        private uint maxTextSize = 1900;
        /// <summary>
        /// Set once Init has prepared the client; it gates Play, Stop and Deinitialize and keeps
        /// Init from subscribing the event handlers twice.
        /// </summary>
        private bool bTtsInit = false;
        
        private static readonly TtsWrapper instance = new TtsWrapper();

        /// <summary>
        /// A failing TtsClient constructor is only logged and leaves client null, and each method
        /// that uses the client then returns early. The setting watch is registered either way, so
        /// turning TTS on later reaches ttsChangedCallBack.
        /// </summary>
        public TtsWrapper()
        {
            Logger.Info("new TtsClient start");
            try
            {
                client = new Tizen.Uix.Tts.TtsClient();
            }
            catch (Exception e)
            {
                Logger.Info("new TtsClient error" + e);
            }
            Logger.Info("new TtsClient end");
            Tizen.TV.System.Vconf.NotifyKeyChanged("db/setting/accessibility/tts", new Tizen.TV.System.Vconf.VconfCallBack(this.ttsChangedCallBack), IntPtr.Zero);            
        }
        public uint GetMaxTextSize()
        { 
            return maxTextSize; 
        }
        /// <summary>
        /// Returns early when there is no client, when TTS is off, or when initialization has
        /// already happened; the log says "off" in that last case too. Otherwise it puts the client
        /// in screen-reader mode and subscribes both handlers before Prepare, so the Ready
        /// transition reaches TtsStateChanged.
        /// </summary>
        public void Init()
        {
            Logger.Info("@jdoe, init in~");
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }
            
            if(!isTtsOn() || bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }
            client.CurrentMode = Tizen.Uix.Tts.Mode.ScreenReader;

            client.StateChanged += TtsStateChanged;
            client.ErrorOccurred += ErrorOccuredChanged;
            
            client.Prepare();
            bTtsInit = true;
            Logger.Info("init out");
        }
        /// <summary>
        /// Runs when the TTS setting key changes. It rereads the key and calls Init only when TTS
        /// is now on and the wrapper is not yet initialized. Turning TTS off here does not release
        /// the client.
        /// </summary>
        private void ttsChangedCallBack(IntPtr node, IntPtr userData)
        { 
            Logger.Info("tts value changed");
            bool ttsOn = false;
            Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            if(ttsOn && !bTtsInit)
            {
                Init();
                bTtsInit = true;
            }
        }
        /// <summary>
        /// Splits text into pieces of maxTextSize - 100 characters. With the 1900 default,
        /// chunkSize is 1800, so a 4000-character string gives chunkCount (4000 + 1799) / 1800 = 3
        /// and pieces of 1800, 1800 and 400. The Select is lazy, so the Substring calls run while
        /// the caller enumerates.
        /// </summary>
        private bool getSplitStringArray(string longString, out IEnumerable<String> stringEnumable)
        {
            Logger.Info("");
            stringEnumable = null;
            if (client == null)
            {
                Logger.Err("tts client null");
                return false;
            }
            // Asks the client for its real limit only once; after that maxTextSize no longer
            // equals 1900, unless the client reports exactly 1900, in which case the query just
            // repeats.
            if (client.CurrentState == Tizen.Uix.Tts.State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }
            var chunkSize = (int)maxTextSize - 100;
            var chunkCount = (longString.Length + chunkSize - 1) / chunkSize;
            stringEnumable = Enumerable.Range(0, chunkCount).Select(i => longString.Substring(i * chunkSize, Math.Min(chunkSize, longString.Length - i * chunkSize)));
            return true;
        }

        /// <summary>
        /// Truncates to maxTextSize characters instead of splitting; for example, 2500 characters
        /// under the 1900 limit keeps the first 1900. Without a client it returns an empty string.
        /// </summary>
        private string getMaxText(string srcStr)
        {
            Logger.Info("getMaxText!");

            if (client == null)
            {
                Logger.Info("tts client null");
                return "";
            }
            if (client.CurrentState == Tizen.Uix.Tts.State.Ready && maxTextSize == 1900)
            {
                maxTextSize = client.MaxTextSize;
                Logger.Info("maxTextSize is : " + maxTextSize);
            }

            if (srcStr.Length > maxTextSize)
            {
                Logger.Info("contents length is too long");
                srcStr = srcStr.Substring(0, Convert.ToInt32(maxTextSize));
                Logger.Info("convert contents size is : " + srcStr.Length);
            }

            Logger.Info("src string length = " + srcStr.Length);
            return srcStr;
        }

        /// <summary>
        /// Removes the setting watch first, so a later toggle cannot call Init on a released
        /// client. Then, if TTS is on and initialized, it detaches the handlers, stops and
        /// unprepares the client according to its state, disposes it and clears the reference.
        /// </summary>
        public void Deinitialize()
        {
            Logger.Info("Deinitialize func in");
            Tizen.TV.System.Vconf.IgnoreKeyChanged("db/setting/accessibility/tts", new Tizen.TV.System.Vconf.VconfCallBack(this.ttsChangedCallBack));
            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("Tts is off");
                return;
            }
            if (client != null)
            {
                client.StateChanged -= TtsStateChanged;
                client.ErrorOccurred -= ErrorOccuredChanged;

                // Stop brings a playing or paused client back to Ready so it can be unprepared; a
                // client that is already Ready is only unprepared.
                if (client.CurrentState == Tizen.Uix.Tts.State.Playing || client.CurrentState == Tizen.Uix.Tts.State.Paused)
                {
                    client.Stop();
                    client.Unprepare();
                }
                if (client.CurrentState == Tizen.Uix.Tts.State.Ready)
                {
                    client.Unprepare();
                }
                client.Dispose();
                client = null;
            }

        }
        /// <summary>
        /// Reads the key again on every call, so each gate sees the current setting.
        /// </summary>
        private bool isTtsOn()
        {
            bool ttsOn = false;
            Tizen.TV.System.Vconf.GetBool("db/setting/accessibility/tts", out ttsOn);
            Logger.Info("ttsOn is : " + ttsOn);
            return ttsOn;
        }
        public void Stop()
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }

            if(!isTtsOn() || !bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }

            if (client.CurrentState == Tizen.Uix.Tts.State.Playing)
            {
                Logger.Info("stop playing tts");
                client.Stop();
                Logger.Info("current state = " + client.CurrentState);
            }
            else
            {
                Logger.Info("tts is not playing");
            }
        }

        /// <summary>
        /// Ignores null or empty text and does nothing unless TTS is on and Init has completed.
        /// flagHandleLongText chooses splitting over truncation, and ifContinue queues the text
        /// behind speech that is already playing instead of interrupting it.
        /// </summary>
        public void Play(string contents,bool flagHandleLongText = false,bool ifContinue = false)
        {
            if (string.IsNullOrEmpty(contents))
            {
                Logger.Info("tts text is null or empty, return");
                return;
            }
            Logger.Info(" contents.length:" + contents.Length);

            if (!isTtsOn() || !bTtsInit)
            {
                Logger.Info("ttsOn is turn off, do not play tts voice, return");
                return;
            }
            Run(contents, flagHandleLongText, ifContinue);
        }
        /// <summary>
        /// Created: Prepare is requested, and the text is parked in strNeedRead unless the client
        /// is already Ready afterwards. Playing without ifContinue, or Paused: speech is stopped
        /// and the new text is played in its place. Playing with ifContinue: the text is appended
        /// to the queue, and the method returns without calling Play because playback is already
        /// running.
        /// </summary>
        private void Run(string contents,bool flagHandlLongText = false,bool ifContinue = false)
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }

            Logger.Info("Contents.length : " + contents.Length + ",Contents : " + contents);
            Logger.Info("currentState: " + client.CurrentState);

            switch (client.CurrentState)
            {
                case Tizen.Uix.Tts.State.Created:
                    client.Prepare();
                    break;
                case Tizen.Uix.Tts.State.Playing:
                    Logger.Info("ifContinue22222:" + ifContinue);
                    if (!ifContinue)
                    {
                        client.Stop();
                    }
                    else
                    {
                        Logger.Info("");
                        if (flagHandlLongText)
                        {
                            Logger.Info("flagHandlLongText TRUE");
                            IEnumerable<String> splitString;
                            getSplitStringArray(contents, out splitString);
                            if (splitString != null)
                            {
                                foreach (var chunk in splitString)
                                {
                                    Logger.Info("---CHUNK[" + chunk + "]CHUNK---");
                                    client.AddText(chunk, null, 0, 0);
                                }
                            }
                            else
                            {
                                Logger.Err("splitString is null");
                            }
                        }
                        else
                        {
                            contents = getMaxText(contents);
                            client.AddText(contents, null, 0, 0);
                        }
                        return;
                    }
                    break;
                case Tizen.Uix.Tts.State.Paused:
                    client.Stop();
                    break;
            }

            Logger.Info("current state = " + client.CurrentState);

            // Any exception from the client calls is logged by its message only, and the text is
            // dropped.
            try
            {
                if (client.CurrentState == Tizen.Uix.Tts.State.Ready)
                {
                    if (flagHandlLongText)
                    {
                        IEnumerable<String> splitString;
                        getSplitStringArray(contents, out splitString);
                        foreach (var chunk in splitString)
                        {
                            Logger.Info("---CHUNK[" + chunk + "]CHUNK---");
                            client.AddText(chunk, null, 0, 0);
                        }
                    }
                    else
                    {
                        contents = getMaxText(contents);
                        client.AddText(contents, null, 0, 0);
                    }
                    client.Play();
                }
                else
                {
                    Logger.Info("CurrentState is not ready, need to wait state==ready");
                    // Stores the untruncated text and replaces any earlier pending text;
                    // TtsStateChanged truncates it with getMaxText, so parked text is never split
                    // into chunks.
                    strNeedRead = contents;
                }
            }
            catch (System.Exception e)
            {
                Logger.Info(e.Message);
            }
        }
        /// <summary>
        /// Speaks the parked text once the client reports Ready and clears strNeedRead so it is
        /// spoken only once. It tests client.CurrentState rather than e.Current.
        /// </summary>
        private void TtsStateChanged(object sender, Tizen.Uix.Tts.StateChangedEventArgs e)
        {
            if (client == null)
            {
                Logger.Info("tts client null");
                return;
            }

            Logger.Info("State Changed, Previous State: " + e.Previous + " /Current State: " + e.Current);
            if (client.CurrentState == Tizen.Uix.Tts.State.Ready)
            {
                if (!string.IsNullOrEmpty(strNeedRead))
                {
                    strNeedRead = getMaxText(strNeedRead);
                    client.AddText(strNeedRead, null, 0, 0);
                    strNeedRead = null;
                    client.Play();
                }
            }
            else
            {
                Logger.Info("");
            }
        }

        /// <summary>
        /// Errors are only logged; nothing is retried or reset here.
        /// </summary>
        private void ErrorOccuredChanged(object sender, Tizen.Uix.Tts.ErrorOccurredEventArgs e)
        {
            Logger.Info("error occurred, and error=" + e.ErrorMessage);
        }

    }
    public class ResourceText
    {
        /// <summary>
        /// Looks up a localized string by id, using the culture set by Util.InitMenuLanguage when
        /// none is passed. If the resource manager is missing or has no entry, it returns the id
        /// itself, so a missing translation shows the raw id.
        /// </summary>
        public static string R(string sid, CultureInfo cultureParam = null)
        {
            if (cultureParam == null)
            {
                cultureParam = TextResources.TextResources.Resources.Culture;
            }

            return TextResources.TextResources.Resources.ResourceManager?.GetString(sid, cultureParam) ?? sid;
        }
    }
    public static class WizardTypeMode
    {
        public static readonly string[] types = {"PNP_SETUP","INITIAL_SETUP","MOBILE_INITIAL_SETUP","SMARTHUB_SETUP","TV_SETUP", "TERMS_SETUP", "HOTPLUG_SETUP", "FULL_SSO_SETUP" };
        /// <summary>
        /// Exact, case-sensitive match against types; for example, "TV_SETUP" gives true and
        /// "tv_setup" gives false.
        /// </summary>
        public static bool IsBelong(string key)
        {
            Logger.Info(key);
            if (types.Contains(key))
            {
                return true;
            }
            return false;
        }
    }
}
