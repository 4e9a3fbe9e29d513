using System;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Tizen.TV.Security.Privilege;

namespace com.quavilor.tv.CSBilling.Core
{
    /**
    * @brief BillingRequestAPICallbackEventArgs Class contains the BillingRequestAPICallback event information.
    */
    public class BillingRequestAPICallbackEventArgs : System.EventArgs
    {
        private string result ;
        public BillingRequestAPICallbackEventArgs(string result)
        {
            this.result = result;
        }
        /**
        * @brief Gets the JSON object string as a request_api result.
        * @return the request_api result
        */
        public string Result
        {
            get { return this.result; }
        }

    }
    /**
    * @brief BillingPlugin Class provides the interface to call the APIs related Billing Plugin.
    */
    public class BillingPlugin
    {
        private ServerAPIVersionController serverAPIVersionController = new ServerAPIVersionController();

        /**
        * @brief The event which occur at API Responses.
        */
        public event BillingRequestAPICallbackEventHandler RequestAPIEventHandler;

        /**
        * @brief Constructor
        */
        public BillingPlugin()
        {
            // The privilege check runs first, so a denied or failed check throws out of the
            // constructor before any callback is registered with the native library.
            BillingLogger.Info("");
            CheckBillingPrivilage();
            InitBLServerTypeStringDic();
            SetRequestAPICallback();
        }

        /**
        * @brief Requests the API
        * @param[in] ApiName
        *            The API name, if the API requires an HMAC value, set the value to NULL. In this case, the Billing library makes the HMAC value.
        * @param[in] RequestInfo
        *            Parameters to be transmitted to the server, sent in JSON string type.
        * @param[in] ApiOptionalData
        *            Parameters to request authentication for POST calls, not used when requesting authentication for GET calls. In this case, use only with Initialize-related APIs.
        * @param[in] ServerType
        *            The BillingRequestServerType prescribes the server type for the communication. 
        * @return if the function succeeds, it returns @c true. if it fails, it returns @c false.
        * @see BillingRequestServerType
        */
        public bool RequestAPI(string strApiName, string strRequestInfo, string strApiOptionalData , BillingRequestServerType eServerType )
        {
            BillingLogger.Info("RequestAPI: " + strApiName);

            // The name may be changed to a current name before it is forwarded, and the converted
            // name is logged next to the one passed in.
            string strApiNameConverted = serverAPIVersionController.UpdateRequestAPIName(strApiName, strRequestInfo, strApiOptionalData);
            BillingLogger.Info("convert result : [" + strApiNameConverted + "]");

        	// The server type crosses to native code as its integer enum value.
        	return Interop.Billing.request_api ( strApiNameConverted, strRequestInfo, strApiOptionalData, (int)eServerType ) ;
        }

        private void SetRequestAPICallback()
        {
            BillingLogger.Info("SetRequestAPICallback");

            // The GCHandle keeps this object reachable and gives native code a pointer that comes
            // back as user_data in RequestAPICallback.
            IntPtr thisPtr = GCHandle.ToIntPtr(GCHandle.Alloc (this));
            // The delegate is kept in a field so the garbage collector cannot collect it while
            // native code still holds its function pointer.
            onRequestAPICallback = RequestAPICallback;
            Interop.Billing.set_request_api_callback(onRequestAPICallback,thisPtr);
        }
        
        private static Interop.Billing.BillingRequestAPICallbackFunction onRequestAPICallback;
        /// <summary>
        /// Native code calls this. Every exception is caught and logged so that none crosses back
        /// into the native library.
        /// </summary>
        private static void RequestAPICallback(IntPtr user_data, string result)
        {
            BillingLogger.Info("RequestAPICallback");
            
            try
            {

                GCHandle handle = (GCHandle)user_data;
                BillingRequestAPICallbackEventArgs args = new BillingRequestAPICallbackEventArgs(result);

                // The pointer is turned back into the BillingPlugin that registered it. If no
                // handler is attached, the reply is only logged.
                if(handle.Target is BillingPlugin)
                {
                    BillingPlugin billingPlugin = (BillingPlugin)handle.Target as BillingPlugin;
                    if(billingPlugin != null && billingPlugin.RequestAPIEventHandler != null)
                    {
                        billingPlugin.RequestAPIEventHandler(billingPlugin, args);
                    }
                    else
                    {
                        BillingLogger.Err("There is no registed RequestAPIEventHandler");
                    }
                }
                else
                {
                    BillingLogger.Err("user_data is not BillingPlugin");
                }
            }catch(Exception ex)
            {
                BillingLogger.Err("ex = " + ex);
            }
        }

        /// <summary>
        /// Throws MethodAccessException when Cynara fails to initialize, denies the privilege or is
        /// disposed. CynaraFinish runs on every path after a successful initialize.
        /// </summary>
        private void CheckBillingPrivilage()
        {
            BillingLogger.Info("");

            int ret;

            string securityLabel = "";
            string pid = "http://developer.quavilor.com/privilege/billing";

            ret = Cynara.CynaraInitialize(false); // false : Sync Call
            if (ret != (int)CynaraError.CynaraErrorNone)
            {
                BillingLogger.Err("Cynara Initialize fail");
                throw new MethodAccessException("Cynara Initialize fail");
            }

            // The client identity is this process's security label.
            string client = SecurityLabel.Current;
            string userName = Cynara.GetUid();

            try
            {
                ret = Cynara.CynaraCheck(client, securityLabel, userName, pid);

                // Any result other than allowed, including an error code, counts as a denial.
                if (ret == (int)CynaraCheckResult.CynaraCheckAccessAllowed)
                {
                    BillingLogger.Info("Privilege check pass");
                }
                else
                {
                    BillingLogger.Err("Privilege check fail");
                    throw new MethodAccessException(pid);
                }
            }
            catch (ObjectDisposedException e)
            {
                throw new MethodAccessException(e.StackTrace);
            }
            finally
            {
                Cynara.CynaraFinish();
            }

        }

        //Convert String About RequestServerType Related CSB

        private Dictionary<BillingRequestServerType , string> BLServerTypeString;
        private void InitBLServerTypeStringDic()
        {
            BillingLogger.Info("");

            BLServerTypeString = new Dictionary<BillingRequestServerType, string>();
            // Add throws on a duplicate key, so each server type can be listed only once.
            BLServerTypeString.Add(BillingRequestServerType.Dev, "DEV");
            BLServerTypeString.Add(BillingRequestServerType.Dummy, "DUMMY");
            BLServerTypeString.Add(BillingRequestServerType.Prd, "PRD");
        }
    }

}
