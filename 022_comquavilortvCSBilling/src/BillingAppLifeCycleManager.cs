/*
 * Handles the billing application's life-cycle callbacks. InitEnvironment prepares shared
 * services, the text culture, window focus handling and disabled settings items.
 * OnAppControlReceived hands each launch request to BillingAppLauncher and keeps the request so
 * ReplyToCPApp can answer it later. Pause and terminate release the disabled settings items, and
 * pause also ends the billing flow, while resume disables the items again. Window focus changes
 * are turned into pausing and resuming the current view.
 */
using System;
using System.Globalization;
using TextResources = BillingTextResources.TextResources;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.Service.Settings;
using Tizen.TV.System.Information;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling
{
    internal class BillingAppLifeCycleManager
    {
        private readonly IUIProgram uiProgram;
        private readonly BillingAppLauncher appLauncher;
        /// <summary>
        /// Set by every OnAppControlReceived, even to null, and used by ReplyToCPApp to answer the
        /// launch request.
        /// </summary>
        private ReceivedAppControl receivedAppControl;

        public BillingAppLifeCycleManager(IUIProgram uiProgram)
        {
            this.uiProgram = uiProgram;
            appLauncher = new BillingAppLauncher();
        }

        /// <summary>
        /// Initialize Environments
        /// </summary>
        public void InitEnvironment()
        {
            UITaskSchedulerService.Instance.GetUITaskScheduler();

            SystemEventListener.Instance.Init();
            BillingAppGlobalEventListener.Instance.Init();
            BillingKPILog.Instance.Init();
            TtsWrapper.Instance.Init();
            KeyGrabber.Instance.GrabNeedToBlockKeys();

            string language;
            SystemSettings.GetValueString(SystemSettingsKey.LocaleCountry, out language);
            // The LocaleCountry setting is converted to a .NET culture name so that text resources
            // load in the matching language.
            TextResources.Resources.Culture = new CultureInfo(UIUtil.TizenToDotnetLocale(language));

            Window.Instance.FocusChanged += OnWindowFocusChanged;
            // An alpha of zero makes the window background fully transparent.
            Window.Instance.BackgroundColor = new Color(0, 0, 0, 0);

            DisableSettingItems();
        }

        /// <summary>
        /// OnAppControlReceived Routine
        /// </summary>
        public void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            receivedAppControl = e.ReceivedAppControl;
            if (receivedAppControl == null)
            {
                BillingLogger.Err("OnAppControlReceived, ReceivedAppControl is null");
                return;
            }

            var dataCollection = receivedAppControl.ExtraData;
            if (dataCollection == null)
            {
                BillingLogger.Err("OnAppControlReceived, ExtraData is null");
                return;
            }

            // Any exception from the launcher, including its 'no launch type matched' case, is
            // logged and ends the program.
            try
            {
                appLauncher.LaunchBillingClient(dataCollection);
            }
            catch (Exception ex)
            {
                BillingLogger.Err(ex.Message);
                BillingLogger.Err(ex.StackTrace);
                uiProgram.ExitProgram();
            }
            BillingLogger.Info("OnAppControlReceived end");
        }

        /// <summary>
        /// OnResume Routine
        /// </summary>
        public void OnResume()
        {
            DisableSettingItems();
        }

        /// <summary>
        /// OnPause Routine
        /// </summary>
        public void OnPause()
        {
            // Disabled settings items are released while the app is in the background and disabled
            // again in OnResume.
            Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.CSBilling");
            ExitBillingWhenPaused();
        }

        /// <summary>
        /// OnTerminate Routine
        /// </summary>
        public void OnTerminate()
        {
            BillingLogger.Start();
            Settings.RemoveDisabledItemsByAppname("com.quavilor.tv.CSBilling");
            TtsWrapper.Instance.OnTerminate();
            BillingProcessManager.Instance.OnTerminate();
        }

        /// <summary>
        /// Replies to the app that launched billing with the state sent as text; for example, state
        /// 0 is sent as PAY_RESULT "0". The reply mode is always Succeeded. If no request has been
        /// stored, the resulting exception is caught and only logged.
        /// </summary>
        public void ReplyToCPApp(int state, string returnData)
        {
            BillingLogger.Start();
            try 
            {
                var result = new AppControl();
                var mode = AppControlReplyResult.Succeeded;

                result.ExtraData?.Add("PAY_RESULT", state.ToString());
                result.ExtraData?.Add("PAY_DETAIL", returnData);
                BillingLogger.Info("Result: " + state.ToString() + ", Details: " + returnData);

                receivedAppControl.ReplyToLaunchRequest(result, mode);
            }
            catch (Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// DisableSettingItems
        /// </summary>
        private void DisableSettingItems()
        {
            BillingLogger.Info("");
            try
            {
                // Each item is disabled under this app's name, the same name
                // RemoveDisabledItemsByAppname uses. If one call throws, the items after it stay
                // enabled.
                Settings.DisableItem("smarthub-terms", "com.quavilor.tv.CSBilling");
                Settings.DisableItem("quaviloraccount", "com.quavilor.tv.CSBilling");
                Settings.DisableItem("sm-zoom-to-fill", "com.quavilor.tv.CSBilling");
                Settings.DisableItem("picturesize", "com.quavilor.tv.CSBilling");
            }
            catch(Exception e) 
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
        }

        private void ExitBillingWhenPaused()
        {
            // A payment that has left the None state is switched to WinExit before BillingExit
            // runs. An idle payment stays None.
            if (PaymentManager.Instance.PayState != PaymentState.None)
            {
                PaymentManager.Instance.PayState = PaymentState.WinExit;
            }

            BillingProcessManager.Instance.BillingExit();
        }

        private void OnWindowFocusChanged(object sender, Window.FocusChangedEventArgs e)
        {
            BillingLogger.Info("WindowFocusChanged e = " + e.FocusGained.ToString());
            if (e.FocusGained == true)
            {
                OnFocusIn();
            }
            else
            {
                OnFocusOut();
            }
        }

        public void OnFocusIn()
        {
            BillingLogger.Info("");
            RequestManager.Instance.IsFocusIn = true;

            // When RequestManager reports a cached callback, that callback runs in place of
            // resuming the view. Otherwise the current view, if any, is resumed.
            if (RequestManager.Instance.IsFocusOutCached == true)
            {
                RequestManager.Instance.CachedCB();
            }
            else
            {
                Router.Instance.GetCurrentView()?.ResumeView(null);
            }
        }

        public void OnFocusOut()
        {
            BillingLogger.Info("");
            // The flag is cleared before the view is paused, so RequestManager already reads the
            // lost focus while the view pauses.
            RequestManager.Instance.IsFocusIn = false;
            Router.Instance.GetCurrentView()?.PauseView(null);
        }
    }
}
