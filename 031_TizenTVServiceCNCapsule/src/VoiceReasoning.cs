/*
 * Classifies a recognized utterance with a native prediction library and keeps the predicted
 * domain and goal in static properties for later checks. IntentClassify passes the text and the
 * resource paths to the native call, parses the returned JSON, and appends the suggested hints to
 * the caller's list. CheckSearchRules then tests the stored domain, and Clear resets it. All
 * callers share the stored results, so each check reflects the most recent classification.
 */
using System;
using System.Runtime.InteropServices;
using LitJson;
using Tizen.Applications;

namespace Tizen.TV.Service.CNCapsule
{
    public static class VoiceReasoning
    {
        public static readonly string BASE_PATH = "/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/tf/";
        public static readonly string HINTS_PATH = BASE_PATH + "hints.json";
        public static readonly string VOCAB_PATH = BASE_PATH + "vocab.txt";
        public static readonly string MODEL_PATH = BASE_PATH + "albert.tflite";
        public static readonly string CONF_PATH = BASE_PATH + "conf.json";

        /// <summary>
        /// Native entry point that returns a pointer to an ANSI JSON string, or a null pointer when
        /// it fails; the caller frees it.
        /// </summary>
        [DllImport("/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/lib/libhints-recommender-api.so")]
        internal static extern IntPtr prediction(string asr, string vocab_file, string model_file, string hints_file, string conf_file);

        public static string strActionByTF { get; set; }
        public static string strDomainByTF { get; set; }
        public static double dConfidence { get; set; }
        #region Intent Classify
        /// <summary>
        /// flag to search TF Hint Items
        /// </summary>
        public static bool IntentClassify(string strASR, JsonData items, string sessionId)
        {
            try
            {
                Logger.Log(strASR);
                // Results from a previous call are cleared first, so a call that yields no domain
                // leaves them empty rather than stale.
                strDomainByTF = "";
                strActionByTF = "";
                dConfidence = 0.0;

                bool bFlag = false;
                IntPtr ptr = prediction(strASR, VOCAB_PATH, MODEL_PATH, HINTS_PATH, CONF_PATH);
                if (ptr == IntPtr.Zero)
                {
                    Logger.Log("prediction return null pointer");
                    return false;
                }
                var result = Marshal.PtrToStringAnsi(ptr);
                Logger.Log(result);
                JsonData itemsObj = JsonMapper.ToObject(result);
                if (itemsObj != null)
                {
                    if (itemsObj.ContainsKey("Domain") && itemsObj.ContainsKey("Goal")
                        && itemsObj["Domain"].ToString().Length > 0
                        && itemsObj["Goal"].ToString().Length > 0)
                    {
                        strDomainByTF = itemsObj["Domain"].ToString();
                        strActionByTF = itemsObj["Goal"].ToString();

                        // Hints are added only when all three keys exist and Hint1 is non-empty.
                        // In that case all three strings are appended to items["list"], which the
                        // caller must supply, and the method returns true.
                        if (itemsObj.ContainsKey("Hint1") && itemsObj.ContainsKey("Hint2")
                           && itemsObj.ContainsKey("Hint3") && itemsObj["Hint1"].ToString().Length > 0)
                        {
                            string[] hints = { "Hint1", "Hint2", "Hint3" };
                            for (int i = 0; i < hints.Length; i++)
                            {
                                if (itemsObj[hints[i]].ToString().Length >= 0)
                                {
                                    JsonData item = new JsonData(itemsObj[hints[i]].ToString());
                                    items["list"].Add(item);

                                    bFlag = true;
                                }
                            }
                        }
                    }
                }
                // PtrToStringAnsi has already copied the text into a managed string, so the native
                // buffer can be released once it is parsed.
                Marshal.FreeHGlobal(ptr);
                Logger.Log("release unmanaged memory");

                // The full prediction is sent as a KPI event only when a session id is given.
                if (itemsObj != null && sessionId.Length > 0)
                {
                    KPILogger.Instance.SendVoiceHintEventAsync(sessionId, itemsObj);
                }
                return bFlag;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return false;
            }
        }
        #endregion
        #region Search
        /// <summary>
        /// Reads strDomainByTF as set by IntentClassify and returns true when it contains Search,
        /// FM, Chat or Music, compared case-sensitively. Before any IntentClassify or Clear the
        /// property is null, so the check throws and false is returned.
        /// </summary>
        public static bool CheckSearchRules()
        {
            bool bFlag = false;
            try
            {
                if (strDomainByTF.Contains("Search"))
                {
                    bFlag = true;
                }
                else if (strDomainByTF.Contains("FM"))
                {
                    bFlag = true;
                }
                else if (strDomainByTF.Contains("Chat"))
                {
                    bFlag = true;
                }
                else if(strDomainByTF.Contains("Music"))
                {
                    bFlag = true;
                }

                return bFlag;
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                return bFlag;
            }
        }
        #endregion
        public static void Clear()
        {
            strActionByTF = "";
            strDomainByTF = "";
            dConfidence = 0.0;
        }

    }
}
