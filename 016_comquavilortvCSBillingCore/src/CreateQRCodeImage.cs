/*
 * Singleton that decodes a base64 string and writes the bytes to the fixed QR image path in
 * CommonDefines, returning that path. If decoding or writing fails, it logs the message and
 * returns "". Each call overwrites the same file, so only the latest image is kept.
 */
using System;
using System.IO;

namespace com.quavilor.tv.CSBilling.Core
{
    public class CreateQRCodeImage
    {
        private static readonly CreateQRCodeImage instance = new CreateQRCodeImage();
        public static CreateQRCodeImage Instance
        {
            get { return instance; }
        }

        private CreateQRCodeImage()
        {
            BillingLogger.Info("CreateQRCodeImage Created ");
        }

        public string GetQRCodeUrl(string base64Str)
        {
            BillingLogger.Info("");
            try
            {
                byte[] bytes = Convert.FromBase64String(base64Str);
                File.WriteAllBytes(CommonDefines.BILLING_AUTH_QR_FILE_PATH, bytes);
                return CommonDefines.BILLING_AUTH_QR_FILE_PATH;

            }
            catch (Exception ex)
            {
                BillingLogger.Info("ex: " + ex.Message);
            }

            return "";
        }
    }
}
