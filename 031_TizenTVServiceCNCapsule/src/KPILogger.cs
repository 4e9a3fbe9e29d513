/*
 * Builds KPI event strings for the voice assistant and hands them to the platform event logger.
 * Each method assembles a brace-wrapped list of key=value pairs separated by semicolons. Some
 * values are quoted strings and some are JSON text from LitJson, and every string ends with the
 * app version and a fixed voice_assistant field. The finished string is first written to the local
 * log through Logger.E. It is then passed to Tizen.TV.Logger.Logger.AddEventLogAsync with a fixed
 * category, event name and event code for each method. An exception from that call is caught and
 * logged, so a failed send never escapes to the caller.
 */
using System;
using System.Web;
using LitJson;

namespace Tizen.TV.Service.CNCapsule
{
    class KPILogger
    {
        public static readonly KPILogger Instance = new KPILogger();
        /// <summary>
        /// The outer string is not JSON itself; only selected_item holds JSON. For item "A" and
        /// time 3, selected_item is {"item":"A","time":3}, with time written as a number. nlu_req
        /// is inserted unquoted.
        /// </summary>
        public void SendLLMSelectEventAsync(string view, string nlu_req, string item, int time, string voice_indicator = null)
        {
            string eventStr = "{";
            eventStr += string.Format("nlu_req={0};", nlu_req.ToString());
            JsonData js = new JsonData();
            js["item"] = item;
            js["time"] = time;
            eventStr += string.Format("selected_item={0};", js.ToJson());
            // A null indicator is written as the bare word null and any other value in double
            // quotes, so an empty string still gives voice_indicator="";. A reader can tell an
            // absent indicator from an empty one.
            if (voice_indicator == null)
            {
                eventStr += "voice_indicator=null;";
            }
            else
            {
                eventStr += string.Format("voice_indicator=\"{0}\";", voice_indicator);
            }
            // view_type gets no trailing semicolon here because the appver step adds its own
            // leading one.
            eventStr += string.Format("view_type=\"{0}\"", view);
            eventStr += ";appver=" + Logger.version;
            eventStr += ";voice_assistant=org.tizen.voice-app";
            eventStr += "}";
            Logger.E(eventStr);
            try
            {
                // Uses the same category, event name and code as SendSelectEventAsync, so both
                // kinds of selection are logged as one event type.
                Tizen.TV.Logger.Logger.AddEventLogAsync("24_localservice", "VC_SELECT", "EV007_VC", eventStr, null, (IntPtr)0);
            }
            catch (Exception e)
            {
                Logger.E("Send Async kpi logger error [" + e.Message + "]");
            }
        }
        public void SendSelectEventAsync(string view, string view_session_id, string title, int row, int col, string play = null, string cp = null, string voice_indicator = null)
        {
            string eventStr = "{";
            eventStr += "session_id=\"" + view_session_id + "\";";

            JsonData js = new JsonData();
            js["action"] = play;
            // Title and cp are URL-encoded before going into the JSON, so a title "a b" is stored
            // as "a+b". Any quotes or semicolons in them are percent-encoded as well.
            js["title"] = HttpUtility.UrlEncode(title);
            js["cp"] = HttpUtility.UrlEncode(cp);
            js["row"] = row;
            js["colume"] = col;
            eventStr += string.Format("selected_item={0};", js.ToJson());

            if (voice_indicator == null)
            {
                eventStr += "voice_indicator=null;";
            }
            else
            {
                eventStr += string.Format("voice_indicator=\"{0}\";", voice_indicator);
            }
            eventStr += string.Format("view_type=\"{0}\"", view);
            eventStr += ";appver=" + Logger.version;
            eventStr += ";voice_assistant=org.tizen.voice-app";
            eventStr += "}";
            Logger.E(eventStr);
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogAsync("24_localservice", "VC_SELECT", "EV007_VC", eventStr, null, (IntPtr)0);
            }
            catch (Exception e)
            {
                Logger.E("Send Async kpi logger error [" + e.Message + "]");
            }
        }
        public void SendViewEntryAsync(string view, string view_session_id, string voice_indicator = null, string description = "", JsonData contents = null)
        {
            string eventStr = "{";
            eventStr += "session_id=\"" + view_session_id + "\";";
            if (voice_indicator == null)
            {
                eventStr += "voice_indicator=null;";
            }
            else
            {
                eventStr += string.Format("voice_indicator=\"{0}\";", voice_indicator);
            }
            // Unlike the select methods, view_type ends with a semicolon here because
            // capsule_respond follows it.
            eventStr += string.Format("view_type=\"{0}\";", view);
            JsonData js = new JsonData();
            // result_code is fixed to SUCCESS; the method has no failure variant.
            js["result_code"] = "SUCCESS";
            js["description"] = description;
            if(contents != null)
            {
                // contents is serialized first and stored as a string value. In the output it
                // therefore appears as an escaped JSON string inside capsule_respond, not as a
                // nested object.
                js["contents"] = contents.ToJson();
            }
            eventStr += string.Format("capsule_respond={0}", js.ToJson());
            eventStr += ";appver=" + Logger.version;
            eventStr += ";voice_assistant=org.tizen.voice-app";
            eventStr += "}";
            Logger.E(eventStr);
            try
            {
                Tizen.TV.Logger.Logger.AddEventLogAsync("24_localservice", "VC_VOICE_RESULT", "EV005_VC", eventStr, null, (IntPtr)0);
            }
            catch (Exception e)
            {
                Logger.E("Send Async kpi logger error [" + e.Message + "]");
            }
        }
        public void SendVoiceHintEventAsync(string session_id, JsonData hints)
        {
            // This try also covers building the string, so an exception while encoding the hints
            // is logged the same way as a send failure.
            try
            {
                // Hint1, Hint2, Hint3 and Utterance are replaced inside the caller's JsonData, so
                // after the call the caller's object holds the URL-encoded text. A missing key is
                // skipped, and any other key is serialized unencoded.
                if (hints.ContainsKey("Hint1"))
                {
                    hints["Hint1"] = HttpUtility.UrlEncode(hints["Hint1"].ToString());
                }
                if (hints.ContainsKey("Hint2"))
                {
                    hints["Hint2"] = HttpUtility.UrlEncode(hints["Hint2"].ToString());
                }
                if (hints.ContainsKey("Hint3"))
                {
                    hints["Hint3"] = HttpUtility.UrlEncode(hints["Hint3"].ToString());
                }
                if (hints.ContainsKey("Utterance"))
                {
                    hints["Utterance"] = HttpUtility.UrlEncode(hints["Utterance"].ToString());
                }
                string eventStr = "{";
                eventStr += "session_id=\"" + session_id + "\";";
                eventStr += "hints=" + hints.ToJson();
                eventStr += ";appver=" + Logger.version;
                eventStr += ";voice_assistant=org.tizen.voice-app";
                eventStr += "}";
                Logger.E(eventStr);
                Tizen.TV.Logger.Logger.AddEventLogAsync("24_localservice", "VC_VOICE_HINTS", "EV006_VC", eventStr, null, (IntPtr)0);
            }
            catch (Exception e)
            {
                Logger.E("Send Async kpi logger error [" + e.Message + "]");
            }
        }
    }
}
