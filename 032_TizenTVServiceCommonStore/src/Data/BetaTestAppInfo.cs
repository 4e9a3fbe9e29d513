namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// Per-app beta record with empty-string and false defaults; builtinApp carries the "Y" flag.
    /// </summary>
    public class BetaTestAppInfo
    {
        public string appid = "";
        public string betaTargetGroupTag = "";
        public string betaAppGuide = "";
        public string builtinApp = "";
        public string packageName = "";
        public string activationcode = "";
        public bool NormalAppSupported = false;
        public string NormalAppVersion = "";
        public string BetaAppVersion = "";
        public bool IsBetaVersionInstalled = false;

        public BetaTestAppInfo()
        {
        }
    }
}
