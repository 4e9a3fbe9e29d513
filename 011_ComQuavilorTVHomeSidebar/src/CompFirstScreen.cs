using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;

namespace Com.Quavilor.TV.Home.Sidebar
{
    // 구독자 방식 API 적용
    // Sidebar PageA의 1stScreen 의 하위 Items 중 Sidebar PageB 로의 이동을 위한 항목이 목록화 되어있음
    /// <summary>
    /// Class for compSidebarCache
    /// </summary>
    public class SidebarCompFirstScreenCache : ComponentCache
    {
        /// <summary>
        /// Constructor of SidebarCompFirstScreenCache
        /// </summary>
        /// <param name="component">Component</param>
        public SidebarCompFirstScreenCache(Component component) : base(component)
        {
        }

        /// <summary>
        /// Method to get items list
        /// </summary>
        /// <param name="items">Output items</param>
        /// <returns>Bool value of getting items process</returns>
        public override bool GetItems(out string[] items)
        {
            List<string> cachedItems = new List<string>();

            // TV TILES sort order (DO NOT EDIT)
            cachedItems.Add("s/home.layer.account");
            if (!FSSystemProperty.IsAndroidTV)
            { // AFTV do not support
                cachedItems.Add("s/searchtab");
            }

            if (Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault())
            {
                List<string> categoryList = Singleton<CategoryListManager>.GetInstance().GetCategories();
                if (categoryList == null || categoryList.Count == 0)
                {
                    // Error handling for disabling CNQART category
                    FSLogger.DebugC("List has no item");
                    cachedItems.Add("d/art.category");
                    if (FSSystemProperty.IsAndroidTV)
                    {
                        cachedItems.Add("d/cnqart.category");
                    }
                    cachedItems.Add("d/media.category");
                }
                else
                {
                    cachedItems.AddRange(categoryList);
                }
            }
            else
            {
                cachedItems.Add("d/art.category");
                if (FSSystemProperty.IsAndroidTV)
                {
                    cachedItems.Add("d/cnqart.category");
                }
                if (FSSystemProperty.IsAndroidTV)
                {
                    // Aot CN Music
                    FSLogger.InfoC("AoT model");
                    cachedItems.Add("d/music.cnaot.category");
                }
                cachedItems.Add("d/media.category");
                if (FSSystemProperty.IsAndroidTV)
                {
                    // CN AOT Tiles
                    cachedItems.Add("d/sports.cnaot.category");
                    cachedItems.Add("d/lifeplus.aot.category");
                    cachedItems.Add("d/game.cnaot.category");
                }
            }

            if (FSSystemProperty.IsAndroidTV)
            {
                cachedItems.Add("s/cnapps");
                cachedItems.Add("s/cniot");
            }

            cachedItems.Add("d/menu.category");

            if (!FSSystemProperty.IsBizTV)
            { // Skip sidebar privacy_app button for biztv
                cachedItems.Add("s/privacy_app");
            }

            cachedItems.Add("d/partialuilauncher");
            cachedItems.Add("d/mobilebff");
            cachedItems.Add("s/home.account.nudge");
            cachedItems.Add("s/smartthings.updater");
            if (FSSystemProperty.IsEdenForB2BTV)
            {
                cachedItems.Add("s/htv.sidebar.service");
            }

            if (File.Exists("/home/owner/share/workhome_test"))
            {
                // DO NOT modify it's path and line number
                FSLogger.ErrorC("Workhome Test Mode. Please Change the FMS Key.[com.quavilor/featureconf/workmode.support = true]");

                if (!(cachedItems.Contains("d/work.category")))
                {
                    int insertIndex = cachedItems.FindIndex(item => item == "d/media.category");
                    cachedItems.Insert(insertIndex, "d/work.category");
                }
            }

            if (File.Exists("/home/owner/share/gamehome_test"))
            {
                // DO NOT modify it's path and line number
                FSLogger.ErrorC("GameHome Test Mode");

                if (!(cachedItems.Contains("d/game.category")))
                {
                    int insertIndex = cachedItems.FindIndex(item => item == "d/media.category");
                    cachedItems.Insert(insertIndex, "d/game.category");
                }
            }
            if (!FSSystemProperty.IsAndroidTV)
            { // AFTV do not support
                cachedItems.Add("d/logo");
            }

            items = cachedItems.ToArray();

            return true;
        }
    }
    /// <summary>
    /// Class for sidebar first screen element
    /// </summary>
    public class SidebarFirstScreenElement : Element
    {
        private const string MEDIA_CATEGORY_ID = "d/media.category";

        private string defaultFocusID = "d/media.category";

