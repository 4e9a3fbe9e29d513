/*
 * Loads a JSON hint file from the app's resource folder once, keeps one AppTabData per category
 * from its AppDetailList array, and fills a single temporary tab entry from its TemporaryTab
 * object. GetAppData drives the load and calls the two parsers. GetAppDataFromCategory then
 * answers lookups from the dictionary they filled. All state lives in the shared instance, and the
 * file is read again only while reading or parsing it keeps failing.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;
using LitJson;
using Tizen.TV.System;

namespace Tizen.TV.Service.CNCapsule
{
    /// <summary>
    /// Holds one app entry; list entries keep the file's uri in O_Uri and leave Uri empty, while
    /// the temporary tab writes its value into Uri.
    /// </summary>
    class AppTabData
    {
        public string? category;
        public string? appDescription;
        public string? appID;
        public string? androidID;
        public string? O_Uri;
        public string? Uri;

    }

    class AppTabPresenter
    {
        public static readonly AppTabPresenter Instance = new AppTabPresenter();

        private bool appDataLoaded = false;
        public AppTabData appTabData = new AppTabData();
        /// <summary>
        /// Once a temporary tab is enabled this refers to the same object as appTabData, so a
        /// change through either field is seen through both.
        /// </summary>
        public AppTabData temporaryTabData;
        public bool isNeed = false;
        public bool isNeedTemporaryTab = false;

        private Dictionary<string, AppTabData> appDataList = new Dictionary<string, AppTabData>();


        public AppTabPresenter()
        {
        }
        public bool GetAppData()
        {
            // Later calls return isNeed, which reports whether the temporary tab was enabled; the
            // first successful call returns true as soon as the JSON parses, whatever the sections
            // held.
            if(appDataLoaded)
                return isNeed;

            try
            {
                string appInfo = CommonFunctions.GetDataforfile("/opt/usr/apps/com.quavilor.tv.cnvoice-assistant/res/json/cnvoice_hint.json");
                Logger.Log(appInfo.ToString());
                JsonNode? allServicesJObj = JsonNode.Parse(appInfo);
                if (allServicesJObj != null)
                {
                    // Set before the sections are parsed, so an exception inside either parser
                    // does not cause the file to be read again.
                    appDataLoaded = true;
                    if(CommonFunctions.IsContainKey(allServicesJObj, "AppDetailList"))
                    {
                        GetAppDataList(allServicesJObj);
                    }
                    if (CommonFunctions.IsContainKey(allServicesJObj, "TemporaryTab"))
                    {
                        GetAppTemporaryTabData(allServicesJObj);
                    }
                    return true;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
            }
            return false;
        }

        public void GetAppDataList(JsonNode allServicesJObj)
        {
            try
            {
                JsonArray? allServicesJAry = (JsonArray?)allServicesJObj["AppDetailList"];
                if (allServicesJAry != null)
                {
                    Logger.Log("Category count:" + allServicesJAry.Count.ToString());
                    foreach (JsonNode jo in allServicesJAry)
                    {
                        // A missing key makes the indexer return null and ToString throw; the
                        // catch then ends the whole loop, keeping the entries added before it.
                        string category = jo["category"].ToString();
                        AppTabData appData = new AppTabData();
                        appData.category = category;
                        appData.O_Uri = jo["uri"].ToString();
                        appData.appID = jo["appID"].ToString();
                        appData.androidID = jo["androidID"].ToString();
                        appData.appDescription = jo["cp_app_name"].ToString();
                        appData.Uri = "";
                        // Add throws on a repeated category, so for categories A, B, A only A and
                        // B are kept and isNeed becomes false.
                        appDataList.Add(category, appData);
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                isNeed = false;
            }
        }

        public void GetAppTemporaryTabData(JsonNode allServicesJObj)
        {
            try
            {
                JsonNode jo = allServicesJObj["TemporaryTab"];
                // The flag is compared as text, so only a value whose string form is exactly true
                // enables the tab; an optional key that is left out keeps the field's previous
                // value.
                if(jo != null && CommonFunctions.IsContainKey(jo, "isNeed") && jo["isNeed"].ToString() == "true")
                {
                    if(CommonFunctions.IsContainKey(jo, "description"))
                    {
                        appTabData.appDescription = jo["description"].ToString();
                        Logger.Log(appTabData.appDescription.ToString());
                    }
                    if(CommonFunctions.IsContainKey(jo, "appid"))
                    {
                        appTabData.appID = jo["appid"].ToString();
                    }
                    if(CommonFunctions.IsContainKey(jo, "androidID"))
                    {
                        appTabData.androidID = jo["androidID"].ToString();
                    }
                    if (CommonFunctions.IsContainKey(jo, "Uri"))
                    {
                        appTabData.Uri = jo["Uri"].ToString();
                    }
                    isNeed = true;
                    isNeedTemporaryTab = true;
                    temporaryTabData = appTabData;
                }
            }
            catch (Exception e)
            {
                Logger.Log(e.ToString());
                isNeed = false;
            }
        }

        public AppTabData? GetAppDataFromCategory(string category)
        {
            if(appDataList == null || appDataList.Count <= 0)
            {
                return null;
            }

            AppTabData appData = new AppTabData();
            // On a hit the stored entry itself is returned, replacing the object created above; a
            // miss returns null.
            if (appDataList.TryGetValue(category, out appData))
            {
                Logger.Log(appData.Uri.ToString());
                return appData;
            }
            else
            {
                return null;
            }
        }
    }
}
