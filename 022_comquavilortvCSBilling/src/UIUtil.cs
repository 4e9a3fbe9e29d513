/*
 * Static helpers shared by the billing views. Some predicates combine the router's view stack, the
 * current payment method and a response status string to pick the message or button to show. Other
 * helpers give the checkout host for the active server type, use temporary NUI labels to measure
 * or re-render text, and format dates, countdowns, coupon labels, years and locale names. Several
 * results depend on ReverseOSD, which swaps countdown parts and converts brackets in coupon
 * labels.
 */
using System;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace com.quavilor.tv.CSBilling
{
    public class UIUtil
    {
        /// <summary>
        /// True only when no management view is on the router stack, billing was not opened by deep
        /// link, and at least two payment methods are selectable, so there is another method to
        /// change to.
        /// </summary>
        public static bool IsNeedToShowChangePaymentMethodButton
        {
            get
            {
                return Router.Instance.IsManagementViewInStack() == false
                    && BillingReturnDataManager.Instance.IsDeepLink == false
                    && PaymentManager.Instance.NumberOfSelectablePaymentMethod > 1;
            }
        }

        /// <summary>
        /// This differs from IsPaySubscriptionWithQuavilorPay only in whether the previous view is
        /// BillingPreLaunchView, so at most one of the two is true. status must not be null.
        /// </summary>
        public static bool IsPaySubscriptionWithQuavilorPaySecondJourney(string status)
        {
            return Router.Instance.GetPreviousView() == Core.CommonDefines.ID_PRELAUNCH_VIEW
                && status.Contains("410507")
                && PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.QuavilorPay;
        }

        /// <summary>
        /// Mirror of the method above: the same status code and QuavilorPay check, but the previous
        /// view must not be the pre-launch view. status must not be null.
        /// </summary>
        public static bool IsPaySubscriptionWithQuavilorPay(string status)
        {
            return Router.Instance.GetPreviousView() != Core.CommonDefines.ID_PRELAUNCH_VIEW
                && status.Contains("410507")
                && PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.QuavilorPay;
        }

        /// <summary>
        /// All four conditions are required: the pre-launch view as the previous view, the status
        /// code, a QuavilorCard method and the US country code. Any other country returns false.
        /// </summary>
        public static bool IsInvalidZipCodeWithPP(string status)
        {
            return Router.Instance.GetPreviousView() == Core.CommonDefines.ID_PRELAUNCH_VIEW
                && status.Contains("410524")
                && PaymentManager.Instance.CurrentPayMethodInfo.GetPayMethodType() == PaymethodType.QuavilorCard
                && TVStatusGetter.Instance.GetCountrycode() == "US";
        }

        public static string GetCheckOutURL()
        {
            const string host = "checkout.example";
            string subdomain;

            // Stage and StageES share one subdomain, and any server type without a case throws
            // instead of producing a host. The result is a bare host name with no scheme.
            switch (RequestManager.Instance.ServerType)
            {
                case BillingRequestServerType.Stage:
                case BillingRequestServerType.StageES:
                    subdomain = "sbox.";
                    break;
                case BillingRequestServerType.Internal:
                    subdomain = "dev.";
                    break;
                case BillingRequestServerType.Live:
                    subdomain = "www.";
                    break;
                default:
                    throw new IndexOutOfRangeException("ServerType Not available");
            }

            return subdomain + host;
        }

        /// <summary>
        /// The text resource carries a {0} placeholder that is replaced by the host with plain
        /// Replace, so a resource without {0} comes back unchanged.
        /// </summary>
        public static string GetCheckOutURLGuide()
        {
            string urlformat = CommonReosurce.GetTextResource("TV_SID_BILLING_MIX_VISIT");
            string url = UIUtil.GetCheckOutURL();
            return urlformat.Replace("{0}", url);
        }

        /// <summary>
        /// Get height of text for given width
        /// </summary>
        /// <param name="text">string</param>
        /// <param name="pointSize">float</param>
        /// <param name="fontFamily">string</param>
        /// <param name="width">float</param>
        /// <returns>Height of the text with given width</returns>
        public static float GetTextHeightForWidth(string text, float pointSize, string fontFamily, float width)
        {
            // A temporary multi-line label is laid out only for measuring, and it is disposed
            // right after so no native label is kept.
            TextLabel tmpLabel = new TextLabel()
            {
                Text = text,
                PointSize = pointSize,
                FontFamily = fontFamily,
                MultiLine = true,
            };

            var height = tmpLabel.GetHeightForWidth(width);

            tmpLabel.Dispose();

            return height;
        }

        /// <summary>
        /// Get Reverse OSD Markup text
        /// </summary>
        /// <param name="text">string</param>
        public static string GetMarkupTextForReverseOSD(string text)
        {

            // The text is set with markup enabled and read back, and the label's copy is returned.
            // The label is disposed before returning.
            TextLabel tmpLabel = new TextLabel()
            {
                EnableMarkup = true,
                Text = text,
            };

            var finalText = tmpLabel.Text;

            tmpLabel.Dispose();

            return finalText;
        }

        public static string GetPaymentDateText(string paymentDate, string paymentCycle)
        {
            BillingLogger.Start();

            string date = "";

            // This is only a length check: the string must hold at least the year, month and day
            // digits, or an empty string is returned. GetYMDFormatString handles the digits
            // themselves.
            bool isValidDate = (paymentDate.Length >= CSBilling.Core.Period.YEAR_LENGTH + CSBilling.Core.Period.MONTH_LENGTH + CSBilling.Core.Period.DAY_LENGTH);

            if (isValidDate)
            {
                date = CommonReosurce.GetTextResource(CSBilling.Core.TextResourceID.COM_SID_NEXT_PAYMENT_DATE);

                string ymdFormat = GetYMDFormatString(paymentDate);

                date += " : " + ymdFormat;
             }

            return date;
        }

        public static string FormatCouponName(PaymentCoupon item, string CurrSmbl, string CurrSmblPst)
        {
            string label = item.CouponName;

            // A CouponType that fails to parse leaves typeNum at 0, which matches no case, so the
            // label is the bare coupon name. Type 1 appends a priced amount, type 2 a rate such as
            // Name (10%), and types 3 and 4 the free text.
            Int32.TryParse(item.CouponType, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int typeNum);
            if (typeNum == 1)
            {
                label += " (";
                label += ReverseOSD.MakePriceWithSymbol(item.V_CouponAmount, CurrSmbl, CurrSmblPst);
                label += ")";
            }
            else if (typeNum == 2)
            {
                label += " (";
                label += item.CouponRate;
                label += "%";
                label += ")";
            }
            else if (typeNum == 3
                || typeNum == 4)
            {
                label += " (";
                label += CommonReosurce.GetTextResource(CSBilling.Core.TextResourceID.COM_SID_FREE_M_FREE_ABBR_6);
                label += ")";
            }
            // Applied to every label, including a bare name with no bracket added.
            label = ReverseOSD.ConvertBracketIfReverseOSD(label);

            return label;
        }

        public static string GetYMDFormatString(string dateString)
        {
            BillingLogger.Info("source dateString: " + dateString);

            try
            {
                // The 14-digit source is read as UTC and converted to device local time, so a
                // late-evening UTC time in a zone ahead of UTC shows the next day.
                DateTime utc = DateTime.ParseExact(dateString, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture);
                var local = utc.ToLocalTime();
                BillingLogger.Info($"local: {local}");
                var date = local.ToString("yyyyMMddHHmmss");
                BillingLogger.Info("date: " + date);

                // The resource takes the year, month and day as {0}, {1} and {2}, so its own order
                // sets the displayed date order.
                return string.Format(CommonReosurce.GetTextResource(CSBilling.Core.TextResourceID.TV_SID_MIX_MONTH_DATE_YEAR)
                    , date.Substring(0, CSBilling.Core.Period.YEAR_LENGTH)
                    , date.Substring(CSBilling.Core.Period.YEAR_LENGTH, CSBilling.Core.Period.MONTH_LENGTH)
                    , date.Substring(CSBilling.Core.Period.YEAR_LENGTH + CSBilling.Core.Period.MONTH_LENGTH, CSBilling.Core.Period.DAY_LENGTH));
            }
            catch (Exception e)
            {
                // If parsing fails, the first digits of the raw string are used as they are, with
                // no local time conversion; this path still needs the string to be long enough for
                // the substrings.
                BillingLogger.Info("ex= " + e.Message);
                return string.Format(CommonReosurce.GetTextResource(CSBilling.Core.TextResourceID.TV_SID_MIX_MONTH_DATE_YEAR)
                    , dateString.Substring(0, CSBilling.Core.Period.YEAR_LENGTH)
                    , dateString.Substring(CSBilling.Core.Period.YEAR_LENGTH, CSBilling.Core.Period.MONTH_LENGTH)
                    , dateString.Substring(CSBilling.Core.Period.YEAR_LENGTH + CSBilling.Core.Period.MONTH_LENGTH, CSBilling.Core.Period.DAY_LENGTH));
            }
        }

        public static string ExpireTimeToString(long expiretime)
        {
            // now expiretime is second
            var min = expiretime / 60;
            // Seconds are split into zero-padded minutes and seconds: 125 gives 02 : 05, or 05 :
            // 02 when ReverseOSD swaps the parts. Minutes are not capped, so 6000 gives 100 : 00.
            var sec = expiretime % 60;

            string m = min < 10 ? "0" + min.ToString() : min.ToString();
            string s = sec < 10 ? "0" + sec.ToString() : sec.ToString();

            if (ReverseOSD.IsReverseOSD() == true)
            {
                return s + " : " + m;
            }
            else
            {
                return m + " : " + s;
            }
        }

        /// <summary>
        /// Keeps the last two decimal digits of the year: 2031 gives 31, and 2005 gives 5.
        /// </summary>
        public static int FormatYear(int y)
        {
            var sy = y.ToString();

            if (!int.TryParse(sy.Substring(sy.Length - 2, 2), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int formatYear))
            {
                BillingLogger.Info("TryParse failed");
            }
            BillingLogger.Info("formatYear = " + formatYear.ToString());

            return formatYear;
        }

        /// <summary>
        /// Rebuilds a year from the first two digits of y followed by lastTwoNumber: y 2024 with 31
        /// gives 2031.
        /// </summary>
        public static int FormatYear(int y, int lastTwoNumber)
        {
            if (!int.TryParse(y.ToString().Substring(0, 2) + lastTwoNumber.ToString(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out int formatYear))
            {
                BillingLogger.Info("TryParse failed");
            }
            BillingLogger.Info("formatYear = " + formatYear.ToString());

            return formatYear;
        }

        public static string TizenToDotnetLocale(string locale)
        {
            BillingLogger.Info("menu language : " + locale);

            // Drops everything from the first dot, so en_US.UTF-8 becomes en_US. The switch then
            // maps some Tizen names to .NET culture names before underscores become hyphens: az_AZ
            // ends as az, while ko_KR passes through unchanged and ends as ko-KR.
            if (locale.Contains("."))
            {
                locale = locale.Substring(0, locale.IndexOf('.'));
            }
            BillingLogger.Info("menu locale: " + locale);

            switch (locale)
            {
                case "az_AZ":
                    locale = "az";
                    break;
                case "bs_BA":
                    locale = "bs";
                    break;
                case "ha_NG":
                    locale = "ha";
                    break;
                case "ks_IN":
                    locale = "ks";
                    break;
                case "ku_TR":
                    locale = "ku";
                    break;
                case "pa_PK":
                case "pa_IN":
                    locale = "pa";
                    break;
                case "sr_RS":
                    locale = "sr";
                    break;
                case "uz_UZ":
                case "uz_UZ@cyrillic":
                    locale = "uz-Cyrl-UZ";
                    break;
                // These short keys are matched exactly and expanded, so kok_I becomes kok-IN after
                // the final underscore replacement.
                case "ckb_I":
                    locale = "ckb_IQ";
                    break;
                case "kok_I":
                    locale = "kok_IN";
                    break;
                case "mai_I":
                    locale = "mai_IN";
                    break;
                case "mni_I":
                    locale = "mni_IN";
                    break;
                case "sat_I":
                    locale = "sat_IN";
                    break;
            }
            locale = locale.Replace('_', '-');
            BillingLogger.Err("Dotnet locale: " + locale);

            return locale;
        }

        public static string GetScanQRCodeSubTitleText()
        {
            var camera = CommonReosurce.GetTextResource(CSBilling.Core.TextResourceID.TV_SID_MULTIVIEW_CAAUG_CAM);
            var mobile = CommonReosurce.GetTextResource(CSBilling.Core.TextResourceID.TV_SID_MOBILE_DEVICE_LOWER);
            // The scan text has {0} for the camera word and {1} for the mobile device word, and
            // plain string replacement fills both.
            string qr = CommonReosurce.GetTextResource(CSBilling.Core.TextResourceID.TV_SID_ACCOUNT_MIX_CCAPR_SCAN_QR_CODE_APP).Replace("{0}", camera).Replace("{1}", mobile);
            return qr;
        }
    }
}
