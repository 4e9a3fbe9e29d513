/*
 * Collects KPI fields per category in memory and reports them to the TV event logger as a
 * "{key=value;...}" description string. Initialize gives every category a fresh dictionary stamped
 * with one shared session_id, and registers a vconf key listener when voice is ready. When the
 * listener sees the voice key code, a 10-second timer opens a window in which BixbyData accepts a
 * recognition result. That result is compared against hint texts set through SetDisplaySIDData,
 * and the best match is reported as an EV004 event using hint data stored earlier under EV003.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QuickLaunch.Data.KPI;
using System.Text.Json;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.FLUX;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.SourceList;
using Tizen.TV.System;
using Tizen.TV.Logger;
using Tizen.TV.UIFW.UIConfig;
using QuickLaunch.Common;
using Timer = Tizen.NUI.Timer;

namespace QuickLaunch.Kpi
{
    /// <summary>
    /// Category data lives in dataMap and is only usable after Initialize fills it; hintSIDList
    /// holds the currently displayed hint texts that voice results are scored against.
    /// </summary>
    class KPIDataLogger : Singleton<KPIDataLogger>
    {
        Dictionary<KPIDataConstants.KPIDataCategory, Dictionary<string, object>> dataMap = new Dictionary<KPIDataConstants.KPIDataCategory, Dictionary<string, object>>();
        Dictionary<int, string> hintSIDList = new Dictionary<int, string>();

        /// <summary>
        /// Doubles as the voice-window flag: it is non-null only between a voice key press and the
        /// first tick or handled result.
        /// </summary>
        Timer VoiceCheckTimer;
        /// <summary>
        /// Logger service name, formed from the TizenYear property with "_quicklaunch" appended.
        /// </summary>
        static readonly string SERVICE_NAME = Tizen.TV.Service.CoBA.Common.FSSystemProperty.TizenYear + "_quicklaunch";
        public const string KEY_CODE_VOICE = "224";

        public const string VCONF_REMOCON_KEY_EVENT_INFO = "memory/window_system/key_event_info";

        /// <summary>
        /// Stops and disposes a pending voice timer but leaves the field set and does not touch the
        /// vconf registration; Terminate handles that.
        /// </summary>
        public void OnTerminate()
        {
            Log.E($"OnTerminate");

            if (VoiceCheckTimer != null)
            {
                VoiceCheckTimer.Stop();
                VoiceCheckTimer.Tick -= OnVoiceCheckTImerTick;
                VoiceCheckTimer.Dispose();
            }
        }
        public void Initialize()
        {
            Log.E($"Initialize");
            // Clearing before InitDataMap discards values from a previous session, and
            // unregistering before registering keeps a repeated Initialize from adding the key
            // callback twice.
            ClearDataMap();
            InitDataMap();
            UnregisterCallback();
            RegisterCallback();
        }

        public void Terminate()
        {
            Log.E($"Terminate");
            UnregisterCallback();
        }

        public void SendKPIAsync(KPIDataConstants.KPIDataCategory category)
        {
            Log.E($"category : {category}");
            // The event name comes from the category-to-event map, and the description may be null
            // when GetData finds no data or key list.
            SendAsync(GetKPIDataEvent(category).ToString(), category.ToString(), GetData(category));
        }

        /// <summary>
        /// Sync-Add Log
        /// </summary>
        void SendSync(string eventName, string category, string description)
        {
            Log.I($"KPI Info: {SERVICE_NAME} {eventName} {category} {description}");
            // Logger failures are logged and swallowed so KPI reporting never propagates an
            // exception to the caller.
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogSync(SERVICE_NAME, eventName, category, description);
            }
            catch (Exception e)
            {
                Log.E("[Exception] KPI exception: " + e.Message);
            }
        }

        /// <summary>
        /// Async-Add Log
        /// </summary>
        void SendAsync(string eventName, string category, string description)
        {
            Log.I($"KPI Info: {SERVICE_NAME} {eventName} {category} {description}");
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogAsync(SERVICE_NAME, eventName, category, description);
            }
            catch (Exception e)
            {
                Log.E("[Exception] KPI exception: " + e.Message);
            }
        }

        void InitDataMap()
        {
            // One timestamp in Unix seconds is shared by every category, so all events sent in
            // this session carry the same session_id.
            ulong session_id = (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            foreach (KPIDataConstants.KPIDataCategory category in Enum.GetValues(typeof(KPIDataConstants.KPIDataCategory)))
            {
                dataMap[category] = new Dictionary<string, object>();
                SetData(category, "session_id", session_id);
            }
        }

        void ClearDataMap()
        {
            dataMap.Clear();
        }

        public void SetData(KPIDataConstants.KPIDataCategory category, string key, object value)
        {
            // Categories are created only by InitDataMap, so calls made before Initialize are
            // logged and dropped rather than creating a dictionary.
            if (!dataMap.TryGetValue(category, out var dataDic))
            {
                Log.E($"{category} something is wrong..");
                return;
            }
            Log.E($"{category} key : {key}, value : {value}");
            dataDic[key] = value;
        }

        string GetData(KPIDataConstants.KPIDataCategory category)
        {
            Log.E($"{category}");
            if (!dataMap.TryGetValue(category, out var dataDic))
            {
                Log.E($"{category} something is wrong..");
                return null;
            }
            // Only keys listed for the category in KPIDataCategoryToKeyListMap are emitted, in
            // that list's order; any other values stored in dataDic are ignored.
            if (!KPIDataConstants.KPIDataCategoryToKeyListMap.TryGetValue(category, out var keyList))
            {
                Log.E($"{category} is not defined to map..");
                return null;
            }

            // For keys [a, b, c] with a=1 and b unset, the result is "{a=1;b=-1;c=...}" when b is
            // an integer-type key, or "{a=1;b=;c=...}" otherwise.
            string description = string.Empty;
            int keyNumber = keyList.Count;
            int keyIteration = 0;
            foreach (var key in keyList)
            {
                keyIteration++;
                description += key;
                description += "=";
                if (!dataDic.TryGetValue(key, out var val))
                {
                    Log.E("!!! " + key + " is not set yet !!!");
                    if (KPIDataConstants.IntegerTypeKeyList.Contains(key))
                    {
                        // 정수형 데이터는 default -1로 SET함.
                        description += "-1";
                    }
                }
                else
                {
                    description += val;
                }

                // The separator is added after every key except the last, so no trailing ";"
                // appears.
                if (keyIteration < keyNumber)
                {
                    description += ";";
                }
            }
            description = "{" + description + "}";
            return description;
        }

        private KPIDataConstants.KPIDataEvent GetKPIDataEvent(KPIDataConstants.KPIDataCategory category)
        {
            // On a missing mapping, TryGetValue leaves dataEvent at the enum's default value,
            // which is still returned after the error log.
            if (!KPIDataConstants.KPICategoryToEventMap.TryGetValue(category, out var dataEvent))
            {
                Log.E($"{category} not define data event");
            }
            return dataEvent;
        }

        //voice
        public void ClearDisplaySIDData()
        {
            hintSIDList.Clear();
        }

        /// <summary>
        /// Overwrites any text already stored under the same key.
        /// </summary>
        public void SetDisplaySIDData(int key, string value)
        {
            hintSIDList[key] = value;
        }

        //key event 수신
        private void VconfKeyEventCallack(IntPtr node, IntPtr userData)
        {
            // Copies the native key node into a managed struct so vconf can read its string value.
            var changedNode = Marshal.PtrToStructure<VconfKeyNode>(node);
            string str = Tizen.TV.System.Vconf.KeynodeGetStr(ref changedNode);
            Log.I(str ?? "");

            // Substring match on the key event string; any other key is only logged.
            if (str.Contains(KEY_CODE_VOICE))
            {
                VoiceCheckTimerStart();
            }
        }

        private void VoiceCheckTimerStart()
        {
            Log.E($"VoiceCheckTimerStart");

            if (VoiceCheckTimer == null)
            {
                // The interval is in milliseconds, so the voice window lasts 10 seconds; the
                // existing instance is reused while it lives.
                VoiceCheckTimer = new Timer(10000);
                VoiceCheckTimer.Tick += OnVoiceCheckTImerTick;
            }
            if (VoiceCheckTimer == null)
            {
                Log.E($"VoiceCheckTimer : null");
                return;
            }
            // Stop before Start restarts the countdown, so each new voice key press extends the
            // window to a full 10 seconds.
            VoiceCheckTimer.Stop();
            VoiceCheckTimer.Start();
        }

        /// <summary>
        /// The first tick closes the window by disposing the timer and nulling the field, so the
        /// true return value does not lead to further ticks.
        /// </summary>
        private bool OnVoiceCheckTImerTick(object? source, Timer.TickEventArgs e)
        {
            Log.E($"OnExitTImerTick");
            StopVoiceCheckTimer();
            return true;
        }

        private void StopVoiceCheckTimer()
        {
            if (VoiceCheckTimer != null)
            {
                Log.E($"StopVoiceCheckTimer");
                VoiceCheckTimer.Stop();
                VoiceCheckTimer.Tick -= OnVoiceCheckTImerTick;
                VoiceCheckTimer.Dispose();
                VoiceCheckTimer = null;
            }
        }

        private void RegisterCallback()
        {
            try
            {
                // The key listener is installed only when voice is ready; UnregisterCallback
                // checks the same flag, so both sides stay matched while it does not change.
                if (Voice.GetInstance().IsBixbyReady)
                {
                    if (Tizen.TV.System.Vconf.NotifyKeyChanged(VCONF_REMOCON_KEY_EVENT_INFO, VconfKeyEventCallack, IntPtr.Zero) != 0)
                    {
                        Log.E($"Vconf Notifykey Error : " + VCONF_REMOCON_KEY_EVENT_INFO);
                    }
                }
            }
            catch (Exception e)
            {
                Log.E($"Fail to get vconf callback err : " + e.Message);
            }
        }

        private void UnregisterCallback()
        {
            try
            {
                if (Voice.GetInstance().IsBixbyReady)
                {
                    if (Tizen.TV.System.Vconf.IgnoreKeyChanged(VCONF_REMOCON_KEY_EVENT_INFO, VconfKeyEventCallack) != 0)
                    {
                        Log.E($"Vconf IgnoreKey Error : " + VCONF_REMOCON_KEY_EVENT_INFO);
                    }
                }
            }
            catch (Exception e)
            {
                Log.E($"Fail to ignore vconf callback err : " + e.Message);
            }
        }

        private void SendBixbySelectEvent(int nIndex, string score)
        {
            try
            {
                // EV003 holds the hint texts and types under "hint{n}" and "hint{n}_type"; those
                // values are copied into the EV004 event.
                if (!dataMap.TryGetValue(KPIDataConstants.KPIDataCategory.EV003, out var dataDic))
                {
                    Log.E($" something is wrong..");
                    return;
                }

                // nIndex is 1-based from BixbyData and -1 means no hint matched; a missing
                // "hint{n}" key throws KeyNotFoundException, which the catch below logs.
                if(nIndex != -1)
                {
                    SetData(KPIDataConstants.KPIDataCategory.EV004, "selected_hint", dataDic[$"hint{nIndex}"]);
                    // Stored as 0-based, so the first hint is position 0 and no match stays -1.
                    SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_position", nIndex - 1);
                    SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_type", dataDic[$"hint{nIndex}_type"]);
                }
                else
                {
                    SetData(KPIDataConstants.KPIDataCategory.EV004, "selected_hint", "");
                    SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_position", -1);
                    SetData(KPIDataConstants.KPIDataCategory.EV004, "hint_type", "");
                }
                SetData(KPIDataConstants.KPIDataCategory.EV004, "selected_type", 2);
                SetData(KPIDataConstants.KPIDataCategory.EV004, "bixby_score", score);
                SendKPIAsync(KPIDataConstants.KPIDataCategory.EV004);
            }
            catch (Exception e)
            {
                Log.E($"fail : " + e.Message);
            }
        }

        /// <summary>
        /// Word-level Jaccard similarity, |A∩B| / |A∪B| over space-separated tokens; Split always
        /// yields at least one token, so the union is never zero.
        /// </summary>
        private double CalculateJaccardScore(string hintText, string BixbyText)
        {
            var set = new HashSet<string>(hintText.Split(' '));
            var bset = new HashSet<string>(BixbyText.Split(' '));

            int intersection = set.Intersect(bset).Count();
            int union = set.Union(bset).Count();

            return (double)intersection / union;
        }

        /// <summary>
        /// bCharacter chooses distinct characters (spaces included) or space-separated words as the
        /// sets. Example "play music" vs "play video": words give 1/3 = 0.33; characters give 6
        /// shared out of 14 = 0.43.
        /// </summary>
        private double CalculateJaccardScore(string hintText, string BixbyText, bool bCharacter)
        {
            int intersection = 0;
            int union = 0;

            if(bCharacter)
            {
                var set = new HashSet<char>(hintText);
                var bset = new HashSet<char>(BixbyText);

                intersection = set.Intersect(bset).Count();
                union = set.Count + bset.Count - intersection;
            }
            else
            {
                var set = new HashSet<string>(hintText.Split(' '));
                var bset = new HashSet<string>(BixbyText.Split(' '));

                intersection = set.Intersect(bset).Count();
                union = set.Count + bset.Count - intersection;
            }
            
            // Rounded to two decimals, so scores differing only in the third decimal compare
            // equal.
            return Math.Round(union > 0 ? (double)intersection / union : 0, 2);
        }

        private static bool TryGetChild(JsonElement element, string name, out JsonElement child)
        {
            child = default;
            if (element.ValueKind != JsonValueKind.Object)
            {
                return false;
            }
            // Property names match case-insensitively and the first match wins; a JSON null value
            // counts as not found.
            foreach (var property in element.EnumerateObject())
            {
                if (string.Equals(property.Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    child = property.Value;
                    return child.ValueKind != JsonValueKind.Null;
                }
            }
            return false;
        }

        public void BixbyData(string value)
        {
            // Results arriving outside the voice window are ignored, since no hint was spoken for.
            if (VoiceCheckTimer == null)
            {
                Log.E($" not hint data ");
                return;
            }

            var options = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            JsonElement data = JsonSerializer.Deserialize<JsonElement>(value, options);

            // 1. dictation 있는지 확인하고 path 따라가기
            if (TryGetChild(data, "viv", out var viv) && TryGetChild(viv, "Asr2Response", out var asr2Response) && TryGetChild(asr2Response, "TranscriptionResult", out var transcriptionResult) && TryGetChild(transcriptionResult, "transcriptionCompleted", out var completed) && completed.ValueKind == JsonValueKind.True)
            {
                JsonElement transcription = transcriptionResult;
                if (TryGetChild(transcription, "formattedTranscription", out var formatted) && TryGetChild(formatted, "forClientDisplay", out var display))
                {
                    string text = TryGetChild(display, "text", out var textElement) && textElement.ValueKind == JsonValueKind.String ? textElement.GetString() : null;

                    Log.I(text ?? "");
                    // Empty or single-space text is not scored or reported, but the window still
                    // closes below.
                    if (!string.IsNullOrEmpty(text) && text != " ")
                    {
                        int index = -1;
                        double maxScore = 0;

                        int number = 1;
                        int keyNumber = hintSIDList.Count;
                        string score = string.Empty;
                        // index counts enumeration order starting at 1, not the dictionary key;
                        // with the strict ">" an earlier hint wins ties, and a zero score never
                        // counts as a match.
                        foreach (var item in hintSIDList)
                        {
                            Log.I($" {item.Key}, {item.Value}");
                            double cpScore1 = CalculateJaccardScore(item.Value, text, true);
                            double cpScore2 = CalculateJaccardScore(item.Value, text, false);

                            // The better of the character and word scores decides the match, while
                            // both raw scores go into bixby_score.
                            double cpScore = cpScore1 > cpScore2 ? cpScore1 : cpScore2;

                            if (cpScore > 0 && cpScore > maxScore)
                            {
                                index = number;
                                maxScore = cpScore;
                            }

                            // Builds "char-word" pairs joined by "|", one per hint, for example
                            // "0.43-0.33|0-0" for two hints.
                            score += cpScore1.ToString() + "-" + cpScore2.ToString();
                            if (number < keyNumber)
                            {
                                score += "|";
                            }
                            number++;
                        }
                        Log.I($" index:{index}, maxScore:{maxScore}, bixby_score:{score}");
                        SendBixbySelectEvent(index, score);
                    }
                    // Closing the window here means only the first completed display text after a
                    // key press is reported.
                    StopVoiceCheckTimer();
                }
            }
        }
    }
}
