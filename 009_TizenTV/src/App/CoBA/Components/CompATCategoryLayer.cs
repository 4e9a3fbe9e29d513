/*
 * Builds one apps-tab category row as a component and turns what happens in the row into KPI event
 * logs. Run creates the list, one element whose UI JSON comes from PreviewManager by InstanceID,
 * and a ComponentControl, then registers for content updates; OnUpdate answers these by refreshing
 * that JSON and reloading children on the main thread. Child events pass row and app details
 * through static fields on AppsTabKPILogger, so values stored on a FocusedCh or SelCh are read by
 * later CATEGORY_FOCUS and LONGPRESS logs. For the downloaded row, OnMove moves one child, writes
 * the new order to the preview child lists and a vconf string, and logs the move. OnExit
 * unregisters the listener and drops the list, elements and control.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Linq;

using System.Text;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.AppsCommon;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;
using Tizen.TV.Service.AppsTab;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.Tv.App.CoBA.Components
{
    /// <summary>
    /// Registers itself with PreviewManager under its own InstanceID in Run and removes that
    /// registration in OnExit, so both calls must use the same InstanceID.
    /// </summary>
    internal class CompATCategoryLayer: Component, IContentStatusListener
    {
        /// <summary>
        /// Passed to the base constructor as the class identifier for every instance of this layer.
        /// </summary>
        public static readonly string CLASS_ID = "d/apps.tab.content.layer";
        private CompATCategoryLayerList LayerList;
        /// <summary>
        /// Shared PreviewManager instance taken once per layer; it supplies the element's UI JSON
        /// by InstanceID and holds the content-status registration.
        /// </summary>
        private PreviewManager pm = PreviewManager.GetInstance();

        public CompATCategoryLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) { }

        /// <summary>
        /// Static factory that returns the new layer typed as Component, logging the instance id
        /// before and after it is built.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            AppsCommonLogger.Error(instanceId);
            Component comp = new CompATCategoryLayer(parent, instanceId);
            AppsCommonLogger.Error("comp.InstanceID = " + comp?.InstanceID);
            return comp;
        }

        /// <summary>
        /// Builds the list, one element and the control before base.Run, so the base run starts
        /// with Elements, CurrentElement and m_control already set. The element is built with
        /// PreviewManager data and its UIJson is then set again from the same source inside a try,
        /// so a failure there is only logged and base.Run still runs.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Error(InstanceID + " / " + syncCount);
            LayerList = new CompATCategoryLayerList(this, InstanceID);
            LayerList.InstanceID = InstanceID;
            Elements = new CompATCategoryLayerElement[1] { new CompATCategoryLayerElement(this, pm.Data(InstanceID)) };
            // Elements has just been set to a one-element array, so this always picks the single
            // element.
            CurrentElement = Elements?[0];
            AppsCommonLogger.Info("normal category");
            m_control = new ComponentControl(this, LayerList);

            pm.RegisterContentStatusListener(this, InstanceID);
            // Only logs for the downloaded row; setup is the same for every InstanceID.
            if (InstanceID == "DOWNLOADED-0")
            {
                AppsCommonLogger.Error("Download category");
            }
            try
            {
                if (CurrentElement != null)
                {
                    CurrentElement.UIJson = pm.Data(InstanceID);
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }

            base.Run(syncCount);
        }

        /// <summary>
        /// Runs the row-impression check every time the row is shown; it only logs while the
        /// category's flag is still true. Exceptions from base.OnShow or the check are logged and
        /// not passed on.
        /// </summary>
        public override void OnShow()
        {
            try
            {
                AppsCommonLogger.Error("OnShow " + ID + ",AppsVersion :" + AppsCommonDefine.AppsVersion);
                base.OnShow();

                CheckIsNeedRowImpressionKPI();
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }

        }

        public override void OnHide()
        {
            AppsCommonLogger.Error("OnHide " + ID);
            base.OnHide();
        }

        /// <summary>
        /// Unregisters with the same InstanceID used in Run, then disposes the list and clears
        /// Elements, CurrentElement and m_control. With CurrentElement null, any later OnUpdate for
        /// this id skips the UIJson refresh.
        /// </summary>
        public override void OnExit()
        {
            pm.UnregisterContentStatusListener(this, InstanceID);
            base.OnExit();
            AppsCommonLogger.Error("OnExit : " + InstanceID);
            if (LayerList != null)
            {
                LayerList.Dispose();
            }
            Elements = null;
            CurrentElement = null;
            m_control = null;
        }

        /// <summary>
        /// Ignores any id other than this layer's InstanceID. The UIJson refresh runs on the
        /// calling thread, while ReloadChild and UpdateAll are queued to the main thread at Normal
        /// priority. The try only covers the refresh and the queueing, not the delegate when it
        /// later runs.
        /// </summary>
        public void OnUpdate(string id)
        {
            AppsCommonLogger.Error("OnUpdate id:" + id + ", InstanceID: " + InstanceID);
            if (id != InstanceID)
            {
                return;
            }

            try
            {
                if (CurrentElement != null)
                {
                    CurrentElement.UIJson = pm.Data(InstanceID);
                }

                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>(delegate
                {
                    ReloadChild();
                    UpdateAll();
                }, null, priority: FSEventManager.Priority.Normal);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Maps ID to a category type by substring test in a fixed order, and the first match wins.
        /// For example, "RECOMMENDED-0" gives "RECOMMENDED", and an ID holding both "DOWNLOADED"
        /// and "GENRE" gives "DOWNLOADED" because that test comes first. A null or unmatched ID
        /// returns "", which callers treat as "no KPI for this row".
        /// </summary>
        public string GetCategoryIdType()
        {
            AppsCommonLogger.Error("");
            string categoryType = "";
            if (ID != null)
            {
                if (ID.Contains("RECOMMENDED"))
                {
                    categoryType = "RECOMMENDED";
                }
                else if (ID.Contains("DOWNLOADED"))
                {
                    categoryType = "DOWNLOADED";
                }
                else if (ID.Contains("POPULAR_THIS_WEEK"))
                {
                    categoryType = "POPULAR_THIS_WEEK";
                }
                else if (ID.Contains("EDITORSCHOICE"))
                {
                    categoryType = "EDITORSCHOICE";
                }
                else if (ID.Contains("GROUPCONTENT"))
                {
                    categoryType = "GROUPCONTENT";
                }
                else if (ID.Contains("GENRE"))
                {
                    categoryType = "GENRE";
                }
                else if (ID.Contains("SETTING"))
                {
                    categoryType = "SETTING";
                    AppsCommonLogger.Error("SETTING : " + ID + "," + categoryType);
                }
                else if (ID.Contains("BESTAPPS"))
                {
                    categoryType = "BESTAPPS";
                }
                else if (ID.Contains("ATLIVETVBANNER"))
                {
                    categoryType = "ATLIVETVBANNER";
                }
                else if (ID.Contains("BENEFIT_FOR_YOU"))
                {
                    categoryType = "BENEFIT_FOR_YOU";
                }
            }

            AppsCommonLogger.Error("categoryType: " + categoryType);
            return categoryType;
        }

        /// <summary>
        /// Handles child events in three independent blocks: category KPI when the row type is
        /// known, genre selection, and downloaded-row children. A return inside the first switch,
        /// such as a FocusedCh from a child with no element, also skips the genre and downloaded
        /// blocks. The category type is computed before base.OnChildEvent runs.
        /// </summary>
        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            AppsCommonLogger.Info(FSLogger.GetEnumName(type) + ", comp : " + comp + ", InstanceID :" + comp.InstanceID + ",comp.ID : " + comp.ID);
            string categoryIdType = GetCategoryIdType();
            AppsCommonLogger.Info("categoryIdType :" + categoryIdType);
            base.OnChildEvent(type, comp);
            if (!string.IsNullOrWhiteSpace(categoryIdType))
            {
                switch (type)
                {
                    // Stores the focused child's row title, the row position and an app position
                    // of the form "content_position/child count" in static fields; for example
                    // position 3 among 12 children gives "3/12". A later SelCh sends these values.
                    case ChildEvent.FocusedCh:
                        {
                            Element currentElement = comp.CurrentElement;
                            if (currentElement == null)
                            {
                                return;
                            }

                            // There is no try here, so a UIJson that is not valid JSON, or not a
                            // JSON object, throws out of OnChildEvent.
                            JsonObject jsonObject = JsonNode.Parse(currentElement?.UIJson).AsObject();
                            if (jsonObject == null)
                            {
                                return;
                            }

                            AppsTabKPILogger.lastRowTitle = jsonObject["content_detail"]?["row_title"]?.ToFullString();
                            AppsCommonLogger.Error("categoryIdType : " + categoryIdType);
                            AppsTabKPILogger.lastRowIndex = AppsTabKPILogger.Instance.GetRowPosition(categoryIdType).ToString();
                            // The denominator is the number of this layer's children at the moment
                            // of focus.
                            string currentOver = ChildAll().Count.ToString();
                            AppsTabKPILogger.lastAppposition = jsonObject["content_detail"]?["content_position"]?.ToFullString() + "/" + currentOver;
                            break;
                        }
                    // Records the selected child's row title and builds CATEGORY_FOCUS from the
                    // values stored by the last FocusedCh. It logs only when a last title exists
                    // and differs from the selected row's title.
                    case ChildEvent.SelCh:
                        {
                            Element currentElement = comp.CurrentElement;
                            if (currentElement == null)
                            {
                                return;
                            }

                            JsonObject jsonObject = JsonNode.Parse(currentElement?.UIJson).AsObject();
                            if (jsonObject == null)
                            {
                                return;
                            }

                            // Sets rowTitle before the genre block below, which compares the same
                            // two static titles for GENREFOCUSED.
                            AppsTabKPILogger.rowTitle = jsonObject["content_detail"]?["row_title"]?.ToFullString();
                            JsonObject jsonObj = new ();
                            jsonObj["categoryname"] = AppsTabKPILogger.lastRowTitle;
                            jsonObj["categoryposition"] = AppsTabKPILogger.lastRowIndex;
                            jsonObj["appposition"] = AppsTabKPILogger.lastAppposition;
                            // A login state of 0 is reported as "n", and any other value as "y".
                            if (SSOWrapper.GetSSOLoginState() == 0)
                            {
                                jsonObj["ssostatus"] = "n";
                            }
                            else
                            {
                                jsonObj["ssostatus"] = "y";
                            }

                            AppsCommonLogger.Error("last title : " + AppsTabKPILogger.lastRowTitle + ",current title : " + AppsTabKPILogger.rowTitle);
                            if (AppsTabKPILogger.lastRowTitle != "" && AppsTabKPILogger.rowTitle != AppsTabKPILogger.lastRowTitle)
                            {
                                AppsTabKPILogger.Instance.AddEventLog("CATEGORY_FOCUS", jsonObj);
                            }
                            break;
                        }
                    // A change of the focused child re-runs the one-shot row-impression check.
                    case ChildEvent.FocusedChChanged:
                        CheckIsNeedRowImpressionKPI(); 
                        break;
                    default:
                        break;
                }
            }

            // Runs whether or not the category type is known. It depends on rowTitle having been
            // set by the SelCh case above in the same call, so the GENRE row must also match a
            // known category type for the comparison to be current.
            if (comp.InstanceID != null && comp.InstanceID.Contains("GENRE-0") && type == ChildEvent.SelCh)
            {
                if (AppsTabKPILogger.lastRowTitle != "" && AppsTabKPILogger.rowTitle != AppsTabKPILogger.lastRowTitle)
                {
                    AppsCommonLogger.Error("EV042 GENREFOCUSED:" + AppsTabKPILogger.Instance.GetRowIndex("GENRE"));
                    int focusedRowPosition = AppsTabKPILogger.Instance.GetRowIndex("GENRE");
                    JsonObject updateValues = new ();
                    updateValues["categoryposition"] = focusedRowPosition.ToString();
                    AppsTabKPILogger.Instance.AddEventLog("GENREFOCUSED", updateValues);
                }
            }

            // For downloaded-row children, AddCh hands off to OnAddChild and SelCh falls through
            // to store app details; every other event returns here.
            if (comp.InstanceID != null && comp.InstanceID.Contains("DOWNLOADED-0"))
            {
                switch (type)
                {
                    case ChildEvent.AddCh:
                        {
                            OnAddChild(comp);
                            return;
                        }
                    case ChildEvent.SelCh:
                        break;
                    default:
                        return;
                }

                Element currentElement = comp.CurrentElement;
                if (currentElement == null)
                {
                    return;
                }

                JsonObject jsonObject = JsonNode.Parse(currentElement?.UIJson).AsObject();
                if (jsonObject == null)
                {
                    return;
                }

                // These statics are read by SendKPILog's LONGPRESS case, so a long press reports
                // the app selected most recently in this row.
                AppsTabKPILogger.appid = jsonObject["extra_app_id"]?.ToFullString();
                AppsTabKPILogger.appposition = jsonObject["content_detail"]?["content_position"]?.ToFullString();
            }
        }

        /// <summary>
        /// Queues the work at High priority on the main thread. Downloaded children get the menu
        /// attached, except the "DOWNLOADED-0-DownloadedOption" entry, and every non-null child
        /// then refreshes its elements. The catch only covers queueing, not the delegate when it
        /// runs.
        /// </summary>
        private void OnAddChild(Component comp)
        {
            AppsCommonLogger.Error("InstanceID :" + comp?.InstanceID + ", comp.ID :" + comp?.ID);
            try
            {
                Singleton<ATThreadManager>.GetInstance().SendTaskToMainThread<FSEventManager.Object>(delegate
                {
                    if (comp != null && comp.InstanceID != null && comp.InstanceID.Contains("DOWNLOADED-0") && comp.InstanceID != "DOWNLOADED-0-DownloadedOption")
                    {
                        ATLauncherCommon.AttachMenu(comp);
                    }

                    comp?.UpdateElements();
                }, null, priority: FSEventManager.Priority.High);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.Message);
            }
        }

        /// <summary>
        /// When from equals to, nothing is reordered and only a LONGPRESS log is sent. Otherwise
        /// the child at from is read from listComponent before base.OnMove, logged, set to
        /// LOSTFOCUS and passed to PositionIndex, and the base move runs. For downloaded children,
        /// the stored order is then updated too.
        /// </summary>
        public override void OnMove(int from, int to)
        {
            AppsCommonLogger.Error("OnMove from:" + from + " , to:" + to );
            if (from == to)
            {
                AppsCommonLogger.Error("the order doesn't change,just return.");
                SendKPILog(from, to, "LONGPRESS");
                return;
            }

            try
            {
                int index = 0;
                string naviID = "";
                int count = 0;
                Component comp = m_control.listComponent[from];
                AppsCommonLogger.Error("InstanceID :" + comp?.InstanceID + ", comp.ID :" + comp?.ID);
                Element element = comp?.CurrentElement;
                if (element != null)
                {
                    JsonObject jsonObject = JsonNode.Parse(element?.UIJson).AsObject();
                    if (jsonObject != null)
                    {
                        jsonObject["extra_app_id"]?.ToFullString();
                    }
                }

                // May also emit a LONGPRESS log first, when the move did not come from the
                // downloaded option.
                SendKPILog(from, to, "DOWNLOADEDAPP_OPTION");
                comp?.SetStatus(Status.LOSTFOCUS);
                comp?.PositionIndex(ref index, ref naviID, ref count);
                base.OnMove(from, to);

                if (comp != null && comp.InstanceID != null && comp.InstanceID.Contains("DOWNLOADED-0"))
                {
                    // The child list of "CategoryID_Content_DOWNLOADED" gives the section id in
                    // its first entry, and that section's own children are the app entries moved
                    // here with the same from and to indexes. An empty array throws at curData[0],
                    // which the catch below logs.
                    string[] curData = PreviewManager.GetInstance().Childs("CategoryID_Content_DOWNLOADED");
                    if (curData != null)
                    {
                        AppsCommonLogger.Error("curData[0] :" + curData[0]);
                        string[] localData = PreviewManager.GetInstance().Childs(curData[0]);
                        List<string> childList = localData?.ToList();
                        // A null result, from a missing list or an out-of-range index, skips both
                        // the cache write and the notify.
                        List<string> newList = Swap(childList, from, to);
                        if (newList != null)
                        {
                            SaveNewOrderToCache(newList);
                            // Stores the moved list on the section and then notifies the content
                            // category, so listeners registered for that id reload.
                            Singleton<ATPreviewManager>.GetInstance().SetChilds(curData[0], newList, true);
                            Singleton<ATPreviewManager>.GetInstance().Notify("CategoryID_Content_DOWNLOADED");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Applies only to IDs containing "RECOMMENDED-0" or "BENEFIT_FOR_YOU". A category missing
        /// from isNeedRowImpressionKPI reads as false, so nothing is sent for it.
        /// </summary>
        public void CheckIsNeedRowImpressionKPI()
        {
            AppsCommonLogger.Error("");
            if (ID.Contains("RECOMMENDED-0") || ID.Contains("BENEFIT_FOR_YOU"))
            {
                string categoryType = GetCategoryIdType();
                if (!string.IsNullOrWhiteSpace(categoryType))
                {
                    AppsTabKPILogger.isNeedRowImpressionKPI.TryGetValue(categoryType, out bool needRowImpressionKPI);
                    if (needRowImpressionKPI)
                    {
                        List<Component> childList = ChildAll();
                        SendRowImpressionKPILog(categoryType, childList);
                    }
                    else
                    {
                        AppsCommonLogger.Error("don't need to Send RowImpressionKPILog for " + categoryType);
                    }
                }
            }
        }

        /// <summary>
        /// Collects one id per child that has an element and logs a single impression event, then
        /// clears the category's flag so later shows send nothing until something sets it true
        /// again. Three children with extra_app_id a, b and c give app_list "a,b,c"; a child
        /// without the key adds an empty slot, as in "a,,c". An element whose UIJson fails to parse
        /// aborts the whole log through the outer catch.
        /// </summary>
        public static void SendRowImpressionKPILog(string categoryType, List<Component> childList)
        {
            AppsCommonLogger.Error("");
            try
            {
                switch (categoryType)
                {
                    case "RECOMMENDED":
                        List<string> extraAppIds = new ();
                        foreach (Component component in childList)
                        {
                            if (component != null)
                            {
                                Element element = component.CurrentElement;
                                if (element != null)
                                {
                                    string extraAppId = JsonNode.Parse(element?.UIJson).AsObject()?["extra_app_id"]?.ToFullString();
                                    extraAppIds.Add(extraAppId);
                                    AppsCommonLogger.Error("child id: " + extraAppId);
                                }
                            }
                        }

                        string appList = string.Join(",", extraAppIds);

                        JsonObject eventValue = new ();
                        string categoryTitle = null;
                        AppsTabKPILogger.kpiListTitleInfo.TryGetValue(categoryType, out categoryTitle);
                        eventValue["category_title"] = categoryTitle;
                        eventValue["category_position"] = AppsTabKPILogger.Instance.GetRowPosition(categoryType);
                        eventValue["pp"] = AppsTabKPILogger.Page_NAME_APPS;
                        eventValue["app_list"] = appList;
                        AppsTabKPILogger.Instance.AddEventLog("RECOMMENDED_IMPRESSION", eventValue);
                        AppsTabKPILogger.isNeedRowImpressionKPI[categoryType] = false;

                        break;
                    case "BENEFIT_FOR_YOU":
                        List<string> promIds = new ();
                        foreach (Component component in childList)
                        {
                            if (component != null)
                            {
                                Element element = component.CurrentElement;
                                if (element != null)
                                {
                                    string promId = JsonNode.Parse(element?.UIJson).AsObject()?["promId"]?.ToFullString();
                                    promIds.Add(promId);
                                    AppsCommonLogger.Error("child id: " + promId);
                                }
                            }
                        }

                        string promidList = string.Join(",", promIds);

                        JsonObject eventValueForCoupon = new ();
                        string couponCategoryTitle = null;
                        AppsTabKPILogger.kpiListTitleInfo.TryGetValue(categoryType, out couponCategoryTitle);
                        eventValueForCoupon["category_title"] = couponCategoryTitle;
                        eventValueForCoupon["category_position"] = AppsTabKPILogger.Instance.GetRowPosition(categoryType);
                        eventValueForCoupon["pp"] = AppsTabKPILogger.Page_NAME_APPS;
                        // Counts every collected entry, including children with no promId.
                        eventValueForCoupon["promotion_number"] = promIds.Count.ToString();
                        eventValueForCoupon["promotion_id_list"] = promidList;
                        AppsTabKPILogger.Instance.AddEventLog("COUPON_IMPRESSION", eventValueForCoupon);
                        AppsTabKPILogger.isNeedRowImpressionKPI[categoryType] = false;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// DOWNLOADEDAPP_OPTION reports a 1-based move against the downloaded section size; for
        /// example from 0 to 2 with 10 apps gives "1/10-&gt;3/10". If the option-pressed flag is
        /// set, it is cleared and the caller is "downloaded option"; otherwise the caller is
        /// "long_press menu" and a LONGPRESS log is sent before this event.
        /// </summary>
        private void SendKPILog (int from, int to, string EventName)
        {
            try
            {
                switch (EventName)
                {
                    case "DOWNLOADEDAPP_OPTION":
                        int maxSize = WASAppListManager.Instance.downloadedCategory.sectionData0.Count;
                        StringBuilder str = new ();
                        str.Append((from + 1) + "/" + maxSize + "->" + (to + 1) + "/" + maxSize);
                        JsonObject jsonObject = new ();
                        jsonObject["location"] = str.ToString();
                        if (AppsCommonFunction.Instance.GetDownloadOptionPressedState())
                        {
                            jsonObject["caller"] = "downloaded option";
                            AppsCommonFunction.Instance.SetDownloadOptionPressedState(false);
                        }
                        else
                        {
                            jsonObject["caller"] = "long_press menu";
                            SendKPILog(from, to, "LONGPRESS");
                        }

                        AppsTabKPILogger.Instance.AddEventLog("DOWNLOADEDAPP_OPTION", jsonObject);
                        break;
                    case "LONGPRESS":
                        AppsCommonLogger.Error("LongMenu show");
                        JsonObject json = new ();
                        // Uses the app id and position stored by the last SelCh in the downloaded
                        // row.
                        json["appid"] = AppsTabKPILogger.appid;
                        json["appposition"] = AppsTabKPILogger.appposition;
                        if (SSOWrapper.GetSSOLoginState() == 0)
                        {
                            json["ssostatus"] = "n";
                        }
                        else
                        {
                            json["ssostatus"] = "y";
                        }
                        AppsTabKPILogger.Instance.AddEventLog("LONGPRESS", json);
                        break;
                }
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.Message);
            }
        }

        /// <summary>
        /// Logs the count and then each entry; a null list is logged and returns at once.
        /// </summary>
        private void PrintChild(List<string> list)
        {
            if (list == null)
            {
                AppsCommonLogger.Error("list is null, just return");
                return;
            }
            AppsCommonLogger.Error("list :" + list?.Count);
            foreach (string child in list)
            {
                AppsCommonLogger.Error("child :" + child);
            }
        }

        /// <summary>
        /// Moves the entry instead of exchanging two entries, and it changes and returns the same
        /// list instance. For example [A,B,C,D] with from 0 and to 2 becomes [B,C,A,D]. An
        /// out-of-range index is logged and returns null.
        /// </summary>
        private List<string> Swap(List<string> list, int from, int to)
        {
            if (list == null)
            {
                AppsCommonLogger.Error("list is null, just return");
                return null;
            }
            try
            {
                string temp = list[from];
                list.RemoveAt(from);
                list.Insert(to, temp);
                return list;
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.Message);
                return null;
            }
        }

        /// <summary>
        /// Cuts the "DOWNLOADED-0-" prefix length off each entry by length alone, without checking
        /// that the prefix is there. Putting each new id at the front reverses the order and keeps
        /// only the first copy of a duplicate, so ["DOWNLOADED-0-a","DOWNLOADED-0-b"] is stored as
        /// "b,a". An entry shorter than the prefix throws, and then nothing is written.
        /// </summary>
        public void SaveNewOrderToCache(List<string> list)
        {
            if (list == null)
            {
                AppsCommonLogger.Error("list is null, just return");
                return;
            }

            try
            {
                List<string> orderedAppIds = new ();
                string downloadedPrefix = "DOWNLOADED-0-";
                foreach (string each in list)
                {
                    string appId = each.Substring(downloadedPrefix.Length);
                    if (!orderedAppIds.Contains(appId))
                    {
                        orderedAppIds.Insert(0, appId);
                    }
                }

                string appStr = string.Join(",", orderedAppIds);
                AppsCommonLogger.Error("orderedAppIds :" + appStr);
                VconfWrapper.SetString(AppsCommonDefine.DB_APPSTORE_APP_CACHE, appStr);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error("exception: " + e.Message);
            }
        }
    }
}
