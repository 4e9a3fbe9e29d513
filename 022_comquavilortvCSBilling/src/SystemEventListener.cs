/*
 * Turns platform notifications into billing reactions once Init has run on the shared Instance. A
 * power change into ambient Zen mode, or any menu language change, marks a started payment as
 * cancelled and exits billing. High contrast and enlarge setting changes are re-broadcast as named
 * events through Core.EventMediator. A sign-in state change asks the current view to show its
 * sign-out popup.
 */
using System;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Manager;

namespace com.quavilor.tv.CSBilling
{
    public class SystemEventListener
    {
        /// <summary>
        /// Created eagerly when the type loads; Init should run once on it, because each call adds
        /// the power handler to Deviced.StateChanged again.
        /// </summary>
        private static readonly SystemEventListener instance = new SystemEventListener();

        public static SystemEventListener Instance => instance;

        /// <summary>
        /// Registers the handlers below: power and ambient mode, accessibility and menu language
        /// settings, and the account's sign-in state.
        /// </summary>
        public void Init()
        {
            BillingLogger.Start();
            Deviced.StateChanged += OnPowerStateChanged;
            Vconf.NotifyKeyChanged(Core.CommonDefines.Vconf.MENU_HIGHCONTRAST, OnHighContrastChanged);
            Vconf.NotifyKeyChanged(Core.CommonDefines.Vconf.MENU_ENLARGE, OnEnlargeChanged);
            Vconf.NotifyKeyChanged(Core.CommonDefines.Vconf.MENU_WIDGET_LANGUAGE, OnLanguageChanged);
            Sso.SubscribeLoginState(OnLoginStateChanged, IntPtr.Zero);
        }

        private static void OnPowerStateChanged(object sender, PowerStateChangedEventArgs e)
        {
            BillingLogger.Info("previous power state : " + e.PrevState.ToString());
            BillingLogger.Info("changed power state : " + e.CurState.ToString());
            BillingLogger.Info("previous ambient mode : " + e.PrevMode.ToString());
            BillingLogger.Info("current ambient mode : " + e.CurMode.ToString());

            // Only the Normal to Zen transition ends billing; other power or mode changes are just
            // logged. A payment still at None keeps that state, so only a started payment is
            // recorded as Cancelled before BillingExit.
            if (e.PrevMode == AmbientMode.Normal && e.CurMode == AmbientMode.Zen)
            {
                if (Core.PaymentManager.Instance.PayState != Core.PaymentState.None)
                {
                    Core.PaymentManager.Instance.PayState = Core.PaymentState.Cancelled;
                }

                BillingProcessManager.Instance.BillingExit();
            }
        }

        private void OnHighContrastChanged(IntPtr node, IntPtr userData)
        {
            BillingLogger.Info("");
            Core.EventMediator.Trigger("EVENT_HIGHCONTRAST_CHANGED", null);
        }

        private void OnEnlargeChanged(IntPtr node, IntPtr userData)
        {
            BillingLogger.Info("");
            Core.EventMediator.Trigger("EVENT_ENLARGE_CHANGED", null);
        }

        /// <summary>
        /// Unlike the two accessibility handlers, this one notifies no views; it cancels a started
        /// payment and exits billing on every language change.
        /// </summary>
        private void OnLanguageChanged(IntPtr node, IntPtr userData)
        {
            BillingLogger.Info("");
            if (Core.PaymentManager.Instance.PayState != Core.PaymentState.None)
            {
                Core.PaymentManager.Instance.PayState = Core.PaymentState.Cancelled;
            }

            BillingProcessManager.Instance.BillingExit();
        }

        private void OnLoginStateChanged(IntPtr userData, int result, Sso.LoginState state, string account, string userIcon)
        {
            BillingLogger.Info("state =" + state.ToString());
            // The popup is requested for every reported state, not only a sign-out; with no
            // current view the call is skipped.
            Router.Instance.GetCurrentView()?.ShowAccountSignOutPopup();
        }
    }
}
