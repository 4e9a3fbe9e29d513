namespace Tizen.TV.Service.AppLaunchPlugin
{
    /// <summary>
    /// The plug-in's toast; only hiding is asked of it here.
    /// </summary>
    class LaunchPluginToastPopupView
    {
        public static LaunchPluginToastPopupView Instance { get; } = new LaunchPluginToastPopupView();

        public void HideView()
        {
            LaunchPluginLogger.Log("");
        }
    }
}