        /// <summary>
        /// Constructor of SidebarFirstScreenElement
        /// </summary>
        /// <param name="parent">Entity</param>
        /// <param name="json">Json</param>
        public SidebarFirstScreenElement(Entity parent, string json = null) : base(parent, json)
        {
            if (FSSystemProperty.IsArk)
            {
                this.defaultFocusID = "d/game.category";
            }
        }

        // Component's Layout Element is created refer to JSON component information.
        /// <summary>
        /// Update method
        /// </summary>
        public override void Update()
        {
            Dictionary<string, object> jsonObject = new Dictionary<string, object>
            {
                { "title", "Smart Hub" },
                { "type", "Config" },
                { "hide_priority", "window" }
            };

            string defaultFocus = MEDIA_CATEGORY_ID;
            SidebarFirstscreen sidebarFirstscreen = Parent as SidebarFirstscreen;
            if (sidebarFirstscreen?.ChildAll()?.Where((Component comp) => comp.ID == defaultFocusID)?.FirstOrDefault() != null)
            {
                defaultFocus = defaultFocusID;
            }

            if (SsoUtil.CheckEnforceLogin() && SsoUtil.IsLogin() == false)
            {   // [Demo Account/BTV] if Login status is logout
                FSLogger.InfoC("[SSO Logout] Set to Media Category");
                defaultFocus = MEDIA_CATEGORY_ID;
            }
            else
            {
                if (defaultFocus != defaultFocusID)
                {
                    FSLogger.InfoC(
                        "%s1 is not exist. Set Default focus to %s2", defaultFocusID, defaultFocus);
                }
            }

            Dictionary<string, string> extentionObject = new Dictionary<string, string>
            {
                { "default_focus", defaultFocus }
            };

            jsonObject.Add("extension", extentionObject);
            FSLogger.InfoC("default_focus: %s1", defaultFocus);
            UIJson = JsonMap.Serialize(jsonObject);
            FSLogger.DebugC(UIJson);
        }
    }


    /// <summary>
    /// Class for sidebar first screen component
    /// </summary>
    public class SidebarFirstscreen : Component, ITimer, CategoryListManager.ICategoryChanged, IDisclaimerChangedListener, OnBPIListener, IComponentListener
    {
        private const string VCONF_MAINTENANCE_MODE = "db/menu/maintenance_mode";

        /// <summary>
        /// Constructor of SidebarFirstscreen
        /// </summary>
        /// <param name="parent">Component</param>
        /// <param name="instanceId">Instance Id</param>
        public SidebarFirstscreen(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId) // default constructor
        {
            int smartDeadLockState = 0;
            Vconf.GetInt(VCONF_MAINTENANCE_MODE, out smartDeadLockState);
            if (smartDeadLockState == 1 || FSSystemProperty.IsB2BSupport)
            {
                Vconf.SetBool(SidebarCommon.QUICKSETTING_LOAD, true);
                // DO NOT modify it's path and line number
                FSLogger.ErrorC("quick_setting_load_done is set as TRUE");
            }

            compSidebarCache = new SidebarCompFirstScreenCache(this);

            m_control = new ComponentControl(this, compSidebarCache);

            // CreateElement
            Elements = new Element[] { new SidebarFirstScreenElement(this) };
            // Select to layout to use primary.
            CurrentElement = Elements[0];
            List<string> launcherPathList = new List<string>() { "db/eden/launcher/list" };
            Singleton<LauncherVconfManager>.GetInstance().SetLauncherVconf("d/media.category", launcherPathList);
        }

        /// <summary>
        /// Run method
        /// </summary>
        /// <param name="syncCount">SyncCount default value is 0</param>
        public override void Run(int syncCount = 0)
        {
            // First acess to sidebar
            if (!File.Exists(SidebarCommon.dbReady))
            {
                BPIFactory.GetExtInstance()?.TransactionBegin();
                base.Run(1);
                BPIFactory.GetExtInstance()?.TransactionEnd();
            }
            else
            {
                base.Run(syncCount);
            }
            RegisterEvent();
            // delay to run preload service for boot up optimization
            FSParallelThread.Task(delegate
            {
                // To avoid Skipped Frames. Add 5s delay and run after sidebar is first showed.
                try
                {
                    using (new CheckTime("AddUsbCB"))
                    {
                        Singleton<DemoChecker>.GetInstance();
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
                return null;
            }
            , null, false, 5000);
        }

        /// <summary>
        /// Method to process On exit
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            reloadTimer?.Stop();
            reloadTimer = null;
            compSidebarCache = null;
            m_control = null;
            UnregisterEvent();
        }

        /// <summary>
        /// Method to process Child event
        /// </summary>
        /// <param name="type">Child event type</param>
        /// <param name="comp">Component</param>
        public override void OnChildEvent(ChildEvent type, Component comp)
        {
            if (type == ChildEvent.UPDATE_VIEW_FIRST)
            {
                Singleton<WatchDog>.GetInstance().WatchDogNotify();
            }
        }

        /// <summary>
        /// Alloc method
        /// </summary>
        /// <param name="parent">Component</param>
        /// <param name="instanceId">Instance Id</param>
        /// <returns>Returns allocated Component</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new SidebarFirstscreen(parent, instanceId);
        }

