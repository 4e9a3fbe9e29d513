/*
 * Stores and checks a user's PIN in secure storage, in one file per SSO GUID inside a fixed
 * folder. Each file holds the PIN, a '?' separator and a run of '#' characters one longer than the
 * number of mismatched entries, so "1234?#" means none and "1234?###" means two. SetPinCode is the
 * only writer and always rewrites the whole record, while reads split at the first '?'.
 * CheckPinCode resets the run on a match, IncreasePinMismatchCount lengthens it, and
 * GetPinCodeCheckCount turns it back into a number.
 */
using Tizen.TV.Security.SecureStorage;
using com.quavilor.tv.CSBilling.Core.APIWrapper.SecureStorage;
using com.quavilor.tv.CSBilling.Core.Interfaces;

namespace com.quavilor.tv.CSBilling.Core
{
    public class PinCodeManager
    {
        private const string PIN_DATA_FOLDER_LOCATION = "/home/owner/apps_rw/com.quavilor.tv.CSBilling/data/uwk9mfrl/";

        private ISecureStorageUtil secureStorageUtil;
        private ITVStatusGetter tvStatusGetter;

        // for using singleton instance
        public PinCodeManager()
        {
            // Binds the shared secure storage and TV status instances; the other constructor
            // accepts any implementations of the same interfaces.
            secureStorageUtil = SecureStorageUtil.Instance;
            tvStatusGetter = TVStatusGetter.Instance;
        }

        // for unit test
        public PinCodeManager(ISecureStorageUtil secureStorageUtil, ITVStatusGetter tvStatusGetter)
        {
            this.secureStorageUtil = secureStorageUtil;
            this.tvStatusGetter = tvStatusGetter;
        }

        //-------------------------------------------------------------------------------------------
        // Function : SetPinCode, 사용자의 Pincode 입력값을 SSO GUID 와 Mapping 하여 File로 저장한다.
        //-------------------------------------------------------------------------------------------       
        public void SetPinCode(string pinCode, string count = "#")
        {
            BillingLogger.Info(" ");

            string writeData = "";
            // The default count "#" records zero mismatches. A PIN that itself contains '?' would
            // be split at that character when read back.
            writeData = pinCode + "?" + count;
            string fileName = tvStatusGetter.GetSSOGUID();
            // A failed write is only logged, and nothing is returned to the caller.
            bool bRet = secureStorageUtil.SecureFileWrite(PIN_DATA_FOLDER_LOCATION, fileName, writeData);
            BillingLogger.Info("bRet = " + bRet);
        }

        //-------------------------------------------------------------------------------------------
        // Function : IsSsoHasPincode, 사용자가 Pincode가 입력된 적이 있는 지를 조회
        //-------------------------------------------------------------------------------------------    
        public bool IsSsoHasPincode()
        {
            BillingLogger.Info();
            bool ret = false;
            string pinCode = "";
            string count = "#";

            // True only when the read succeeds and the stored data contains a '?'.
            ret = M_GetPinCode(ref pinCode, ref count);
            BillingLogger.Info("IsSsoHasPincode = " + ret.ToString());
            return ret;
        }

        //-------------------------------------------------------------------------------------------
        // Function : M_GetPinCode, 사용자 관점에서 파일에 보관해둔 pincode와 pincode 입력 Count를 Secure Storage로 부터 읽어들인다. 
        //-------------------------------------------------------------------------------------------   
        private bool M_GetPinCode(ref string pinCode, ref string count)
        {
            BillingLogger.Info();

            string fileName = tvStatusGetter.GetSSOGUID();
            string strReadData = "";

            bool bRet = secureStorageUtil.SecureFileRead(PIN_DATA_FOLDER_LOCATION, fileName, ref strReadData);
            if (false == bRet)
            {
                BillingLogger.Err("SecureRead fail");
                return bRet;
            }

            // The first '?' splits the record; data read without any '?' counts as no PIN, so
            // false is returned even though the read succeeded.
            int pos = strReadData.IndexOf("?");
            if (pos != -1)
            {
                pinCode = strReadData.Substring(0, pos);
                count = strReadData.Substring(pos + 1);
                return true;
            }

            return false;
        }

        //-------------------------------------------------------------------------------------------
        // Function : GetPinCode Pincode 값을 파일 형태로 Secure Storage로 부터 읽어들인다. 
        //-------------------------------------------------------------------------------------------   
        public bool GetPinCode(ref string pinCode)
        {
            BillingLogger.Info();

            string fileName = tvStatusGetter.GetSSOGUID();
            string strReadData = "";

            // Same read and split as M_GetPinCode, but only the PIN part is returned.
            bool bRet = secureStorageUtil.SecureFileRead(PIN_DATA_FOLDER_LOCATION, fileName, ref strReadData);
            if (false == bRet)
            {
                BillingLogger.Err("SecureRead fail");
                return bRet;
            }

            int pos = strReadData.IndexOf("?");
            if (pos != -1)
            {
                pinCode = strReadData.Substring(0, pos);
                return true;
            }

            return false;
        }

        //-------------------------------------------------------------------------------------------
        // Function : IncreasePinMismatchCount pincode 입력 mismatch 발생 시 Count를 1 올려준다.
        //-------------------------------------------------------------------------------------------   
        public void IncreasePinMismatchCount()
        {
            BillingLogger.Info();

            string pinCode = "";
            string count = "#";

            // With no stored PIN nothing is written, so mismatches are not counted for a user who
            // never set one.
            if (false == M_GetPinCode(ref pinCode, ref count))
            {
                //Not register Pin code.
                return;
            }

            // Appending one '#' and rewriting the record with the same PIN raises the mismatch
            // count by one.
            count += "#";
            SetPinCode(pinCode, count);
        }

        //-------------------------------------------------------------------------------------------
        // Function : GetPinCodeCheckCount 파일에서 입력한 pin의 수를 읽어들인다.
        //-------------------------------------------------------------------------------------------   
        public int GetPinCodeCheckCount()
        {
            BillingLogger.Info();

            int count = -1;
            int ret = -1;

            string pinCode = "";
            string tmpCount = "#";
            string tmpString = "";

            if (false == M_GetPinCode(ref pinCode, ref tmpCount))
            {
                // Not register Pin code. init value.
                BillingLogger.Info();
                // A user with no stored PIN reports 0 mismatches.
                return 0;
            }

            tmpString = tmpCount;
            // Each pass finds the next '#' and cuts past it, and the last pass finds none but
            // still adds one, so count ends equal to the number of '#' characters. Tracing "###"
            // gives 0, 1 and 2, then 3 on the last pass, and 3 - 1 = 2 is returned. A count part
            // with no '#' returns -1.
            do
            {
                ret = tmpString.IndexOf("#");
                tmpString = tmpString.Substring(ret + 1);
                count++;
            } while (ret != -1);

            BillingLogger.Info("count:" + count.ToString());

            return (count - 1);
        }

        //-------------------------------------------------------------------------------------------
        // Function : CheckPinCode 입력한 Pincode와 등록된 pincode가 동일한지를 check한다.
        //-------------------------------------------------------------------------------------------   
        public bool CheckPinCode(string pinCode)
        {
            BillingLogger.Info();

            string readPinCode = "";
            GetPinCode(ref readPinCode);

            if (pinCode == readPinCode)
            {
                // A match rewrites the record with a single '#', so the mismatch count becomes 0.
                // A mismatch writes nothing here; IncreasePinMismatchCount is the separate call
                // that records it.
                SetPinCode(pinCode, "#");
                return true;
            }

            return false;
        }
    }
}
