// Stand-in for the input method manager: prelaunching the on-screen keyboard is written to the log.
namespace Tizen.Uix.InputMethodManager
{
    public static class Manager
    {
        public static int PrelaunchIME()
        {
            Log.Write("I", "IME", "prelaunch");
            return 0;
        }
    }
}
