// Stand-in for the secure on-screen keyboard: showing and hiding it is logged; no key is typed into
// it, so key events never close it and it gives no data.
namespace Tizen.TV.Security.SecureIME
{
    public static class API
    {
        public static void CreateSIME(int imeType, int layout, int minLength, int maxLength, byte[] gn, byte[] ge, byte[] privateData)
        {
            Log.Write("I", "SECUREIME", "show type " + imeType + " length " + minLength + "-" + maxLength);
        }

        public static void DeleteSIME()
        {
            Log.Write("I", "SECUREIME", "hide");
        }

        public static void ProcessKeyEvent(string keyName, out int result)
        {
            result = 0;
        }

        public static void GetData(out byte[] encryptKey, out byte[] encryptData, out int validKeyLength)
        {
            encryptKey = new byte[0];
            encryptData = new byte[0];
            validKeyLength = 0;
        }
    }
}
