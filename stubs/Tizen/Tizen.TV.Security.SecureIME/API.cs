// Stand-in for the secure on-screen keyboard: showing and hiding it is logged; while shown it keeps the digits
// typed into it (up to its maximum length; BackSpace takes one back) and Return closes it; its data is the typed
// text as it is (no encryption) with an empty key, and the typed length.
namespace Tizen.TV.Security.SecureIME
{
    public static class API
    {
        private static readonly global::System.Text.StringBuilder typed = new global::System.Text.StringBuilder();
        private static bool shown;
        private static int maximum;

        public static void CreateSIME(int imeType, int layout, int minLength, int maxLength, byte[] gn, byte[] ge, byte[] privateData)
        {
            Log.Write("I", "SECUREIME", "show type " + imeType + " length " + minLength + "-" + maxLength);
            typed.Clear();
            shown = true;
            maximum = maxLength;
        }

        public static void DeleteSIME()
        {
            Log.Write("I", "SECUREIME", "hide");
            shown = false;
        }

        public static void ProcessKeyEvent(string keyName, out int result)
        {
            result = 0;
            if (!shown) return;
            if (keyName == "Return") result = 1;
            else if (keyName == "BackSpace" && typed.Length > 0) typed.Length--;
            else if (keyName.Length == 1 && char.IsDigit(keyName[0]) && typed.Length < maximum) typed.Append(keyName);
        }

        public static void GetData(out byte[] encryptKey, out byte[] encryptData, out int validKeyLength)
        {
            encryptKey = new byte[0];
            encryptData = global::System.Text.Encoding.ASCII.GetBytes(typed.ToString());
            validKeyLength = typed.Length;
        }
    }
}
