/*
 * Hosts the service-provider wizard activity. It initialises shared helper singletons, builds the
 * zip code, provider selection and completion pages on the content layer, and registers them with
 * the base wizard. Window resize, key and focus handlers are attached in OnCreate and removed in
 * OnDestory. Each handler is routed to the page that CCommonUtil.curShowingPageName names.
 * Rotation handling keeps the last seen orientation in curOrientation, so only a real orientation
 * change rebuilds a page's top area. The other lifecycle overrides only log and defer to the base
 * class.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.Applications;
using Tizen.TV.Service.Wizard;
using CSServiceProvider.Common;
using CSServiceProvider.Model;
using CSServiceProvider.SrcView;

namespace Com.Quavilor.TV.Wizard.Activity.WizardActivityCSSP
{
    class SPActivity : WizardActivity
    {
        public static readonly string ACTIVITY_ID = "CSPage-SP";
        public static readonly string DOXYGEN = "CSPage-SP";
        /// <summary>
        /// Single shared activity, created lazily by Alloc; later calls reuse it.
        /// </summary>
        private static SPActivity? instance = null;
        private Window.WindowOrientation curOrientation = Window.WindowOrientation.Landscape;
        private ZipCodePage? zipCodePage = null;
        private ProviderSelPage? providerSelPage = null;
        private CompletePage? completePage = null;

        public SPActivity(string activityId) : base(activityId)
        {
            SPLog.Info("WizardType:" + WizardData.GetWizardType());
        }

        /// <summary>
        /// Returns the shared activity, creating it with ACTIVITY_ID on the first call. The page
        /// list and start page lookups only feed the log and do not affect the returned instance.
        /// </summary>
        public static SPActivity Alloc()
        {
            SPLog.Info("Alloc");
            if (instance == null) {
                instance = new SPActivity(ACTIVITY_ID);
            }

            List<string>? pageNameList;

            WizardData.GetAllPageListFromJson(out pageNameList);
            SPLog.Info("GetAllPageListFromJson count:" + pageNameList.Count);

            string startPage = WizardData.GetStartPageParameter();

            SPLog.Info("startPage:" + startPage);

            return instance;
        }

        public override void OnCreate(Layer contentlayer)
        {
            // The helper singletons are initialised before base.OnCreate runs and before any page
            // is constructed.
            CSSPMagicKey.Instance.Init();
            TtsUtil.Instance.Init();
            Notify.Instance.Init();
            RecommenderUtil.Instance.Init();
            MbrEvent.Init();
            SliveProvider.Instance.Init();
            SettingDataProvider.Init();

            base.OnCreate(contentlayer);

            // Seeds curOrientation, so the first Resized event is compared with the orientation at
            // creation rather than with the Landscape default.
            curOrientation = Window.Instance.GetCurrentOrientation();

            Tizen.NUI.Window.Instance.Resized += WindowRotated;
            Tizen.NUI.Window.Instance.KeyEvent += new EventHandler<Window.KeyEventArgs>(Instance_KeyEvent);
            Tizen.NUI.Window.Instance.FocusChanged += new EventHandler<Window.FocusChangedEventArgs>(Instance_FocusChanged);

            // Every page gets the same activity id and content layer. The name strings given here
            // match the cases the event switches below test against
            // CCommonUtil.curShowingPageName.
            zipCodePage = new ZipCodePage(base.ActivityId, "ZipCodePage", contentlayer);
            providerSelPage = new ProviderSelPage(base.ActivityId, "ProviderSelPage", contentlayer);
            completePage = new CompletePage(base.ActivityId, "ProviderCompletePage", contentlayer);

            // All three pages go into the product list, but the mobile list below gets only the
            // zip code and provider pages. If either list is null, the null-conditional skips its
            // Add calls.
            base.ProdPageList?.Add(zipCodePage.PageName, zipCodePage);
            base.ProdPageList?.Add(providerSelPage.PageName, providerSelPage);
            base.ProdPageList?.Add(completePage.PageName, completePage);

            base.MobilePageList?.Add(zipCodePage.PageName, zipCodePage);
            base.MobilePageList?.Add(providerSelPage.PageName, providerSelPage);
        }

        public override void OnDestory()
        {
            SPLog.Err("");

            // A new delegate for the same method and target matches the one added in OnCreate, so
            // these removals detach the handlers before base teardown runs.
            Tizen.NUI.Window.Instance.Resized -= WindowRotated;
            Tizen.NUI.Window.Instance.KeyEvent -= new EventHandler<Window.KeyEventArgs>(Instance_KeyEvent);
            Tizen.NUI.Window.Instance.FocusChanged -= new EventHandler<Window.FocusChangedEventArgs>(Instance_FocusChanged);

            base.OnDestory();
        }

        public override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            SPLog.Err("");
            base.OnAppControlReceived(e);
        }

        public override void OnPause()
        {
            SPLog.Err("");
            base.OnPause();
        }

        public override void OnResume()
        {
            SPLog.Err("");
            base.OnResume();
        }

        public override bool OnMessageReceived(string from, string message, ref string reply)
        {
            SPLog.Err("");
            return base.OnMessageReceived(from, message, ref reply);
        }

        /// <summary>
        /// Resized fires on any size change, and it is treated as a rotation only when the reported
        /// orientation is a real one that differs from curOrientation. Example: Landscape to
        /// Portrait updates curOrientation and reinitialises the top area, while Portrait to
        /// Portrait or NoOrientationPreference returns early. Exceptions are logged and not passed
        /// back to the window event.
        /// </summary>
        private void WindowRotated(object? sender, Window.ResizedEventArgs e)
        {
            try {
                Window.WindowOrientation newOrientation = Window.Instance.GetCurrentOrientation();
                SPLog.Err("curOrientation: " + curOrientation + ", newOrientation: " + newOrientation);

                if ( newOrientation == Window.WindowOrientation.NoOrientationPreference ||
                     newOrientation == curOrientation ) {
                    SPLog.Err("Window is not rotated");
                    return;
                }

                // Stored before UpdateTopArea, so a repeated Resized with the same orientation is
                // ignored.
                curOrientation = newOrientation;
                UpdateTopArea();
            } catch (Exception ex) {
                SPLog.Err(ex.Message + " : " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reinitialises the top area of only the page currently shown; any other name, including
        /// an empty one, is logged and ignored.
        /// </summary>
        private void UpdateTopArea()
        {
            SPLog.Err("curShowingPageName: " + CCommonUtil.curShowingPageName);

            switch (CCommonUtil.curShowingPageName) {
            case "ZipCodePage":
                zipCodePage?.InitTop();
                break;
            case "ProviderSelPage":
                providerSelPage?.InitTop();
                break;
            case "ProviderCompletePage":
                completePage?.InitTop();
                break;
            default:
                SPLog.Err("Do nothing.");
                break;
            }
        }

        /// <summary>
        /// Acts only on key-down while some page name is set. XF86Exit is logged and left alone,
        /// and every other key, including a null KeyPressedName, is passed to CSSPMagicKey.AddKey.
        /// </summary>
        private void Instance_KeyEvent(object? sender, Window.KeyEventArgs e)
        {
            SPLog.Start("");
            try {
                if (e.Key.State == Key.StateType.Down  &&
                    CCommonUtil.curShowingPageName != string.Empty ) {
                    switch (e.Key.KeyPressedName) {
                        case "XF86Exit":
                            SPLog.Info("Handled by wizard.");
                            break;
                        default:
                            SPLog.Info(e.Key.KeyPressedName ?? "");
                            CSSPMagicKey.Instance.AddKey(e.Key.KeyPressedName);
                            break;
                    }
                }
            } catch(Exception ex) {
                SPLog.All(ex.ToString());
            }
        }

        /// <summary>
        /// Forwards the window focus gain or loss to the page currently shown; when no case
        /// matches, the event is only logged.
        /// </summary>
        private void Instance_FocusChanged(object? sender, Window.FocusChangedEventArgs e)
        {
            try {
                SPLog.Err($"FocusGained: {e.FocusGained}, curShowingPageName: {CCommonUtil.curShowingPageName}");

                switch (CCommonUtil.curShowingPageName) {
                case "ZipCodePage":
                    zipCodePage?.HandleWindowFocusEvent(e.FocusGained);
                    break;
                case "ProviderSelPage":
                    providerSelPage?.HandleWindowFocusEvent(e.FocusGained);
                    break;
                case "ProviderCompletePage":
                    completePage?.HandleWindowFocusEvent(e.FocusGained);
                    break;
                default:
                    SPLog.Err("Do nothing.");
                    break;
                }
            } catch(Exception ex) {
                SPLog.All(ex.ToString());
            }
        }
    }
}
