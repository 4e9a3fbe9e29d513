/*
 * Wraps the platform Sso service: it follows login state changes, reads the login ID and profile
 * icon, and opens the account view. The shared instance subscribes to login-state callbacks in its
 * constructor and turns each one into an SsoLoginEvent of Login or Logout carrying the account ID;
 * Dispose removes that subscription. LaunchAccountView stores the caller's result callback in a
 * field. The fixed onResult delegate calls that field when the platform reports back, so only the
 * most recent caller receives a result.
 */
using System;
using System.Text.Json;
using Tizen.TV.Service.Sso;
using static Tizen.TV.Service.Sso.Sso;


namespace MultiControlApp.Common
{
    internal class SsoManager
    {
        public event SsoLoginEventHandler SsoLoginEvent;
        private static SsoManager _instance;
        /// <summary>
        /// Passed to Sso.ShowAccountView and held in a field, so the same delegate object is reused
        /// and referenced for the manager's lifetime.
        /// </summary>
        private Sso.ShowCallback onResult;
        private Action<SsoAccountViewLaunchResult, SsoAccountViewState> launchAccountViewResult;
        public static SsoManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SsoManager();
                }
                return _instance;
            }
        }
        readonly string quavilorAccountApp = "com.example.tv.MultiControlApp";

        private SsoManager()
        {
            Sso.SubscribeLoginState(OnLoginStateChangedCallback, IntPtr.Zero);

            // Placeholder so onResult has a target if the platform reports back before any
            // LaunchAccountView call; it only logs.
            launchAccountViewResult = (SsoAccountViewLaunchResult result, SsoAccountViewState state) =>
            {
                Logger.Error("Dummy");
            };

            onResult = (IntPtr UserData, int success, int state) =>
            {
                Logger.Info("onResult");
                // Any code other than SHOW_SUCCESS is reported as Unsupported; the raw state int
                // is cast to SsoAccountViewState as is.
                var result = success != (int)Sso.ShowResult.SHOW_SUCCESS ? SsoAccountViewLaunchResult.Unsupported : SsoAccountViewLaunchResult.OK;
                launchAccountViewResult(result, (SsoAccountViewState)state);
            };

            // Attaching a handler here gives SsoLoginEvent at least one subscriber, so the Invoke
            // calls in the login callback do not run on a null delegate.
            SsoLoginEvent += new SsoLoginEventHandler(SsoManager_SsoLoginEvent);
        }

        private void SsoManager_SsoLoginEvent(SsoLoginStatus status, object data)
        {
            Logger.Info($"SsoLoginStatus: {status}");
        }

        private void OnLoginStateChangedCallback(IntPtr userData, int result, Sso.LoginState state, string account, string userIcon)
        {
            var isLoggedIn = state == Sso.LoginState.LOGIN;
            Logger.Info("state : " + (isLoggedIn ? "LOGIN " + account : "LOGOUT"));
            if (!isLoggedIn)
            {
                SsoLoginEvent.Invoke(SsoLoginStatus.Logout, string.Empty);
            }
            else
            {
                // A null or empty account is filled in by querying the service. If that also
                // fails, subscribers still get Login, with an empty ID.
                if (account != null && account != string.Empty)
                {
                    SsoLoginEvent.Invoke(SsoLoginStatus.Login, account);
                }
                else
                {
                    string loginID;
                    try
                    {
                        loginID = GetLoginIDFromSSO();
                        Logger.Info(loginID);
                    }
                    catch (Exception e)
                    {
                        Logger.Error(e.Message + " , " + e.StackTrace);
                        loginID = string.Empty;
                    }
                    SsoLoginEvent.Invoke(SsoLoginStatus.Login, loginID);
                }
            }
        }

        public string GetLoginIDFromSSO()
        {
            LoginInfo loginInfo;
            try
            {
                var sr = Sso.GetLoginInfo(out loginInfo);
                // A non-success code becomes an exception that the first catch below handles, so
                // every failure path ends in the empty-string return; callers must treat empty as
                // no ID.
                if (sr != (int)Sso.GetInfoResult.GET_INFO_SUCCESS)
                {
                    throw new InvalidOperationException("fail get login info");
                }
                return loginInfo.LoginId;
            }
            catch (InvalidOperationException ioe)
            {
                Logger.Error("invalid operation " + ioe.Message + " , " + ioe.StackTrace);
            }
            catch (PlatformNotSupportedException pnse)
            {
                Logger.Error("not support " + pnse.Message + " , " + pnse.StackTrace);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " , " + e.StackTrace);
            }
            return string.Empty;
        }
        
        /// <summary>
        /// get profile image path
        /// </summary>
        /// <returns></returns>
        public string GetSSOProfileIconPath()
        {
            // Only the parse outcome decides the result. A missing or malformed UserIcon makes
            // parsing or enumeration throw, which is logged and leaves the empty string.
            var result = string.Empty;
            LoginInfo info;
            Sso.GetLoginInfo(out info);
            JsonDocument doc = null;

            try
            {
                doc = JsonDocument.Parse(info.UserIcon);

                if (doc != null)
                {
                    // Expects a JSON array of objects. Every iconPath_user_custom property found
                    // is assigned in turn, so the last one wins, e.g.
                    // [{"iconPath_user_custom":"a"},{"iconPath_user_custom":"b"}] gives "b".
                    foreach (var iconset in doc.RootElement.EnumerateArray())
                    {
                        foreach (var property in iconset.EnumerateObject())
                        {
                            if (property.Name == "iconPath_user_custom")
                            {
                                result = property.Value.ToString();
                            }
                        }
                    }
                }

            }catch(Exception e)
            {
                Logger.Info((e.ToString() + "SSO icon"));
            }
            finally
            {
                // JsonDocument rents pooled buffers, so it is disposed even when parsing fails.
                doc?.Dispose();
            }

            return result;
        }
        

        /// <summary>
        /// show SSO view
        /// </summary>
        /// <param name="launchResult"></param>
        /// <exception cref="ArgumentNullException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public void LaunchAccountView(Action<SsoAccountViewLaunchResult, SsoAccountViewState> launchResult)
        {
            Logger.Debug("launch account view");
            // The callback is stored before ShowAccountView so that onResult routes to this
            // caller. A null argument throws before the view is requested, and each call replaces
            // the previous caller's callback.
            launchAccountViewResult =
                launchResult ?? throw new ArgumentNullException(nameof(launchResult));
            var result = Sso.ShowAccountView(quavilorAccountApp, onResult);

            if (result != (int)Sso.ShowResult.SHOW_SUCCESS)
            {
                throw new InvalidOperationException("fail launch account view");
            }
        }

        public bool IsLogin()
        {
            try
            {
                // Any nonzero status counts as logged in; every exception is logged and reported
                // as not logged in.
                return Sso.GetLoginStatus() != 0;
            }
            catch (InvalidOperationException ioe)
            {
                Logger.Error("invalid operation " + ioe.Message + " , " + ioe.StackTrace);
            }
            catch (PlatformNotSupportedException pnse)
            {
                Logger.Error("not support " + pnse.Message + " , " + pnse.StackTrace);
            }
            catch (Exception e)
            {
                Logger.Error(e.Message + " , " + e.StackTrace);
            }
            return false;
        }

        public void Dispose()
        {
            Sso.UnsubscribeLoginState();
        }
    }
}
