/*
 * Provides the Apps tab component for a home-screen framework. The constructor builds a
 * cache-backed control and exactly one UI element. Run subscribes to BPI lifecycle events, to
 * changes of the vconf current-tab key and to Vdb service-connection changes, then initializes the
 * shared AppsTabDataManager. BPI events toggle CurrentState.IsResume together with temporary KPI
 * page enter and leave calls. Tab changes track the previous and current tab names, log KPI entry
 * to and exit from P01_MAIN, and refresh data when the tab is entered from a different one. OnExit
 * unregisters the BPI listener.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using LitJson;

using System.Text.Json.Nodes;

using Tizen.TV.Service.CoBA;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.Service.CoBA.BPI;

using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.AppsTab;

using Tizen.TV.Service.CoBA.Common;

using Tizen.TV.Service.ViewPlugin.Page;
using Tizen.NUI;
using AppsTabKPILogger = Tizen.TV.Service.AppsTab.Widget.AppsTabKPILogger;

namespace Tizen.Tv.App.CoBA.Components
{
    public class CompAppsTab : Component, OnBPIListener, IChangeValue
    {
        /// <summary>
        /// These statics are shared by every instance and are written only in
        /// OnVconTabChangedEvent. Both start empty, so the first reported tab differs from
        /// prePageName unless vconf returns an empty string.
        /// </summary>
        public static string prePageName = "";
        public static string curPageName = "";

        /// <summary>
        /// Used as the base class id, as the key for PreviewManager children in CompAppsTabCache,
        /// and in OnExit as the value compared with the current page name. The tab check in
        /// OnVconTabChangedEvent compares against the same literal.
        /// </summary>
        public readonly static string CLASS_ID = "d/apps.tab";

        /// <summary>
        /// Set true after a tab change logs KPI entry to P01_MAIN. The next change to any other tab
        /// checks it before calling LeavePage, so leaving is logged at most once per entry.
        /// </summary>
        private bool inTab_KPI = false;

        public CompAppsTab(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            AppsCommonLogger.Error("This is Apps Component process.");
            AppsCommonLogger.Error("CompAppsTab AppsVersion = " + AppsCommonDefine.AppsVersion);
            using (CheckTime checkTime = new CheckTime("CompAppsTab Parent: " + Parent?.ID + " / ID: " + ID))
            {
                AppsCommonLogger.Error("CompAppsTab Parent = " + Parent?.ID + ", ID = " + ID + ", instanceId = " + instanceId);

                // The cache is keyed by the instance id that the framework passes in.
                m_control = new ComponentControl(this, new CompAppsTabCache(this, instanceId));

                // Exactly one element is created, and it becomes CurrentElement, so Update on it
                // supplies the tab's whole UI JSON.
                Elements = new Element[1]
                {
                    new CompAppsTabElement(this)
                };
                CurrentElement = Elements?[0];
            }
        }

        /// <summary>
        /// The finalizer only logs, and it catches everything so no exception escapes on the
        /// finalizer thread.
        /// </summary>
        ~CompAppsTab()
        {
            try
            {
                AppsCommonLogger.Error("");
                return;
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error(ex.Message);
                return;
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsTab(parent, instanceId);
        }

        /// <summary>
        /// The guards run in a fixed order. In sidebar mode every event is ignored. If the Apps tab
        /// is not in resume state, any event is treated as a hide, which clears IsResume so a later
        /// Show can re-enter.
        /// </summary>
        public void OnBPIEvent(BPIEvent e)
        {
            AppsCommonLogger.Error("BEGIN, BPIEvent :" + e.ToString()); // debug for device issue

            if (ATCommonFunction.IsSidebarMode)
            {
                AppsCommonLogger.Error("current is SidebarMode, just return!");
                return;
            }

            if(!AppsCommonFunction.Instance.IsAppsTabResumeState())
            {
                AppsCommonLogger.Error("current page is not " + CLASS_ID + ", just return!");
                OnHidePreCondition();
                return;
            }

            try
            {
                AppsCommonLogger.Error("BPIEvent e : " + e.ToString()); // debug

                switch (e)
                {
                    case BPIEvent.Hide:
                    {
                        AppsCommonLogger.Error("---- BPIEvent.Hide");
                        OnHidePreCondition();
                        break;
                    }
                    case BPIEvent.Show:
                    // Show and Resume share handling. Because IsResume is checked first, a Show
                    // followed by a Resume runs OnShowPreCondition and OnResume only once: the
                    // first event sets IsResume true and the second is skipped.
                    case BPIEvent.Resume:
                    {
                        AppsCommonLogger.Error("---- BPIEvent.Show, CurrentState.IsResume : " + CurrentState.IsResume.ToString()); // debug

                        if(!CurrentState.IsResume)
                        {
                            OnShowPreCondition();
                            Singleton<AppsTabDataManager>.GetInstance().OnResume();
                        }

                        break;
                    }
                    // Draw is accepted but does nothing, as is any other event value.
                    case BPIEvent.Draw:
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error(ex.Message);
            }

            AppsCommonLogger.Error("END"); // debug for device issue
        }

        /// <summary>
        /// Callback for the vconf current-tab key; node and userData are not used. The page names
        /// are shifted before any other check, so they stay updated even when the disclaimer check
        /// returns early.
        /// </summary>
        private void OnVconTabChangedEvent(IntPtr node, IntPtr userData)
        {
            try
            {
                String tabValue = VconfWrapper.GetString(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB, true);

                prePageName     = curPageName;
                curPageName     = tabValue;
                AppsCommonLogger.Error("prePageName: " + prePageName + ",  curPageName: " + curPageName); // debug for vconf
                AppsCommonLogger.Error("OnVconTabChangedEvent current Tab is : " + tabValue + ", AppsVersion: " + AppsCommonDefine.AppsVersion); // debug for vconf

                if (tabValue == "d/apps.tab")
                {
                    // Without disclaimer agreement, and on a non-B2B device, entering the tab logs
                    // no KPI entry and inTab_KPI stays false. In that case leaving the tab later
                    // logs nothing either.
                    if (!Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault() && !FSSystemProperty.IsB2BSupport)
                    {
                        AppsCommonLogger.Error("User has not agreed the terms.");
                        return;
                    }

                    JsonData pJsonData = Singleton<AppsTabDataManager>.GetInstance().GetCategoryListInfoForKPI( "P01_MAIN_ENTER" );
					if( pJsonData != null )
					{
						pJsonData["du"] = "" + 0;		// It has page entering or leaving.
						AppsTabKPILogger.Instance.EnterThePage( "P01_MAIN_ENTER", pJsonData );
					}
                    
                    // P01_MAIN is entered after the P01_MAIN_ENTER event is logged. This happens
                    // even when no category info came back for that event.
                    AppsTabKPILogger.Instance.EnterPage("P01_MAIN", null);
                    inTab_KPI = true;
                    AppsCommonLogger.Error("kpi EnterPage"); // debug for data update issue

                    // Example: previous "X", current "d/apps.tab" calls OnChangedToAppsTab. If the
                    // key is reported as "d/apps.tab" twice in a row, the names are equal and only
                    // a log line is written.
                    if (prePageName != curPageName)
                        Singleton<AppsTabDataManager>.GetInstance().OnChangedToAppsTab();
                    else
                        AppsCommonLogger.Error("change to same page"); // debug for special case
                }
                else
                {
                    // inTab_KPI is cleared even when no category info is returned. In that case
                    // LeavePage is skipped for this visit and is not retried later.
                    if (inTab_KPI)
                    {
                        JsonData pJsonData = Singleton<AppsTabDataManager>.GetInstance().GetCategoryListInfoForKPI( "P01_MAIN" );
                        if( pJsonData != null )
                        {
							AppsTabKPILogger.SetPageOptionD( "P01_MAIN", pJsonData );
                            AppsTabKPILogger.Instance.LeavePage( "P01_MAIN" );
                            // Clears the KPI logger's own page-name statics after the leave is
                            // recorded.
                            AppsTabKPILogger.prePageName = "";
                            AppsTabKPILogger.curPageName = "";
                        }                        

                        inTab_KPI = false;
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception e = " + ex.Message);
            }
        }

        /// <summary>
        /// Asks the service manager to open a message-box popup through the manifest alias, passing
        /// type "51". The clicked button is delivered to TermsAgreementCallback.
        /// </summary>
        private void DisplayTermsAgreePopup()
        {
            AppsCommonLogger.Error("");

            string app_control = "AppsTabMessageBoxPopupInfo"; // AppsTabMessageBoxPopupInfo is the manifest alias name

            Dictionary<string, string> bundle = new Dictionary<string, string>();
            bundle["type"]  = 51.ToString();
            bundle["command"] = "AppsTabMessageBoxPopupInfo";

            Singleton<AppsServiceManager>.GetInstance().InvokeService(app_control, bundle, TermsAgreementCallback, false);
        }

        /// <summary>
        /// Acts only when the result is a Dictionary&lt;string,string&gt; holding a non-empty
        /// "button_clicked" value. The value "0" launches the disclaimer in MANDATORY mode; any
        /// other value, wrong type or missing key does nothing.
        /// </summary>
        private void TermsAgreementCallback(object obj)
        {
            try
            {
                AppsCommonLogger.Error("");
                Dictionary<string, string> messageBox_data = obj as Dictionary<string, string>;

                string result_str;
                if (messageBox_data != null && messageBox_data.TryGetValue("button_clicked", out result_str) && !string.IsNullOrEmpty(result_str))
                {
                    if (result_str == "0")
                    {
                        Singleton<global::Tizen.TV.Service.CoBA.Core.Util.Disclaimer>.GetInstance().Launch(global::Tizen.TV.Service.CoBA.Core.Util.Disclaimer.LaunchType.MANDATORY, null,
                                                                                                                 null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("exception : " + ex.Message);
            }
        }

        /// <summary>
        /// Clears IsResume and pairs it with LeavePageTemp; OnShowPreCondition is its counterpart.
        /// </summary>
        private void OnHidePreCondition()
        {
            AppsCommonLogger.Error("");
            CurrentState.IsResume = false;
            AppsTabKPILogger.Instance.LeavePageTemp();
        }

        private void OnShowPreCondition()
        {
            AppsCommonLogger.Error("");
            // IsResume is set here, so a repeated Show or Resume event is ignored until a hide
            // clears it.
            CurrentState.IsResume = true;
            AppsTabKPILogger.Instance.EnterPageTemp();
        }

        public override void OnShow()
        {
            AppsCommonLogger.Error("CompAppsTab::OnShow BEGIN");
            base.OnShow();
            AppsCommonLogger.Error("CompAppsTab::OnShow END");
        }

        public override void OnHide()
        {
            AppsCommonLogger.Error("CompAppsTab::OnHide BEGIN");
            base.OnHide();
            AppsCommonLogger.Error("CompAppsTab::OnHide END");
        }

        public override void OnSelected(Element element)
        {
            AppsCommonLogger.Error("CompAppsTab::OnSelected BEGIN");
            base.OnSelected(element);

            AppsCommonLogger.Error(ID + " Selected, it needs to move focus to First row default tile.");

            AppsCommonLogger.Error("CompAppsTab::OnSelected END");
        }

        /// <summary>
        /// Listeners are registered before IsResume is seeded from the current resume state. If the
        /// tab is already resumed, the first Show or Resume event is then skipped. Exceptions are
        /// logged and base.Run still runs.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            AppsCommonLogger.Error("CompAppsTab.Run");

            try
            {
                AppsCommonLogger.Error("Initialize for Apps Tab.");

                Singleton<Vdb>.GetInstance().RegisterListener(Vdb.StringKey.SERVICE_CONNECTION_STATE, this);

                BPIFactory.GetInstance().RegisterEvent(this);

                VconfWrapper.NotifyKeyChanged(AppsCommonDefine.VCONF_EDEN_CURRENT_TAB, OnVconTabChangedEvent, null);

                CurrentState.IsResume = AppsCommonFunction.Instance.IsAppsTabResumeState();

                Singleton<AppsTabDataManager>.GetInstance().Init();
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error(ex.Message);
            }

            base.Run();
        }

        /// <summary>
        /// The base exit runs first. The network-change callback is removed only when the
        /// configured current page equals CLASS_ID; the BPI listener is always unregistered.
        /// </summary>
        public override void OnExit()
        {
            AppsCommonLogger.Error("CompAppsTab.OnExit");

            base.OnExit();

            string strCurPageName;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_PAGE_NAME, out strCurPageName);
            AppsCommonLogger.Error("Current Page: " + strCurPageName);
            if(strCurPageName == CLASS_ID)
            {
                AppsDeviceInfo.Instance.RemoveNetworkChangedCB();
            }

            BPIFactory.GetInstance().UnregisterEvent(this);
        }

        /// <summary>
        /// Receives the SERVICE_CONNECTION_STATE changes registered in Run; this overload only logs
        /// them, and the other two overloads do nothing.
        /// </summary>
        public void OnChangeValue(Vdb.StringKey key, string value)
        {
            AppsCommonLogger.Error("OnChangeValue key:" + key.ToString());
            AppsCommonLogger.Error("OnChangeValue value: " + value);
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {

        }

        public void OnChangeValue(string key, object value)
        {

        }

        public override bool WantToFocus(ref int priority)
        {
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// Declines every add-source offer and reports priority 0.
        /// </summary>
        public override bool WantToAddSource(ref int priority, string componentId)
        {
            priority = 0;
            return false;
        }

        public override void AddSource(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            base.AddSource(componentId, from);
        }

        public override void AddSourceBG(string componentId, AddToHomeManager.AddToHomeFrom from)
        {
            base.AddSourceBG(componentId, from);
        }

        /// <summary>
        /// Declines every add-app offer and reports priority 0.
        /// </summary>
        public override bool WantToAddApp(ref int priority, string storeId)
        {
            priority = 0;
            return false;
        }

        public override void AddApp(string storeId)
        {
            base.AddApp(storeId);
        }

        /// <summary>
        /// Looks up components of the media category. If none exist it returns; otherwise it asks
        /// the extended BPI instance, when one exists, to load the first component's node as a
        /// page. Exceptions are logged and swallowed.
        /// </summary>
        private void SwitchToMediaHome()
        {
            AppsCommonLogger.Error("");

            List<Component> componentList = new List<Component>();
            AppListManager.GetInstance().GetComponents("d/media.category", ref componentList);

            if(componentList.Count == 0)
            {
                AppsCommonLogger.Error("d/media.category" + " category has not created yet.");
                return;
            }

            try
            {
                BPIFactory.GetExtInstance()?.RequestLoadPage(componentList[0].Node);
            }
            catch (Exception e)
            {
                AppsCommonLogger.Error(e.ToString());
                return;
            }
        }
    }

    /// <summary>
    /// Cache for the Apps tab component. It keeps the instance id and owning component given at
    /// construction.
    /// </summary>
    public class CompAppsTabCache : ComponentCache
    {
        private Component parent;

        public string InstanceID { get; set; }

        public CompAppsTabCache(Component component, string instanceId) : base(component)
        {
            AppsCommonLogger.Error("CompAppsTabCache BEGIN");
            AppsCommonLogger.Error("instanceId: " + instanceId);
            InstanceID = instanceId;
            parent     = component;
            AppsCommonLogger.Error("CompAppsTabCache END");
        }

        /// <summary>
        /// Reads the preview children stored under CompAppsTab.CLASS_ID and logs each one. It sets
        /// AppsDeviceInfo.bAppsTabCacheExist false for an empty array and true otherwise, and
        /// returns true regardless of the count.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            AppsCommonLogger.Error("CompAppsTabCache::GetItems BEGIN");

            items = PreviewManager.GetInstance().Childs(CompAppsTab.CLASS_ID);

            AppsCommonLogger.Error("item count = " + items?.Length);
            for (int i = 0; i < items?.Length; i++)
            {
                AppsCommonLogger.Error("item = " + items[i]);
            }

            if (items?.Length == 0)
            {
                AppsCommonLogger.Error("There is no cache data in PreviewManager.");
                AppsDeviceInfo.Instance.bAppsTabCacheExist = false;
            }
            else
            {
                AppsCommonLogger.Error("Already contain Apps Tab cache.");
                AppsDeviceInfo.Instance.bAppsTabCacheExist = true;
            }

            AppsCommonLogger.Error("CompAppsTabCache::GetItems End");

            return true;
        }
    }

    /// <summary>
    /// The single element of CompAppsTab; its UI is produced by Update as JSON.
    /// </summary>
    public class CompAppsTabElement : Element
    {
        public CompAppsTabElement(Entity parent, string json = null) : base(parent, json)
        {
            AppsCommonLogger.Error("CompAppsTabElement BEGIN");
            AppsCommonLogger.Error("CompAppsTabElement END");
        }

        public override void Update()
        {
            AppsCommonLogger.Error("CompAppsTabElement::Update BEGIN");

            // The culture is refreshed first so that GetText returns the title in the current
            // language.
            AppsLanguageResources.UpdateCulture();

            var ret = new JsonObject
            {
                ["title"]               = AppsLanguageResources.GetText("COM_SID_HOME_CEFEB_APPS"),
                ["type"]                = "MultiTab",
                ["unfocused_bg_icon"]   = AppsResourceManager.GetImagePath() + "home_i_bg_tab_selected.webp"
            };

            // The object holds three fields: the localized title, type "MultiTab" and the
            // background icon path from the resource manager's image directory. It is serialized
            // into UIJson, which is what the framework reads.
            UIJson = AppsJsonNode.ToFullString(ret);
            AppsCommonLogger.Error("CompAppsTabElement::Update END. UIJson = " + UIJson);
        }
    }
}
