/*
 * Subscribes to single-sign-on login state changes and forwards them to the shared callback: 0
 * with an empty string on logout, and 1 with the current login id for any other state. The
 * subscription is made in Init, and GetLoginIDFromSSO can also be called on its own to read the
 * id.
 */
using System;
using Tizen.TV.Service.Sso;
using Logger = MultiControlApp.Common.Logger;

namespace MultiControlApp.ExternEvent
{
    internal class SSOLoginStateChangeEventReceiver : ExternEventReceiver
    {
        /// <summary>
        /// Kept in a static field so the delegate handed to the subscription stays referenced.
        /// </summary>
        private static Sso.SubscribeLoginStateCallback ssoLoginStateCallback;

        public SSOLoginStateChangeEventReceiver(Action<EventType, int, string> income)
        {
            ExternEventType = EventType.SSOLOGINSTATECHANGE;
            CallBack = delegate (int v, string s)
            {
                income(ExternEventType, v, s);
            };
        }

        protected override void Init()
        {
            ExternEventType = EventType.SSOLOGINSTATECHANGE;
            ssoLoginStateCallback = OnLoginStateChangedCallback;
            Sso.SubscribeLoginState(ssoLoginStateCallback, IntPtr.Zero);
        }

        private void OnLoginStateChangedCallback(IntPtr userData, int result, Sso.LoginState state, string account, string userIcon)
        {
            Logger.Info("state:::::::::::::::::::::::;;: " + (state == Sso.LoginState.LOGIN ? "LOGIN" : "LOGOUT"));

            // Any state other than LOGOUT counts as logged in.
            bool isLogged = state != Sso.LoginState.LOGOUT;

            int ssoState = 0;
            if (!isLogged)
            {
                ssoState = 0;
                CallBack.Invoke(ssoState, string.Empty);
            }

            if (isLogged)
            {
                ssoState = 1;
                // The id is looked up at callback time and may be null when the lookup fails.
                CallBack.Invoke(ssoState, GetLoginIDFromSSO());
            }
        }

        /// <summary>
        /// Returns null when GetLoginInfo reports a nonzero result or throws
        /// InvalidOperationException or PlatformNotSupportedException; other exceptions propagate.
        /// </summary>
        public static string GetLoginIDFromSSO()
        {
            try
            {
                Sso.LoginInfo loginInfo;
                if (Sso.GetLoginInfo(out loginInfo) != 0)
                {
                    return null;
                }

                return loginInfo.LoginId;
            }
            catch (InvalidOperationException e)
            {
                Logger.Error(e.Message + "\n" + e.StackTrace);
                return null;
            }
            catch (PlatformNotSupportedException e)
            {
                Logger.Error(e.Message + "\n" + e.StackTrace);
                return null;
            }
        }

        public override void Dispose()
        {

        }
    }
}
