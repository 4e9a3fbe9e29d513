/*
 * Drives the platform secure IME for entering a password, card number, card security code or CPF
 * code, and packs what the IME returns into a Base64 string. The constructor picks a certificate
 * file, an IME type and a length range from the EncryptionType. InitRSAInfo then reads GN, GE and
 * an 8-byte serial number from that certificate. ShowSecureIME passes GN, GE and a
 * timestamp-plus-DUID block to API.CreateSIME, ProcessKeyAndIsCloseNeeded feeds keys in, and
 * GetData turns the result into a header-prefixed string. InitRSAInfo must run before
 * ShowSecureIME and GetData, since both read the fields it fills.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using Tizen.TV.Security.SecureIME;

namespace com.quavilor.tv.CSBilling.Core
{
    using Tizen.Uix.Tts;
    using Tizen.TV.System;

    public class BillingSecureIMEViewModel
    {
        private const string CERTIFICATEPPPATH = "billing2.crt";
        private const string CERTIFICATECCPATH = "star_quavilorcloudsolution_com.crt";

        /// <summary>
        /// Written as the first two bytes of every string EncryptPwd builds.
        /// </summary>
        private static readonly byte[] ENCRYPTVERSION = new byte[] { 0x00, 0x05 };

        private string certFilePath;
        private int imeType;
        private int minLength;
        private int maxLength;

        /// <summary>
        /// GN and GE are filled only by InitRSAInfo and stay null until it runs.
        /// </summary>
        private byte[] GN;
        private byte[] GE;

        /// <summary>
        /// Eight bytes, copied into bytes 2 to 9 of the header built by EncryptPwd.
        /// </summary>
        private byte[] serialNumber;

        /// <summary>
        /// An unknown type is only logged: certFilePath stays null, and imeType, minLength and
        /// maxLength stay 0.
        /// </summary>
        public BillingSecureIMEViewModel(EncryptionType type)
        {

            if (type == EncryptionType.eEncryptPassword)
            {
                certFilePath = CommonReosurce.GetLocalCertResourceURL(CERTIFICATEPPPATH);

                imeType = 2;
                minLength = 1;
                maxLength = 40;
            }
            else if (type == EncryptionType.eEncryptCCNumber)
            {
                certFilePath = CommonReosurce.GetLocalCertResourceURL(CERTIFICATECCPATH);

                imeType = 1;
                minLength = 14;
                maxLength = 16;
            }
            else if (type == EncryptionType.eEncryptCCSecurityCode)
            {
                certFilePath = CommonReosurce.GetLocalCertResourceURL(CERTIFICATECCPATH);

                imeType = 1;
                minLength = 3;
                maxLength = 4;
            }
            else if(type == EncryptionType.eEncryptCCCPFCode)
            {
                certFilePath = CommonReosurce.GetLocalCertResourceURL(CERTIFICATECCPATH);
                imeType = 1;
                // CPF codes have a fixed length of 11, so the minimum and maximum are equal.
                minLength = 11;
                maxLength = 11;
            }
            else
            {
                BillingLogger.Err("Unexpected encryption type: " + type.ToString());
            }
        }

        public void InitRSAInfo()
        {
            BillingLogger.Start();

            using (X509Certificate2 targetCert = new X509Certificate2(certFilePath))
            {
                byte[] largeGN = targetCert.GetPublicKey();
                byte[] certSerial = targetCert.GetSerialNumber();

                // The path is compared against both known resources, and if it matches neither, GN
                // and GE keep their previous values.
                if (certFilePath == CommonReosurce.GetLocalCertResourceURL(CERTIFICATEPPPATH))
                {
                    // Takes 128 bytes starting at offset 7 of the public key bytes as GN, and the
                    // last 3 bytes as GE; the card certificate below uses 256 bytes at offset 9
                    // instead.
                    GN = largeGN.SubArray(7, 128);
                    GE = largeGN.SubArray(largeGN.Length - 3, 3);
                }
                else if (certFilePath == CommonReosurce.GetLocalCertResourceURL(CERTIFICATECCPATH))
                {
                    GN = largeGN.SubArray(9, 256);
                    GE = largeGN.SubArray(largeGN.Length - 3, 3);
                }

                // The serial is brought to exactly 8 bytes and then reversed. Example: a 5-byte
                // serial b0..b4 becomes b0 b1 b2 b3 b4 0 0 0, then 0 0 0 b4 b3 b2 b1 b0. A longer
                // serial keeps only its first 8 bytes.
                if (certSerial.Length >= 8)
                {
                    serialNumber = certSerial.SubArray(0, 8);
                    Array.Reverse(serialNumber);
                }
                else
                {
                    serialNumber = new byte[8];
                    System.Array.Copy(certSerial, 0, serialNumber, 0, certSerial.Length);
                    Array.Reverse(serialNumber);
                }

                BillingLogger.Info("GN: " + BitConverter.ToString(GN));
                BillingLogger.Info("GE: " + BitConverter.ToString(GE));
                BillingLogger.Info("Serial Number: " + BitConverter.ToString(serialNumber));
            }
        }

        public void ShowSecureIME()
        {
            BillingLogger.Start();

            // Built fresh on each call, so every IME session carries the current timestamp.
            byte[] privateData = GeneratePrivateData();
            // The second argument is always 1; minLength and maxLength come from the constructor's
            // branch for the chosen type.
            API.CreateSIME(imeType, 1, minLength, maxLength, GN, GE, privateData);
        }

        public void HideSecureIME()
        {
            BillingLogger.Start();

            API.DeleteSIME();
        }
        

        private byte[] GeneratePrivateData()
        {
            BillingLogger.Start();

            int timestamp = GetTimestamp();

            string duid = TVStatusGetter.Instance.GetDuid();

            // Layout is 4 timestamp bytes, 1 length byte, then the DUID in ASCII. Example: a
            // 20-character DUID gives a 25-byte array with 20 at index 4.
            byte[] privateData = new byte[5 + duid.Length];
            // BitConverter writes the int in the host's byte order.
            BitConverter.GetBytes(timestamp).CopyTo(privateData, 0);
            // Convert.ToByte throws OverflowException for a DUID longer than 255 characters.
            byte duidLen = Convert.ToByte(duid.Length);
            privateData[4] = duidLen;
            // ASCII encoding gives one byte per character, so the DUID exactly fills the bytes
            // after index 4.
            Encoding.ASCII.GetBytes(duid).CopyTo(privateData, 5);
            return privateData;
        }

        private int GetTimestamp()
        {
            // Whole seconds since the Unix epoch, truncated toward zero by the cast.
            int timestamp = (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            BillingLogger.Info("Time stamp: " + timestamp.ToString());

            return timestamp;
        }

        public bool ProcessKeyAndIsCloseNeeded(string keyPressedName)
        {
            BillingLogger.Start();

            int ImeResult = 0;
            API.ProcessKeyEvent(keyPressedName, out ImeResult);
            // Only an IME result of 1 tells the caller to close the IME.
            if (ImeResult == 1)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool GetData(out string encryptedString, out int inputStringLen)
        {
            API.GetData(out byte[] encryptKey, out byte[] encryptData, out int validKeyLength);

            // Success needs a non-zero key length and non-empty data. On failure encryptedString
            // is empty, but inputStringLen still receives validKeyLength.
            var isSuccess = validKeyLength != 0 && encryptData.Length != 0;
            encryptedString = isSuccess ? EncryptPwd(encryptData, encryptKey) : string.Empty;

            inputStringLen = validKeyLength;

            return isSuccess;
        }

        private string EncryptPwd(byte[] encryptedData, byte[] encryptedKey)
        {
            BillingLogger.Start();

            int forward = 12; //Ver(2)+SerialNumber(8)+Total Length(2)
            // Example: a 256-byte key and 32-byte data give finalLength 288 and a 300-byte buffer.
            int finalLength = encryptedKey.Length + encryptedData.Length;
            byte[] finalByteArray = new byte[forward + finalLength];

            ENCRYPTVERSION.CopyTo(finalByteArray, 0);
            serialNumber.CopyTo(finalByteArray, 2);

            // The combined length goes into bytes 10 and 11 as a short, with its two bytes swapped
            // after BitConverter produces them in host order.
            byte[] encryptedDataLength = BitConverter.GetBytes((short)finalLength);
            encryptedDataLength.SwapBytes(0, 1);
            encryptedDataLength.CopyTo(finalByteArray, 10);

            // copyKey refers to the same array as encryptedKey, not a copy. The key bytes start
            // right after the 12-byte header, and the data follows the key.
            byte[] copyKey = encryptedKey;
            copyKey.ReverseEndian();
            copyKey.CopyTo(finalByteArray, forward);

            encryptedData.CopyTo(finalByteArray, forward + encryptedKey.Length);
            var encryptedDataInBase64 = Convert.ToBase64String(finalByteArray);
            return encryptedDataInBase64;
        }
    }
}
