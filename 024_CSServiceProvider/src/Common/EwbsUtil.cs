using System;
namespace CSServiceProvider.Common
{
    /// <summary>
    /// Handle EWBS case
    /// </summary>
    class EwbsUtil
    {
        ///<summary>
        ///EWBS(Early Warning Broadcast System) 
        /// </summary>
        ///-------------------------------
        /// Description : Check if EWBS case.
        /// For XW, Indonesia is EWBS country, both of EWBS FMS value and conutry code should be confirmed. 
        ///-------------------------------
        public static bool CheckIfEWBSCountry()
        {
            // Both conditions are needed: the FMS value must equal 1 and the country code must be
            // "ID". Any exception counts as not EWBS.
            try
            {
                SPLog.Err($"ewbsSupport = {ewbsSupport}");
                // Only a supported result is cached. An unsupported value, or the initial -1,
                // causes FMS to be read again on every call.
                if (ewbsSupport != CommonDefines.Int_EWBS_Support)      //Support FMS in case not cache yet.
                {
                    ewbsSupport = FmsUtil.GetEwbsFMSValue();
                }

                if (ewbsSupport != CommonDefines.Int_EWBS_Support)
                {
                    SPLog.Err($"Not EWBS case.");
                    return false;
                }

                string strCountryCode = VconfUtil.GetCountryCode();
                SPLog.Err($"strCountryCode : {strCountryCode}");
                if ("ID" == strCountryCode)
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }

            return false;
        }

        ///-------------------------------
        /// Description : Save stored zip code.
        ///-------------------------------
        public static void SetEWBSZipCode(string strCityZipCode)
        {
            try
            {
                SPLog.Err($"strCityZipCode:{strCityZipCode}");
                // Only a five-character code is stored. Null, empty or any other length stores
                // "00000"; for example, "1234" becomes "00000". Characters are not checked to be
                // digits.
                if (string.IsNullOrEmpty(strCityZipCode) || strCityZipCode.Length != 5)
                    VconfUtil.SetString("db/menu/broadcasting/ewbs_area_code", "00000");
                else
                    VconfUtil.SetString("db/menu/broadcasting/ewbs_area_code", strCityZipCode);
            }
            catch (Exception e)
            {
                SPLog.All(e.ToString());
            }
        }
        /// <summary>
        /// -1 means FMS has not been read yet.
        /// </summary>
        static int ewbsSupport = -1;
    }
}
