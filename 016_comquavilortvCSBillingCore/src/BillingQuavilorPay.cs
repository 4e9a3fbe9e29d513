/*
 * Represents the Quavilor Pay payment method, whose details come from the quavilorPayInfo object
 * of a server reply: a user flag, a waiting time and a list of devices with names and nicknames.
 * SetPayMethodDetailInfo fills these fields and DeletePayMethodDetailInfo resets them, leaving the
 * list null. The device list decides liveness and whether the purchase-page titles include the
 * first device's nickname. The constructor maps its payProcessType argument to a type string and
 * PaymethodType, apart from the base payProcessType field set from server data.
 */
using System.Collections.Generic;
using System.Text.Json.Nodes;
using TextResources = BillingTextResources.TextResources;
using static com.quavilor.tv.CSBilling.Core.CommonDefines;

namespace com.quavilor.tv.CSBilling.Core
{
    public class BillingQuavilorPay : BillingPayMethodInfo
    {
        /// <summary>
        /// Returned by IntegerAsyncWaitingTime when no waiting time has been parsed.
        /// </summary>
        private const int DEFAULT_TIME_OF_TIMER = 180;

        private string asyncWaitingTime = "";
        private string isQuavilorPayUser = "";
        private string stringDefine = "";
        private List<QuavilorPayDeviceItem> quavilorPayDeviceList;
        private PaymethodType paymethodType;

        public bool IsQuavilorPayDeviceListInvalid {
            // True unless the list holds exactly one non-null device whose nickname is not the
            // empty string; for example, two devices, zero devices or a null list all count as
            // invalid.
            get { return this.quavilorPayDeviceList == null || !(this.quavilorPayDeviceList.Count < 2 && this.quavilorPayDeviceList.Count != 0 && this.quavilorPayDeviceList[0]?.DeviceNickName != "" && this.quavilorPayDeviceList[0] != null); }
        }

        public bool IsDeviceListValidForQuavilorPayButton
        {
            // Unlike IsQuavilorPayDeviceListInvalid, this allows any number of devices and checks
            // only that the first one is non-null with a nickname other than the empty string.
            get { return this.quavilorPayDeviceList != null && this.quavilorPayDeviceList.Count != 0 && this.quavilorPayDeviceList[0]?.DeviceNickName != "" && this.quavilorPayDeviceList[0] != null; }
        }

        public bool IsQuavilorPayUser
        {
            // Only the exact, case-sensitive string Y counts; an empty or other value gives false.
            get { return isQuavilorPayUser.Equals("Y"); }
        }

        public int IntegerAsyncWaitingTime
        {
            get
            {
                // The parse uses the invariant culture, so a waitingTime of 90 gives 90; an empty
                // value gives 180, and a non-numeric one makes int.Parse throw.
                if(!string.IsNullOrEmpty(this.asyncWaitingTime))
                {
                    return int.Parse(asyncWaitingTime, System.Globalization.CultureInfo.InvariantCulture);
                }

                return DEFAULT_TIME_OF_TIMER;
            }
        }

        public int NumberOfQuavilorPayDevice
        {
            // A null list, as left by DeletePayMethodDetailInfo, counts as zero devices.
            get { return this.quavilorPayDeviceList?.Count ?? 0; }
        }

        public string AsyncWaitingTime
        {
            get { return this.asyncWaitingTime; }
        }

        public override string PaymethodID
        {
            get { return "quavilorPayInfo"; }
        }

        public override bool IsAlive()
        {
            // Alive as soon as one device has been parsed, even if its nickname is empty.
            return NumberOfQuavilorPayDevice > 0;
        }

        public override string GetFocusedIcon()
        {
            return PaymethodReosurce.LOCAL_QUAVILOR_PAY_FOCUS_IMG;
        }

        public override string GetMainTitle()
        {
            return TextResources.Resources.TV_SID_BILLING_QUAVILOR_PAY;
        }

        public override string GetNormalIcon()
        {
            return PaymethodReosurce.LOCAL_QUAVILOR_PAY_NORMAL_IMG;
        }

