using LitJson;
using Tizen.TV.Network.TVConnection;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Whether the TV reaches its network gateway; a failed check can show the network error popup.
    /// </summary>
    public class NetWorkWrapper
    {
        public static void Init()
        {
            AppsLogger.Log("network status = " + GetNetworkStatus());
        }

        public static bool GetNetworkStatus()
        {
            bool isPingSucceed = false;
            NetworkProfileAPIs.ConnProfileCheckDefaultGateway(ref isPingSucceed);
            return isPingSucceed;
        }

        /// <summary>
        /// True when the network is up; else false, after showing the network error popup (which
        /// gives focus back to lastFocus) when showErrorPopup is set.
        /// </summary>
        public static bool CheckNetWork(FluxViewEx lastFocus, bool showErrorPopup = true)
        {
            if (GetNetworkStatus())
            {
                return true;
            }
            AppsLogger.Log("network is not connected", AppsLogger.LogLevel.LOG_ERROR);
            if (showErrorPopup)
            {
                JsonData param = new JsonData();
                param["msgBoxType"] = (int)CommonDefines.MsgBoxType.eMsgBoxTypeNetwork;
                PopupController.ShowPopup(CommonDefines.PopupType.NetworkErrorPopup, lastFocus, param, null);
            }
            return false;
        }
    }
}
