using Tizen.TV.Logger;


namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Static wrapper that tags the apps tab tiles' output with "VPAT#", as AppsCommonLogger does for
    /// the Apps common library.
    /// </summary>
    public static class VPATLogger
    {
        private static string TAG = "VPAT#";

        /// <summary>Extra values are appended to the text, separated by spaces.</summary>
        private static string Compose(string text, object[] param)
        {
            return param == null || param.Length == 0 ? text : text + " " + string.Join(" ", param);
        }

        public static void Info(string text = "", params object[] param)
        {
            InternalLog.Info(TAG, Compose(text, param));
        }

        public static void Error(string text = "", params object[] param)
        {
            InternalLog.Error(TAG, Compose(text, param));
        }
    }
}