        public override string GetPurchasePageMainTitle()
        {
            // With exactly one named device, the title is the localized text followed by the
            // nickname in brackets, passed through ConvertBracketIfReverseOSD; otherwise the plain
            // text is returned with no bracket conversion.
            if (!IsQuavilorPayDeviceListInvalid)
            {
                return Utils.ReverseOSD.ConvertBracketIfReverseOSD(TextResources.Resources.TV_SID_PAYMENT_PAY_WITH_QUAVILOR_PAY + "(" + quavilorPayDeviceList[0].DeviceNickName + ")");
            }
            else
            {
                return TextResources.Resources.TV_SID_PAYMENT_PAY_WITH_QUAVILOR_PAY;
            }
        }

        public override string GetPurchasePageNewTitle()
        {
            if (!IsQuavilorPayDeviceListInvalid)
            {
                return Utils.ReverseOSD.ConvertBracketIfReverseOSD(TextResources.Resources.TV_SID_PAYMENT_PAY_WITH_QUAVILOR_PAY + "(" + quavilorPayDeviceList[0].DeviceNickName + ")");
            }
            else
            {
                return TextResources.Resources.TV_SID_PAYMENT_PAY_WITH_QUAVILOR_PAY;
            }
        }

        public override string GetRegisterPageViewID()
        {
            return ".BillingPurchaseView";
        }

        public override string GetSubIcon()
        {
            return NO_SUB_ICON;
        }

        public override string GetCompanyName()
        {
            return NO_COMPANY_NAME;
        }

        public override string GetSubTitle()
        {
            return NO_SUB_TITLE;
        }

        public BillingQuavilorPay(string payProcessType, PayMethodPropertyModel propertyModel) :base(propertyModel)
        {
            // payProcessType must be non-null because Equals is called on it. Only 6 and 7 are
            // mapped; any other value leaves stringDefine empty and paymethodType at the enum's
            // default.
            if (payProcessType.Equals("6"))
            {
                this.stringDefine = "KSP";
                this.paymethodType = PaymethodType.eKSP;
            }
            else if (payProcessType.Equals("7"))
            {
                this.stringDefine = "WSP";
                this.paymethodType = PaymethodType.eWSP;
            }
        }

        protected override void SetPayMethodDetailInfo(JsonObject ServerData)
        {
            // quavilorPay
            if (ServerData.ContainsKey("quavilorPayInfo") && ServerData["quavilorPayInfo"] != null)
            {
                JsonObject QuavilorPay = ServerData["quavilorPayInfo"].AsObject();
                if (QuavilorPay != null)
                {
                    // Missing isQuavilorPayUser or waitingTime keys give empty strings, which
                    // IsQuavilorPayUser reads as false and IntegerAsyncWaitingTime as the default
                    // 180.
                    this.isQuavilorPayUser = Utils.JsonParser.ParsingString(QuavilorPay, "isQuavilorPayUser", "");
                    this.asyncWaitingTime = Utils.JsonParser.ParsingString(QuavilorPay, "waitingTime", "");

                    // The list is rebuilt on each parse, so repeated replies replace devices
                    // rather than add to them. A reply without quavilorPayInfo keeps the old list.
                    this.quavilorPayDeviceList = new List<QuavilorPayDeviceItem>();
                    if (QuavilorPay.ContainsKey("deviceList") && QuavilorPay["deviceList"] != null)
                    {
                        JsonArray DeviceList = QuavilorPay["deviceList"].AsArray();
                        if (DeviceList != null)
                        {
                            // Each element is cast to JsonObject and becomes one device item, in
                            // reply order, with missing name fields left empty.
                            foreach (JsonObject item in DeviceList)
                            {
                                QuavilorPayDeviceItem InsertInfo = new QuavilorPayDeviceItem();
                                InsertInfo.DeviceName = Utils.JsonParser.ParsingString(item, "deviceName", "");
                                InsertInfo.DeviceNickName = Utils.JsonParser.ParsingString(item, "deviceNickName", "");

                                this.quavilorPayDeviceList.Add(InsertInfo);
                            }
                        }
                    }
                }
            }
        }

        public override void DeletePayMethodDetailInfo()
        {
            // After this, IsAlive and IsQuavilorPayUser are false and IntegerAsyncWaitingTime
            // falls back to 180.
            this.isQuavilorPayUser = "";
            this.asyncWaitingTime = "";

            this.quavilorPayDeviceList?.Clear();
            // The list is left null rather than empty, and NumberOfQuavilorPayDevice allows for
            // that.
            this.quavilorPayDeviceList = null;
        }
    }
}
