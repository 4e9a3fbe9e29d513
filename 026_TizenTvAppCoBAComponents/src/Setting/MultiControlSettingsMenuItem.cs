/*
 * Defines the multi-control setting's menu item. The owning element supplies its enabled state,
 * and Update refreshes its title from ResourceMultiControl. Selecting the item launches the
 * multi-control app in configuration mode.
 */
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class MultiControlSettingsMenuItem : CommonMenuItem
    {
        public MultiControlSettingsMenuItem(bool enable)
        {

            Enable = enable;
            SelectLoadingTime = 20;

            FSLogger.ErrorC("SelectLoadingTime - %d1", SelectLoadingTime);
        }

        public override void Update()
        {
            FSLogger.Info("Enable is " + Enable);

            Title = ResourceMultiControl.Text(ResourceMultiControl.TextType.SettingLongTitle);
        }

        public override void OnSelected()
        {
            // Base selection handling runs before the launch.
            base.OnSelected();

            Dictionary<string, string> param = new Dictionary<string, string>();
            // The app opens in CONFIGURATION mode, with the home-return option passed as the
            // string "true".
            param.Add("mode", "CONFIGURATION");
            param.Add("__K_EX_ENABLE_HOME_RETURN", "true");
            AppLauncher.LaunchApp("com.quavilor.tv.MultiControlApp", param, false);
        }
    }
}
