using System;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppsCommon
{
    /// <summary>
    /// Wrapper of the network utility plugin.
    /// </summary>
    public class NetworkUtilPluginWrapper
    {
        /// <summary>
        /// static instance
        /// </summary>
        private static NetworkUtilPluginWrapper instance = new NetworkUtilPluginWrapper();

        /// <summary>
        /// Network error popup plugin
        /// </summary>
        private UIPlugIn netErrorPopupPlugIn;

        private IUtilityPlugInBase networkUtilPlugin;

        /// <summary>
        /// Init flag
        /// </summary>
        private bool bInit = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkUtilPluginWrapper" /> class.
        /// </summary>
        public NetworkUtilPluginWrapper()
        {
        }

        /// <summary>
        /// Gets the Instance
        /// </summary>
        public static NetworkUtilPluginWrapper Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Init the Plugin.
        /// </summary>
        private void Init()
        {
            // Init runs lazily from CheckNetworkAsync. bInit is set only after both plugins are
            // created. If either creation throws, the next call tries both again.
            try
            {
                AppsCommonLogger.Error(string.Empty);
                /// Initialization the Plugin.
                if (!this.bInit)
                {
                    this.networkUtilPlugin = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFNetworkUtilPlugin");
                    AppsCommonLogger.Error("Create SAFNetworkUtilPlugin success.");

                    this.netErrorPopupPlugIn = UIPlugInFactory.Instance.CreateUIPlugIn("SAFNetErrorPopupPlugIn");
                    AppsCommonLogger.Error("Create SAFNetErrorPopupPlugIn success.");

                    this.bInit = true;
                }

                AppsCommonLogger.Error(string.Empty);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Sends the IsNetworkConnectedAsyncRequested.
        /// </summary>
        /// <param name="functionName">functionName</param>
        /// <param name="param">Parameters</param>
        public void CheckNetworkAsync(string functionName, object[] param)
        {
            try
            {
                this.Init();
                AppsCommonLogger.Error("CheckNetworkAsync");
                // Without a plugin the request is dropped and nothing is called back.
                if (this.networkUtilPlugin != null)
                {
                    // functionName and param are passed through unchanged. Results arrive through
                    // the plugin, not through this method.
                    this.networkUtilPlugin.CallAPI(functionName, param);
                    AppsCommonLogger.Error("CheckNetworkAsync end!");
                }
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("CheckNetworkAsync Exception = " + ex.Message);
            }
        }

        /// <summary>
        /// Get the network status.
        /// </summary>
        /// <returns>network status</returns>
        public bool GetNetworkStatus()
        {
            bool bNetWorkNormal = false;

            try
            {
                // This reads the flag synchronously, unlike CheckNetworkAsync, which goes through
                // the plugin.
                bNetWorkNormal = FSNetworkUtil.FlagNetworkConnected();
                AppsCommonLogger.Error("bNetWorkNormal = " + bNetWorkNormal);
            }
            catch (Exception ex)
            {
                AppsCommonLogger.Error("GetNetworkStatus Exception = " + ex.Message);
                // A failed status read counts as connected, so a broken check never blocks network
                // work.
                bNetWorkNormal = true;
            }

            return bNetWorkNormal;
        }

        /// <summary>
        /// check the network status
        /// </summary>
        /// <param name="showErrPopup">true : network state is not ok, show network error popup \ false : network state is not ok, not show network error popup</param>
        /// <returns>True : network state is ok \ False : network state is not ok</returns>
        public bool CheckNetWork(bool showErrPopup = true)
        {
            // for simluator
            if (AppsCommonFunction.Instance.IsSDKEmulator())
            {
                return true;
            }

            // in retail mode always return true
            if (AppsCommonFunction.Instance.IsSystemRetailMode())
            {
                return true;
            }

            // The emulator and retail-mode checks above return before the network flag is read.
            AppsCommonLogger.Error("showErrPopup:" + showErrPopup);
            if (this.GetNetworkStatus() == false)
            {
                if (showErrPopup == true)
                {
                    AppsCommonLogger.Error("show network abnormal popup");
                }
                else
                {
                    AppsCommonLogger.Error("Don't need show network abnormal popup");
                }

                return false;
            }

            return true;
        }
    }
}
