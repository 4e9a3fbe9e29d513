/*
 * Static checks of the SSO sign-in state. GetSSOLoginState returns the Sso library's status code,
 * falling back to 0 (logout) when the call throws or returns -1. IsLogin first reads the
 * login-status config value and only asks the Sso library about accounts and temporary logout when
 * that value is not 1. CheckEnforceLogin passes through the library's enforce-login check. No
 * state is kept between calls, and Init only logs.
 */
using System;

namespace Tizen.TV.Service.AppsCommon
{
    using Tizen.TV.Service.CoBA.Common;

    /// <summary>
    /// Sso Warpper
    /// </summary>
    public class SSOWrapper
    {
        /// <summary>Login states GetSSOLoginState returns.</summary>
        public enum IDPLoginState
        {
            IDP_LOGOUT = 0,
            IDP_LOGIN = 1,
            IDP_LOGIN_ERROR = 2,
        }

        /// <summary>
        /// load sso lib
        /// </summary>
        public static void Init()
        {
            AppsCommonLogger.Error(string.Empty);
        }

        /// <summary>
        /// Get login state.
        /// </summary>
        /// <returns>login state 0:logout, 1:login</returns>
        public static int GetSSOLoginState()
        {
            AppsCommonLogger.Error(string.Empty);
            int result = 0;
            try
            {
                result = Sso.Sso.GetLoginStatus();
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exceptions : " + ex);
            }

            // A -1 from the library is reported as 0, so callers see logout. For example, -1
            // becomes 0, while 1 or 2 are returned unchanged.
            if (result == -1)
            {
                result = 0;
            }

            AppsCommonLogger.Error("Sso.GetLoginStatus()  ret = " + result);

            return result;
        }

        /// <summary>
        /// check the sso login state
        /// </summary>
        /// <returns>True : login \ False : not login</returns>
        public static bool IsLogin()
        {
            try
            {
                using (new CheckTime("IsLogin", "IsLogin"))
                {
                    FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DbLoginStatus, out int loginState);
                    AppsCommonLogger.Error("db/sso/login_status: " + loginState);
                    if (loginState == 1)
                    {
                        return true;
                    }

                    // When the config value is not 1, login is reported only if at least one
                    // account exists and CheckTemporaryLogoutCondition returns true.
                    bool hasAccount = Sso.Sso.GetAccountNumber() != 0;
                    return hasAccount && Sso.Sso.CheckTemporaryLogoutCondition() ? true : false;
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exceptions : " + ex.Message);
                // Any exception, including one from the config read, makes IsLogin report true.
                return true;
            }
        }

        /// <summary>
        /// check the enforce login condition is match or not
        /// </summary>
        /// <returns>True : match \ False : not match</returns>
        public static bool CheckEnforceLogin()
        {
            bool result = false;
            try
            {
                result = Sso.Sso.CheckEnforceLoginCondition();
                AppsCommonLogger.Error("enforce : " + result);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exceptions : " + ex.Message);
                // If the check throws, the enforce-login condition is treated as met.
                result = true;
            }

            return result;
        }
    }
}
