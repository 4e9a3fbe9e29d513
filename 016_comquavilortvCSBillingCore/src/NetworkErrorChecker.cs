/*
 * Classifies billing server responses by reading the "status" field of their JSON body and
 * matching it against fixed codes or lists from CommonDefines. Every public check goes through
 * GetStatus, which yields an empty string when the body cannot be parsed as a JSON object, so such
 * bodies match none of the fixed codes. VerifyNetworkErrorType adds a device-side diagnosis for
 * two codes by inspecting the network type, saved Wi-Fi configurations and Wi-Fi state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Tizen.Network.WiFi;
using Tizen.TV.Application;
using Tizen.TV.Network.TVConnection;


namespace com.quavilor.tv.CSBilling.Core
{
    public class NetworkErrorChecker
    {
        /// <summary>
        /// Status codes matched by IsRecoverableTVError alongside "1112222".
        /// </summary>
        const string DEVICE_INFORMATION_MISSING = "301006";
        const string ATOKEN_EXPIRED = "301007";


        public bool IsNetworkErrorSuspected(string rsp)
        {
            string status = GetStatus(rsp);
            return CommonDefines.INTERNAL_ERROR_STATUS_SUSPECTED_OF_HAVING_NETWORK_PROBLEM_ARRAY.Contains(status);
        }

        public bool IsGateWayError(string rsp)
        {
            string status = GetStatus(rsp);
            return status == "1111111";
        }

        public bool IsNetworkError(string rsp)
        {
            string status = GetStatus(rsp);
            return status == "1111666" ||
                status == "1160003";

        }

        /// <summary>
        /// Only checks type and emptiness: null, a non-string object or "" count as invalid, while
        /// a whitespace-only or non-JSON string counts as valid.
        /// </summary>
        public bool IsInvalidServerRsp(Object rsp)
        {
            if (rsp == null || false == (rsp is string) || string.IsNullOrEmpty(rsp as string))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Maintenance is tested before the offline codes, so the maintenance status always yields
        /// SERVER_UNDER_MAINTENANCE. "1111666" and "1111111" trigger the device-side diagnosis. Any
        /// other status, including an empty one from an unparsable body, gives UNDEFINED_ERROR.
        /// </summary>
        public NetworkErrorType VerifyNetworkErrorType(string rsp)
        {
            string status = GetStatus(rsp);
            bool isUnderMaintenance = status == CommonDefines.CHECKOUT_SERVER_RESPONSE_STATUS_SERVER_UNDER_MAINTENANCE_ERROR;
            bool isNeedVerify = status == "1111666" || status == "1111111";

            // Only logs whether the helper app is installed; it does not change the returned type.
            if (status == "2000003" || status == "1160003")
            {
                PrintBillingHelperInstallStatus();
            }
            if (isUnderMaintenance)
                return NetworkErrorType.SERVER_UNDER_MAINTENANCE;
            else if (isNeedVerify)
                return VerifyNetworkErrorTypeForOffline();
            else
                return NetworkErrorType.UNDEFINED_ERROR;
        }

		/// <summary>
		/// A network type other than "Wireless" gives NETWORK_NOT_CONNECTED; that comparison is
		/// case-sensitive, and a null or empty type falls into this case. On wireless, no saved
		/// Wi-Fi configuration gives NETWORK_UNAVAILABLE. Saved configurations with Wi-Fi off give
		/// WIFI_NOT_ENABLED, and with Wi-Fi on they give NETWORK_NOT_CONNECTED. Any exception from
		/// the platform calls yields UNDEFINED_ERROR.
		/// </summary>
		private NetworkErrorType VerifyNetworkErrorTypeForOffline()
		{
			BillingLogger.Start();
			try
			{
				string networkType = Tizen.TV.Network.TVConnection.NetworkAPIs.GetNetworkType();
				BillingLogger.Info("networkType: " + networkType);
				if (!string.IsNullOrEmpty(networkType) && networkType.Equals("Wireless"))
				{
					if (IsExistWifiSetupInfo())
					{
						if (IsWifiSettingValueOn())
						{
							return NetworkErrorType.NETWORK_NOT_CONNECTED;
						}
						else
						{
							return NetworkErrorType.WIFI_NOT_ENABLED;
						}
					}
					else
					{
						return NetworkErrorType.NETWORK_UNAVAILABLE;
					}
				}
				else
				{
					return NetworkErrorType.NETWORK_NOT_CONNECTED;
				}
			}
			catch (Exception e)
			{
				BillingLogger.Err("Exception: " + e.Message);
				return NetworkErrorType.UNDEFINED_ERROR;
			}
		}

		private bool IsExistWifiSetupInfo()
		{
			BillingLogger.Start();
			IEnumerable<WiFiConfiguration> wifis = WiFiManager.GetWiFiConfigurations();
			BillingLogger.Info("wifiCount: " + wifis.Count().ToString());
			return wifis.Count() > 0;
		}

		private bool IsWifiSettingValueOn()
		{
			BillingLogger.Start();
			// Starts at 0 so that, if GetWifiState leaves it unchanged, Wi-Fi reads as off; only
			// the value 1 counts as on.
			int wifiEnabled = 0;
			WifiAPIs.GetWifiState(ref wifiEnabled);
			BillingLogger.Info("wifiEnabled: " + wifiEnabled.ToString());
			return wifiEnabled == 1;
		}

		public bool IsBillingInternalErrorResponse(string rsp)
        {
            string status = GetStatus(rsp);
            return CommonDefines.INTERNAL_ERROR_STATUS_ARRAY.Contains(status);
        }

        /// <summary>
        /// Uses substring matching, so a status such as "99301007" also counts as recoverable; an
        /// empty status contains none of the codes and yields false.
        /// </summary>
        public bool IsRecoverableTVError(string rsp)
        {
            List<string> statuses = new List<string>();
            statuses.Add("1112222");
            statuses.Add(DEVICE_INFORMATION_MISSING);
            statuses.Add(ATOKEN_EXPIRED);

            string status = GetStatus(rsp);
            foreach (string target in statuses)
            {
                if (status.Contains(target))
                {
                    return true;
                }
            }

            return false;
        }

        private void PrintBillingHelperInstallStatus()
        {
            bool isInstall = AppManagerExtension.IsApplicationInstalled("com.quavilor.tv.billing-helper");
            BillingLogger.Info($"helper is installed? [{isInstall}]");
        }

        /// <summary>
        /// Parse failures, including a null or non-object body, are logged and turned into an empty
        /// status instead of propagating.
        /// </summary>
        private string GetStatus(string serverResponseData)
        {
            string status;

            try
            {
                JsonObject jsonObj = JsonNode.Parse(serverResponseData).AsObject();
                status = Utils.JsonParser.ParsingString(jsonObj, "status", "1160003");
            }
            catch (Exception e)
            {
                BillingLogger.Info(e.Message);
                BillingLogger.Info(e.StackTrace);
                return string.Empty;
            }

            return status;
        }
	}
}
