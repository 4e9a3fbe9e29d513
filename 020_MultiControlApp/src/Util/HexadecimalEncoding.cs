/*
 * Converts between byte arrays and uppercase hex text, and decodes hex text into a UTF-8 string.
 */
using System;
using System.Text;

namespace MultiControlApp.Util
{
    public class HexadecimalEncoding
    {
        public static string ByteArrayToString(byte[] ba)
        {
            return BitConverter.ToString(ba).Replace("-", "");
        }

        public static string FromHexString(string hexString)
        {
            return Encoding.UTF8.GetString(StringToByteArray(hexString));
        }

        public static byte[] StringToByteArray(string hex)
        {
            int NumberChars = hex.Length;
            byte[] bytes = new byte[NumberChars / 2];
            // Reads two characters per byte, e.g. '4A0F' gives {0x4A, 0x0F}; an odd length makes
            // the last Substring throw.
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            return bytes;
        }
    }
}