        // ITimer interface implement
        /// <summary>
        /// OnTimer method
        /// </summary>
        /// <returns>Returns bool value of OnTimer process</returns>
        public bool OnTimer()
        {
            ReloadChild();
            UpdateElements();
            UpdateItem();
            return false; // No update
        }

        /// <summary>
        /// OnCategoryChanged method
        /// </summary>
        public void OnCategoryChanged()
        {
            StartReloadChildTimer();
        }

        /// <summary>
        /// OnDisclaimerChanged method
        /// </summary>
        /// <param name="arg">Argument</param>
        public void OnDisclaimerChanged(object arg)
        {
            FSLogger.DebugC("");
            if (!(Singleton<Disclaimer>.GetInstance().IsDisclaimerAgreeDefault()))
            {
                StartReloadChildTimer();
            }
        }

        /// <summary>
        /// OnBPIEvent method
        /// </summary>
        /// <param name="e">BPIEvent</param>
        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.InfoC("%s1", FSLogger.GetEnumName(e));
            switch (e)
            {
                case BPIEvent.LANGUAGE_CHANGE:
                    if (Singleton<AddToHomeManager>.GetInstance().HasAddInfo(AddToHomeManager.AddType.FCTILE))
                    {
                        FSLogger.InfoC("Request to change category to add tile");
                        Singleton<AddToHomeManager>.GetInstance().SwitchPageAndAddComponent(AddToHomeManager.AddType.FCTILE);
                    }
                    break;
            }
        }

        private void RegisterEvent()
        {
            BPIFactory.GetInstance().RegisterEvent(this);
            Singleton<Disclaimer>.GetInstance().RegisterEventHandler(this);
            Singleton<CategoryListManager>.GetInstance().RegisterCategoryChangedListener(this);
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this, componentObserveMask);
        }

        private void UnregisterEvent()
        {
            Singleton<CategoryListManager>.GetInstance().UnregisterCategoryListChangedListener(this);
            Singleton<Disclaimer>.GetInstance().UnregisterEventHandler(this);
            BPIFactory.GetInstance().UnregisterEvent(this);
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(this, componentObserveMask);
        }

        private void StartReloadChildTimer()
        {
            try
            {
                if (!Valid)
                {
                    FSLogger.ErrorC("%s1 exit", ID);
                    return;
                }
                if (reloadTimer == null)
                {
                    reloadTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                    reloadTimer.SetHandler(this);
                }
                else
                {
                    reloadTimer.Stop();
                }
                reloadTimer.Start();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        /// <summary>
        /// OnCompPreCondition method
        /// </summary>
        /// <param name="eventType">CompEventType</param>
        /// <param name="obj">Object</param>
        /// <returns>True</returns>
        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            return true;
        }
        /// <summary>
        /// OnCompPostCondition method
        /// </summary>
        /// <param name="eventType">CompEventType</param>
        /// <param name="obj">Object</param>
        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
        }

        /// <summary>
        /// OnCompNotify method
        /// </summary>
        /// <param name="notifyType">CompNotifyType</param>
        /// <param name="obj">Object</param>
        public void OnCompNotify(CompNotifyType notifyType, object obj)
        {
            FSLogger.InfoC($"OnCompNotify notifyType: {notifyType}");
            if (obj == null)
            {
                return;
            }
            string classID = (obj as Component)?.ClassID;
            switch (notifyType)
            {
                case CompNotifyType.RELOAD_VIEW:
                    switch (classID)
                    {
                        case "s/setting.layer.edit":
                            Vconf.SetBool(SidebarCommon.QUICKSETTING_LOAD, true);
                            // DO NOT modify it's path and line number
                            FSLogger.ErrorC("quick_setting_load_done is set as TRUE");
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Id of SidebarFirstscreen
        /// </summary>
        public static readonly string CLASS_ID = "s/firstscreen";

        private static readonly uint TIMER_DELAY = 500;

        private CSTimer reloadTimer = null;

        private readonly uint componentObserveMask = Mask.NotifyType.Run;

        private SidebarCompFirstScreenCache compSidebarCache = null;
    }


}
