/*
 * Builds the secure storage Credentials once, when an instance is created. InitCredentials fills
 * them from fixed parameters. On platforms whose SecureStorage API exposes SetSecurityParam, the
 * credentials are then extended with a certificate and a sign file from the app's resource
 * directory. Failures are logged and never thrown, so callers always get an instance even when
 * initialization did not succeed.
 */
using System;
using System.Reflection;

namespace com.quavilor.tv.CSBilling.Core.APIWrapper.SecureStorage
{
    internal class SSCredentialGenerator
    {

        private const string DNA_CERT_FILE = "Tizen_DNA_ss.crt";        // DNA dev

        private const string DNA_SIGN_FILE = "com.quavilor.tv.CSBilling.sign";       // pkg sign file

        private Tizen.TV.Security.SecureStorage.Credentials creds;
        public Tizen.TV.Security.SecureStorage.Credentials Credential => creds;

        public SSCredentialGenerator()
        {
            InitCredential();
        }

        /// <summary>
        /// 2021-04-12 for supporting all model(sp2019~sp2021)
        /// </summary>
        private bool Support_2021_TV()
        {
            // Uses reflection to check for a public method named SetSecurityParam on the platform
            // API type, so the same build can run with or without it.
            Type pInterface = (typeof(Tizen.TV.Security.SecureStorage.API));
            if(pInterface.GetMethod("SetSecurityParam") == null)
            {
                // DNAP is newer than 2020. this method will be removed in near future so log is normal.
                BillingLogger.Info("SecureStorageAPI SetSecurityParam API is not supported. (DNAP is newer than 2020)");
                return false;
            }
            else
            {
                BillingLogger.Info("SecureStorageAPI SetSecurityParam API is supported.");
                return true;
            }
        }

        private void InitCredential()
        {
            BillingLogger.Start();
            try
            {
                // The platform writes creds through the out parameter, and the constants are
                // passed as given.
                int ret = Tizen.TV.Security.SecureStorage.API.InitCredentials(out creds,
                    0x4c54_5a52,
                    0x2663_b4da_e64e_bcba,
                    0xce71_ca3f_6677_4e80,
                    1,
                    0);

                // On failure this returns without throwing, so Credential exposes whatever
                // InitCredentials wrote.
                if (ret != (int)Tizen.TV.Security.SecureStorage.ErrorStates.SS_OK)
                {
                    BillingLogger.Err("Secure storage credentials init failed: " + ret);
                    // Note: 초기하 실패하면 똑같이 요청해도 실패할 가능성이 높으니 일단 진행.
                    return;
                }

                // The security parameters are applied only when the probe finds the method. Both
                // paths come from the certificate folder under the resources.
                if (Support_2021_TV() == true)
                {
                    string certPath = GetLocalCertResourceURL(DNA_CERT_FILE);
                    string signPath = GetLocalCertResourceURL(DNA_SIGN_FILE);
                    ret = Tizen.TV.Security.SecureStorage.API.SetSecurityParam(certPath, signPath, ref creds);
                    if (ret != (int)Tizen.TV.Security.SecureStorage.ErrorStates.SS_OK)
                    {
                        BillingLogger.Err("Secure storage credentials init failed: " + ret);
                        return;
                    }
                }
            }
            catch(Exception e)
            {
                BillingLogger.Err("Exception: " + e.Message);
            }
        }

        /// <summary>
        /// Plain concatenation means the resource directory string must end with a separator. For
        /// example, "/res/" plus "x.crt" gives "/res/certificate/x.crt".
        /// </summary>
        private string GetLocalCertResourceURL(string filename)
        {
            string resPath = Tizen.Applications.Application.Current.DirectoryInfo.Resource;
            return resPath + "certificate/" + filename;
        }

    }
}
