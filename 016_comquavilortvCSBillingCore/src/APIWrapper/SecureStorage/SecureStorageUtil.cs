/*
 * Exposes string-based secure storage as true-or-false results. Data names go through the platform
 * SecureStorage API, while folder and file pairs go through the privilege-checked API wrapper.
 * Both paths use the credentials made once by an SSCredentialGenerator. Strings are encoded as
 * ASCII in both directions. Each error code or exception is logged and reported as false.
 */
using System;
using System.Text;

namespace com.quavilor.tv.CSBilling.Core.APIWrapper.SecureStorage
{
    public class SecureStorageUtil : Interfaces.ISecureStorageUtil
    {

        #region singleton 
        /// <summary>
        /// This instance is created eagerly. The constructor is public, so other instances can
        /// exist, each with its own generator and credentials.
        /// </summary>
        private static readonly SecureStorageUtil instance = new SecureStorageUtil();
        
        public static SecureStorageUtil Instance
        {
            get
            {
                return instance;
            }
        }
        #endregion

		/// <summary>
		/// This is read once from the generator in the constructor and passed to every storage
		/// call.
		/// </summary>
		private Tizen.TV.Security.SecureStorage.Credentials creds;
        /// <summary>
        /// Field initializers run before the constructor body, so the generator exists by the time
        /// the constructor reads its Credential.
        /// </summary>
        private SSCredentialGenerator ssCredentialGenerator = new SSCredentialGenerator();

        public SecureStorageUtil()
        {
            creds = ssCredentialGenerator.Credential;
        }

        /// <summary>
        /// data is assigned only on success. On a failure code or an exception the method returns
        /// false, and the caller's value stays unchanged. ASCII decoding turns any byte above 127
        /// into '?'.
        /// </summary>
        public bool SecureRead(string dataName, ref string data)
        {
            try
            {
                const int SUCCESS = 0;
                byte[] buf = new byte[0];
                int ret = Tizen.TV.Security.SecureStorage.API.Read(ref buf, dataName, creds);

                if (ret != SUCCESS)
                {
					BillingLogger.Err("Secure read failed: " + ret.ToString());
                    return false;
                }

                data = Encoding.ASCII.GetString(buf);
            }
            catch (Exception ex)
            {
				BillingLogger.Err("Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ASCII encoding turns each non-ASCII character into '?', so only ASCII text round-trips.
        /// For example, "é" is stored as "?".
        /// </summary>
        public bool SecureWrite(string dataName, string data)
        {
            try
            {
                int ret = Tizen.TV.Security.SecureStorage.API.Write(Encoding.ASCII.GetBytes(data), dataName, creds);

                if (ret != 0)
                {
					BillingLogger.Err("Secure write failed: " + ret.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
				BillingLogger.Err("Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any nonzero code from Delete is reported as false.
        /// </summary>
        public bool SecureClear(string dataName)
        {
            try
            {
                int ret = Tizen.TV.Security.SecureStorage.API.Delete(dataName, creds);

                if (ret != 0)
                {
					BillingLogger.Err("Secure delete failed: " + ret.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
				BillingLogger.Err("Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// API.FileRead runs the Cynara check first. The MethodAccessException it throws on denial
        /// is caught below and returned as false.
        /// </summary>
        public bool SecureFileRead(string folder, string file, ref string data)
        {
            try
            {
                const int SUCCESS = 0;
                byte[] buf = new byte[0];

                int ret = API.FileRead(ref buf, folder, file, creds);

                if (ret != SUCCESS)
                {
					BillingLogger.Err("Secure file read failed: " + ret.ToString());
                    return false;
                }

                data = Encoding.ASCII.GetString(buf);
            }
            catch (Exception ex)
            {
				BillingLogger.Err("Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// This goes through the same privilege check as SecureFileRead, with ASCII encoding as in
        /// SecureWrite.
        /// </summary>
        public bool SecureFileWrite(string folder, string file, string data)
        {
            try
            {
                int ret = API.FileWrite(Encoding.ASCII.GetBytes(data), folder, file, creds);

                if (ret != 0)
                {
					BillingLogger.Err("Secure file write failed: " + ret.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
				BillingLogger.Err("Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// A denial or any nonzero code from FileDelete gives false.
        /// </summary>
        public bool SecureFileClear(string folder, string file)
        {
            try
            {
                int ret = API.FileDelete(folder, file, creds);

                if (ret != 0)
                {
					BillingLogger.Err("Secure file delete failed: " + ret.ToString());
                    return false;
                }
            }
            catch (Exception ex)
            {
				BillingLogger.Err("Exception: " + ex.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the path the same way as the generator's private helper, under the certificate
        /// folder of the resource directory.
        /// </summary>
        public string GetLocalCertResourceURL(string filename)
        {
            string resPath = Tizen.Applications.Application.Current.DirectoryInfo.Resource;
            return resPath + "certificate/" + filename;
        }

    }
}
