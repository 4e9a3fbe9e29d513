/*
 * Records Apps tab KPI events and passes them to Logger.AddEventLogAsync only when the
 * DB_SMARTHUB_TEARMS_AGREE vconf key reads 1 and AppsPPUtils reports the KPI service ready. A
 * static table, filled on the worker thread at construction, maps each event or page name to a
 * category code; unknown names are dropped. Each page's visit lives in a static JSON record:
 * EnterPage leaves the previous page and starts timing, LeavePageTemp adds elapsed seconds to
 * "du", and LeavePage flattens the description with BuildDes, sends it and drops the record.
 * AddEventLog queues its work on the worker thread; the page methods run on the caller's.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Text.Json;
using System.Globalization;
using Tizen.TV.Logger;
using Tizen.TV.Service.CoBA.Common;
using System.Text.Json.Nodes;

using Tizen.TV.Service.AppsCommon;

namespace Tizen.TV.Service.AppsTab.Widget
{
    public class AppsTabKPILogger
    {
        /// <summary>
        /// Maps each accepted event or page name to the category code sent with it; every sending
        /// method checks a name against these keys first, and the table stays empty until the
        /// queued InitEventList runs.
        /// </summary>
        private static Dictionary<string, string> eventItems_Tab = new Dictionary<string, string>();
        /// <summary>
        /// Per-page visit records keyed by page name, each holding startTime, endTime and the
        /// description object "d"; a null entry means the page is not currently being tracked.
        /// </summary>
        private static LitJson.JsonData pageKPIInfo_Tab = new LitJson.JsonData();
        public static string prePageName = "";
        /// <summary>
        /// Page most recently entered through EnterPage; EnterPageTemp, LeavePageTemp and LeavePage
        /// with no name all act on it.
        /// </summary>
        public static string curPageName = "";
        public static readonly string Page_NAME_APPS = "Apps";

        public static class LogID
        {
            public const string DELETE_APP = "LPDELETEAPP";
            public const string SETTINGS_LOCK = "SETTINGSLOCK";
        }

        /// <summary>
        /// Category to row index; GetRowIndex reads the index and GetRowPosition uses the entry
        /// count as the row total.
        /// </summary>
        public static Dictionary<string, int> kpiListIndexInfo = new Dictionary<string, int>();
        public static Dictionary<string, string> kpiListTitleInfo = new Dictionary<string, string>();
        public static Dictionary<string, bool> isNeedRowImpressionKPI = new Dictionary<string, bool>();
        public static string lastRowTitle = "";
        public static string lastRowIndex = "";
        public static string lastAppposition = "";
        public static string appid = "";
        public static string rowTitle = "";
        public static string appposition = "";
        /// <summary>
        /// Service name passed with every event sent from this class.
        /// </summary>
        private const string serviceName = "25_apps";

        private static bool bInited = false;

        /// <summary>
        /// Built eagerly by the type initializer, so the private constructor, and with it the
        /// queued table fill, runs once before Instance is first read.
        /// </summary>
        private static AppsTabKPILogger instance = new AppsTabKPILogger();

        public static AppsTabKPILogger Instance => instance;

        private AppsTabKPILogger()
        {
            Init();
        }

        /// <summary>
        /// Clears every table and resets page state before adding, since Dictionary.Add throws on a
        /// duplicate key and a second run would otherwise fail at its first entry.
        /// </summary>
        private void InitEventList()
        {
            eventItems_Tab.Clear();

            pageKPIInfo_Tab.Clear();

            kpiListIndexInfo.Clear();
            kpiListTitleInfo.Clear();

            curPageName = "";
            prePageName = "";
            appid = "";
            appposition = "";

            //Page
            eventItems_Tab.Add("P01_MAIN", "PG001");
            eventItems_Tab.Add("P02_SETTINGS", "PG002");
            eventItems_Tab.Add("P03_DETAIL", "PG003");
            eventItems_Tab.Add("P04_GROUPCONTENTS", "PG004");
            eventItems_Tab.Add("P05_GENRE", "PG005");
            eventItems_Tab.Add("P06_AUTOUPDATEFAIL", "PG006");
            eventItems_Tab.Add("P07_USBINSTALL", "PG007");
            eventItems_Tab.Add("P08_DELETEAPPS", "PG008");
            eventItems_Tab.Add("P09_LOCKUNLOCK", "PG009");
            eventItems_Tab.Add("P10_SSO", "PG010");
            eventItems_Tab.Add("P11_UPDATE", "PG011");
            eventItems_Tab.Add("P01_MAIN_ENTER", "PG101");

            //Event
            eventItems_Tab.Add("BIGBANNERCLICK", "EV001");
            eventItems_Tab.Add("APPLISTCLICK", "EV002");
            eventItems_Tab.Add("DOWNLOADEDAPPSCLICK", "EV003");
            eventItems_Tab.Add("GROUPCONTENTSCLICK", "EV004");
            eventItems_Tab.Add("CLOUDCONTENTSCLICK", "EV005");
            eventItems_Tab.Add("GENRECLICK", "EV006");
            eventItems_Tab.Add("SSOCLICK", "EV007");
            eventItems_Tab.Add("SERACHCLICK", "EV008");
            eventItems_Tab.Add("SETTINGSCLICK", "EV009");
            eventItems_Tab.Add("LONGPRESS", "EV010");
            eventItems_Tab.Add("LPADDTOHOME", "EV011");
            eventItems_Tab.Add("LPDELETEAPP", "EV012");
            eventItems_Tab.Add("LPREINSTALL", "EV013");
            eventItems_Tab.Add("LPVIEWDETAILS", "EV014");
            eventItems_Tab.Add("LPCANCEL", "EV015");
            eventItems_Tab.Add("SETTINGSAUTOUPDATE", "EV016");
            eventItems_Tab.Add("SETTINGSAPPCLICK", "EV017");
            eventItems_Tab.Add("SETTINGSADDTOHOME", "EV018");
            eventItems_Tab.Add("SETTINGSDELETE", "EV019");
            eventItems_Tab.Add("SETTINGSLOCK", "EV020");
            eventItems_Tab.Add("SETTINGSMOVE", "EV021");
            eventItems_Tab.Add("SETTINGSREINSTALL", "EV022");
            eventItems_Tab.Add("SETTINGSVIEWDETAILS", "EV023");
            eventItems_Tab.Add("DETAILPAGEINSTALL", "EV024");
            eventItems_Tab.Add("DETAILPAGECANCEL", "EV025");
            eventItems_Tab.Add("DETAILPAGEAPPOPEN", "EV026");
            eventItems_Tab.Add("DETAILPAGEADDTOHOME", "EV027");
            eventItems_Tab.Add("DETAILPAGERATING", "EV028");
            eventItems_Tab.Add("DETAILPAGEMORE", "EV029");
            eventItems_Tab.Add("DETAILSCREENSHOT", "EV030");
            eventItems_Tab.Add("DETAILRELATEDAPP", "EV031");
            eventItems_Tab.Add("GROUPAPPCLICK", "EV032");
            eventItems_Tab.Add("GENREAPPCLICK", "EV033");
            eventItems_Tab.Add("UPDATEDELETEAPPS", "EV034");
            eventItems_Tab.Add("UPDATECANCEL", "EV035");
            eventItems_Tab.Add("UPDATEDELETECANCEL", "EV036");
            eventItems_Tab.Add("INSTALLCHOOSEDEVICE", "EV037");
            eventItems_Tab.Add("INSTALLCANCEL", "EV038");
            eventItems_Tab.Add("DELETESELECTALL", "EV039");
            eventItems_Tab.Add("DELETEDELETE", "EV040");
            eventItems_Tab.Add("DELETECANCEL", "EV041");
            eventItems_Tab.Add("GENREFOCUSED", "EV042");
            eventItems_Tab.Add("MOREINFO_OK", "EV043");
            eventItems_Tab.Add("LOCKUNLOCKNUMBER", "EV044");
            eventItems_Tab.Add("LOCKUNLOCKCANCEL", "EV045");
            eventItems_Tab.Add("SSOSIGNIN", "EV046");
            eventItems_Tab.Add("SSOCANCEL", "EV047");
            eventItems_Tab.Add("UPDATE", "EV048");
            eventItems_Tab.Add("UPDATELATER", "EV049");
            eventItems_Tab.Add("SETTINGUPDATEALL", "EV050");
            eventItems_Tab.Add("SETTINGCOPYRIGHT", "EV051");
            eventItems_Tab.Add("PROMOTION_COUPON", "EV052");
            eventItems_Tab.Add("DOWNLOADEDAPP_OPTION", "EV053");
            eventItems_Tab.Add("CATEGORY_FOCUS", "EV054");
            eventItems_Tab.Add("APPSLOCK_AGE", "EV057");
            eventItems_Tab.Add("RECOMMENDED_IMPRESSION", "EV058");
            eventItems_Tab.Add("COUPON_IMPRESSION", "EV059");
            

            // Registers each page with a null record, meaning not tracked; EnterPage replaces it
            // with a new record on the first visit and LeavePage sets it back to null.
            pageKPIInfo_Tab["P01_MAIN"] = null;
            pageKPIInfo_Tab["P02_SETTINGS"] = null;
            pageKPIInfo_Tab["P03_DETAIL"] = null;
            pageKPIInfo_Tab["P04_GROUPCONTENTS"] = null;
            pageKPIInfo_Tab["P05_GENRE"] = null;
            pageKPIInfo_Tab["P06_AUTOUPDATEFAIL"] = null;
            pageKPIInfo_Tab["P07_USBINSTALL"] = null;
            pageKPIInfo_Tab["P08_DELETEAPPS"] = null;
            pageKPIInfo_Tab["P09_LOCKUNLOCK"] = null;
            pageKPIInfo_Tab["P10_SSO"] = null;
            pageKPIInfo_Tab["P11_UPDATE"] = null;
            pageKPIInfo_Tab["P01_MAIN_ENTER"] = null;

        }
        /// <summary>
        /// Queues InitEventList to the ATThreadManager worker thread instead of running it here, so
        /// right after construction the table can still be empty and calls made then fail their
        /// name check.
        /// </summary>
        private void Init()
        {
            if (!bInited)
            {
                WorkerTask task = new WorkerTask(o =>
                {
                    ATWidgetLogger.Error("KPI Init Start");

                    InitEventList();

                    bInited = true;

                    ATWidgetLogger.Error("End");

                    return null;
                });
                Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(task);
            }
            else
            {
                ATWidgetLogger.Info("It has been inited.");
            }


        }
        /// <summary>
        /// Queues the whole send onto the worker thread and returns at once, so failures show only
        /// in the log. An optional description is flattened by BuildDes, e.g.
        /// {"appid":"a","row":"2/5"} becomes "{appid=a;row=2/5}"; the event goes out only with
        /// DB_SMARTHUB_TEARMS_AGREE at 1 and a ready KPI service.
        /// </summary>
        public void AddEventLog(string eventName, JsonObject optionD = null)
        {
            WorkerTask task = new WorkerTask(o =>
            {
                ATWidgetLogger.Error("eventName = " + eventName);
                try
                {
                    if (!eventItems_Tab.ContainsKey(eventName))
                    {
                        ATWidgetLogger.Error("Logger instance is null or don't contain eventname key, Fail!");
                        return null;
                    }

                    var d = optionD != null ? BuildDes(optionD) : "";

                    // Both conditions are read at send time, so an event recorded before consent
                    // is given is dropped rather than held.
                    if (VconfWrapper.GetInt(ATWidgetCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1 && AppsPPUtils.Instance.IsKpiServiceReady())
                    {
                        ATWidgetLogger.Error($"AddEventLogAsync, sevice = {serviceName}, eventName = {eventName}, category = {eventItems_Tab[eventName]}, d = {d}");
                        Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems_Tab[eventName], d);
                    }
                }
                catch (Exception e)
                {
                    ATWidgetLogger.Error("Exception e = " + e.Message);
                }
                return null;

            });
            Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(task);
        }

        /// <summary>
        /// Sends one event right away on the calling thread without touching page records or
        /// timing; obj is converted from LitJson to System.Text.Json by serializing and reparsing,
        /// and nothing is sent when obj is null.
        /// </summary>
        public void EnterThePage(string eventName, LitJson.JsonData obj)
        {
            ATWidgetLogger.Error("Page : " + eventName);

            try
            {
                if (!eventItems_Tab.ContainsKey(eventName))
                {
                    ATWidgetLogger.Error("Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }

                if (obj != null)
                {
                    // The cast throws InvalidCastException when obj serializes to something other
                    // than a JSON object; the catch below logs it.
                    JsonObject options = (JsonObject)JsonNode.Parse(obj.ToJson());
                    var d = BuildDes(options);

                    if (VconfWrapper.GetInt(ATWidgetCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1 && AppsPPUtils.Instance.IsKpiServiceReady())
                    {
                        ATWidgetLogger.Error($"AddEventLogAsync, sevice = {serviceName}, eventName = {eventName}, category = {eventItems_Tab[eventName]}, d = {d}");
                        Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems_Tab[eventName], d);
                    }
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("exception : " + e.ToString());
            }
        }

        /// <summary>
        /// Moves tracking to page eventName: the current page is left, and its event sent, when the
        /// name changes or when the same page is re-entered with an appid different from the stored
        /// one, e.g. P03_DETAIL showing appid A entered again with appid B sends A's record and
        /// starts a fresh one. Re-entering with the same or no appid keeps the running record and
        /// only merges optionD into it.
        /// </summary>
        public void EnterPage(string eventName, LitJson.JsonData optionD = null)
        {
            ATWidgetLogger.Error("EnterPage, curPageName = " + curPageName + ", eventName = " + eventName);

                if (!eventItems_Tab.ContainsKey(eventName))
                {
                    ATWidgetLogger.Error("EnterPage, Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }

                // On the first call curPageName is empty, so LeavePage finds no such name and
                // sends nothing.
                if (curPageName != eventName)
                {
                    LeavePage(curPageName);
                }
                else if ((optionD != null) && (optionD.ContainsKey("appid")) && (pageKPIInfo_Tab[curPageName]?["d"]?.ContainsKey("appid") == true) && (optionD["appid"].ToString() != pageKPIInfo_Tab[curPageName]["d"]["appid"].ToString()))
                {
                    LeavePage(curPageName);
                }
                else
                {
                    ATWidgetLogger.Error("EnterPage, Same page name, Don't need send KPI event.");
                }
                
                //set page
                prePageName = curPageName;
                // Must be set before EnterPageTemp, which reads curPageName to decide which record
                // gets the start time.
                curPageName = eventName;

                // A record still present, as when the same page is re-entered without leaving,
                // keeps its start time and accumulated description.
                if (pageKPIInfo_Tab[eventName] == null)
                {
                    pageKPIInfo_Tab[eventName] = new LitJson.JsonData();
                    if (pageKPIInfo_Tab[eventName] != null)
                    {
                        // The description starts null; SetPageOptionD creates it when the first
                        // key arrives.
                        pageKPIInfo_Tab[eventName]["d"] = null;

                    ATWidgetLogger.Error("EnterPage 1");
                    EnterPageTemp();
                    }
                }
                // Merges optionD after timing starts; with a null optionD nothing is merged.
                SetPageOptionD(eventName, optionD);
               
        }

        /// <summary>
        /// Starts timing the visit to curPageName by storing whole UTC seconds as startTime and
        /// clearing endTime.
        /// </summary>
        public void EnterPageTemp()
        {
            ATWidgetLogger.Error("EnterPage temporarily,  curPageName = " + curPageName);

            try
            {
                var eventName = curPageName;

                LitJson.JsonData optionD = null;
                long timestamp = 0;
                if (VconfWrapper.GetInt(ATWidgetCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1 && AppsPPUtils.Instance.IsKpiServiceReady())
                {
                    DateTime date = DateTime.Now;
                    date = date.ToUniversalTime();
                    // Ticks are 100 ns units, so dividing by 10,000,000 gives whole seconds since
                    // 0001-01-01 UTC; 250,000,000 ticks is 25 s. Without consent or a ready
                    // service the start time is left unset.
                    timestamp = date.Ticks / TimeSpan.TicksPerSecond;
                }

                
                if (pageKPIInfo_Tab[eventName] != null)
                {
                    if (timestamp != 0)
                    {
                        pageKPIInfo_Tab[eventName]["startTime"] = timestamp;
                    }
                    else
                    {
                        // A null startTime makes LeavePageTemp skip the visit entirely, so no
                        // duration is added for it.
                        pageKPIInfo_Tab[eventName]["startTime"] = null;
                    }
                    ATWidgetLogger.Error("EnterPage, startTime = " + pageKPIInfo_Tab[eventName]["startTime"]);

                    pageKPIInfo_Tab[eventName]["endTime"] = null;

                    SetPageOptionD(eventName, optionD);
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Closes a page visit and sends its event: the empty default means the current page, a
        /// name that is unknown or has no record sends nothing, and otherwise the elapsed time is
        /// folded into the description before it is flattened and sent.
        /// </summary>
        public void LeavePage(string eventName = "")
        {
            try
            {
                ATWidgetLogger.Error("eventName = " + eventName);

                 if (eventName == "")
                 {
                    eventName = curPageName;
                 }


                if (!eventItems_Tab.ContainsKey(eventName) || (pageKPIInfo_Tab[eventName] == null))
                {
                    ATWidgetLogger.Error("Logger instance is null or don't contain eventname key, Fail!");
                    return;
                }

                // LeavePageTemp works on curPageName, not eventName, so the duration reaches this
                // record only when eventName is the current page; it must run before the
                // description is read so "du" includes this visit.
                LeavePageTemp();

                // The stored LitJson description is turned into a System.Text.Json object through
                // its JSON text for BuildDes; with no description the event carries an empty
                // string.
                var d = pageKPIInfo_Tab[eventName]["d"] != null ? BuildDes(JsonNode.Parse(pageKPIInfo_Tab[eventName]["d"].ToJson()).AsObject()) : "";

                if (VconfWrapper.GetInt(ATWidgetCommonDefine.DB_SMARTHUB_TEARMS_AGREE) == 1 && AppsPPUtils.Instance.IsKpiServiceReady())
                {
                    ATWidgetLogger.Error($"AddEventLogAsync, sevice = {serviceName}, eventName = {eventName}, category = {eventItems_Tab[eventName]}, description = {d}");
                    Tizen.TV.Logger.Logger.AddEventLogAsync(serviceName, eventName, eventItems_Tab[eventName], d);
                
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception e = " + e.Message);
            }
            // Reached after a send, a skipped send or a caught exception, but not after the early
            // return; the next EnterPage therefore starts a fresh record with "du" back at zero.
            pageKPIInfo_Tab[eventName] = null;
        }

        /// <summary>
        /// Adds the time since startTime to the running total in the current page's "du" and clears
        /// startTime, so a second call before the next EnterPageTemp adds nothing. Example: a "du"
        /// of "30" and 12 seconds since startTime give "42".
        /// </summary>
        public void LeavePageTemp()
        {
            ATWidgetLogger.Error("LeavePage temporarily,  curPageName = " + curPageName);

            try
            {
                string eventName = curPageName;

                long preDuration = 0;

                if (pageKPIInfo_Tab?[eventName]?["startTime"] != null)
                {
                    // Total duration
                    if (pageKPIInfo_Tab?[eventName]?["d"]?["du"] != null)
                    {
                        // A missing or non-numeric "du" leaves preDuration at 0, since TryParse
                        // sets its out value to 0 on failure.
                        long.TryParse(pageKPIInfo_Tab[eventName]["d"]["du"].ToString(), NumberStyles.Integer,
                                                  CultureInfo.InvariantCulture,
                                                  out preDuration);
                        ATWidgetLogger.Error("preDuration: " + preDuration);
                    }
                    else
                    {
                        ATWidgetLogger.Error("pageKPIInfo_Tab[eventName][\"d\"][\"du\"] is not exit");
                    }

                    //set End time
                    pageKPIInfo_Tab[eventName]["endTime"] = (DateTime.Now.ToUniversalTime()).Ticks / TimeSpan.TicksPerSecond;
                    ATWidgetLogger.Error("LeavePage temporarily, endTime = " + pageKPIInfo_Tab[eventName]["endTime"]);

                    // Both times are whole seconds, so a visit under one second counts as 0 or 1
                    // depending on where the second boundary falls.
                    long curDuration = (long)pageKPIInfo_Tab[eventName]["endTime"] - (long)pageKPIInfo_Tab[eventName]["startTime"];
                    LitJson.JsonData descObj = new LitJson.JsonData();
                     ATWidgetLogger.Error($"preDuration = {preDuration}, curDuration = {curDuration}");
                    // Stored as a string because SetPageOptionD reads its input as a
                    // string-to-string map.
                    descObj["du"] = (preDuration + curDuration).ToString();
                     ATWidgetLogger.Error($"descObj[\"du\"] = {descObj["du"]}");
                    SetPageOptionD(eventName, descObj);

                    ATWidgetLogger.Error("clear startTime");
                    pageKPIInfo_Tab[eventName]["startTime"] = null;

                }
                else
                {
                    ATWidgetLogger.Error("startTime is null, leavepage repeatedly");
                }
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// Formats a category's row as "index/total", where total is the number of categories in
        /// kpiListIndexInfo; with three categories and the category at index 2 this gives "2/3", an
        /// unknown category gives "0/3", and a null category gives an empty string.
        /// </summary>
        public string GetRowPosition(string category)
        {
            ATWidgetLogger.Error("");
            string row = "";
            if (category != null)
            {
                var rowIndex = GetRowIndex(category).ToString();
                var kpiListLength = kpiListIndexInfo.Count.ToString();

                row = rowIndex + "/" + kpiListLength;
            }

            return row;
        }

        public int GetRowIndex(string category)
        {
            ATWidgetLogger.Error("");
            var rowIndex = 0;
            try
            {
                // A missing category leaves rowIndex at 0; a null category throws
                // ArgumentNullException, which is caught, so 0 is returned there too.
                kpiListIndexInfo.TryGetValue(category, out rowIndex);
                ATWidgetLogger.Error("rowIndex = " + rowIndex);
            }
            catch (Exception e)
            {
                ATWidgetLogger.Error("exception : " + e.ToString());
            }

            return rowIndex;
        }

        public void Dispose()
        {
            ATWidgetLogger.Error("Dispose.");
        }

        /// <summary>
        /// Flattens a JSON object into the "{key=value;key=value}" form used as the event
        /// description: the object is reread as a string-to-string map, pairs are joined with ";"
        /// and every "&amp;" becomes "%26". Example: {"appid":"a&amp;b","du":"42"} gives
        /// "{appid=a%26b;du=42}"; an empty object gives "{}", while null input or any failure
        /// during conversion gives an empty string.
        /// </summary>
        private string BuildDes(JsonObject obj)
        {
            try
            {
                if (obj == null)
                {
                    return "";
                }

                string finalDes = "{";
                int count = 0;
                Dictionary<string, string> dict = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(AppsJsonNode.ToFullString(obj));

                if (dict != null)
                {
                    foreach (KeyValuePair<string, string> kvp in dict)
                    {
                        count++;

                        finalDes += kvp.Key;
                        finalDes += "=";
                        finalDes += kvp.Value;
                        // Puts ";" between pairs only, so no separator follows the last one.
                        if (count != dict.Count)
                        {
                            finalDes += ";";
                        }
                    }
                }
                 
                finalDes += "}";

                var regexfinalDes = Regex.Replace(finalDes, "&", "%26");
                ATWidgetLogger.Error("BuildDes, finalDes = " + regexfinalDes);
                return regexfinalDes;

            }
            catch (Exception ex)
            {
                ATWidgetLogger.Error("ex : " + ex.ToString());
                return "";
            }
            
        }

        /// <summary>
        /// Increments a click counter kept in AppsTabLocalStorage and returns the new value: with
        /// nothing stored it returns and saves 1, with "4" stored it returns and saves 5. A stored
        /// value that is not an integer makes int.Parse throw, and nothing here catches it.
        /// </summary>
        public static int GetCopyrightClickCnt()
        {
            string copyrightClickCnt = (string)AppsTabLocalStorage.Instance.GetItem("copyrightClickCnt");
            ATWidgetLogger.Error("copyrightClickCnt : " + copyrightClickCnt);
            int cnt = string.IsNullOrEmpty(copyrightClickCnt) ? 1 : (int.Parse(copyrightClickCnt, CultureInfo.InstalledUICulture) + 1);
            AppsTabLocalStorage.Instance.SetItem("copyrightClickCnt", cnt.ToString());
            ATWidgetLogger.Error("cnt : " + cnt.ToString());
            return cnt;
        }

        /// <summary>
        /// Same counting as GetCopyrightClickCnt under its own storage key, parsed with the
        /// invariant culture.
        /// </summary>
        public static int GetUpdateAllClickCnt()
        {
            string updateAllClickCnt = (string)AppsTabLocalStorage.Instance.GetItem("updateAllClickCnt");
            ATWidgetLogger.Error("updateAllClickCnt : " + updateAllClickCnt);
            int cnt = string.IsNullOrEmpty(updateAllClickCnt) ? 1 : (int.Parse(updateAllClickCnt, CultureInfo.InvariantCulture) + 1);
            AppsTabLocalStorage.Instance.SetItem("updateAllClickCnt", cnt.ToString());
            ATWidgetLogger.Error("cnt : " + cnt.ToString());
            return cnt;
        }

        /// <summary>
        /// Copies each entry of jsonObj into the page's description, overwriting keys already
        /// there, e.g. {appid:"A"} merged with {du:"42"} becomes {appid:"A",du:"42"}. Nothing
        /// happens when the page has no record, the name is unknown or jsonObj is null; the
        /// description object is created on first use.
        /// </summary>
        public static void SetPageOptionD(string pageName, LitJson.JsonData jsonObj = null)
        {
            ATWidgetLogger.Error("");
            if (pageKPIInfo_Tab[pageName] == null || !eventItems_Tab.ContainsKey(pageName) || jsonObj == null)
            {
                return;
            }

            if (pageKPIInfo_Tab[pageName]["d"] == null)
            {
                pageKPIInfo_Tab[pageName]["d"] = new LitJson.JsonData();
            }
            

            if (pageKPIInfo_Tab[pageName]["d"] != null)
            {
                Dictionary<string, string> dict = LitJson.JsonMapper.ToObject<Dictionary<string, string>>(jsonObj != null ? jsonObj.ToJson() : null);

                if (dict != null)
                {
                    foreach (KeyValuePair<string, string> kvp in dict)
                    {
                        ATWidgetLogger.Error("kvp.Key = " + kvp.Key + ", kvp.Value = " + kvp.Value);

                        pageKPIInfo_Tab[pageName]["d"][kvp.Key] = kvp.Value;
                    }
                }
            }
        }
    }
}
