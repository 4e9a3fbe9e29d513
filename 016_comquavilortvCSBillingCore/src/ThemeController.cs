/*
 * Serves a lazily created singleton that turns the platform's current UI theme into a theme folder
 * name. ThemeName reads ThemeHelper's current theme on every access. It falls back to DARK_THEME
 * when that theme is not in the map or reading it throws. The constructor builds the map before
 * subscribing to ThemeChanged. The handler only logs, so no theme is cached and each ThemeName
 * call reflects the platform state at that moment.
 */
using Tizen.TV.Logger;
using Tizen.TV.UIFW.UIConfig;
using System;
using System.Collections.Generic;

namespace com.quavilor.tv.CSBilling.Core
{
    public sealed class ThemeController
        : Core.Interfaces.IThemeController
    {
        private static ThemeController instance = null;

        private Dictionary<string, string> ThemeFolderMap = null;
        private string defaultThemeName = "DARK_THEME";

        public static ThemeController Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ThemeController();
                }
                return instance;
            }
        }

        /// <summary>
        /// The fallback works only because defaultThemeName is itself a map key; changing it to an
        /// unmapped name would make the final lookup throw KeyNotFoundException.
        /// </summary>
        public string ThemeName
        {
            get
            {
                string currentTheme;
                try
                {
                    currentTheme = ThemeHelper.Instance.CurrentTheme;
                    if (!(ThemeFolderMap.ContainsKey(currentTheme)))
                    {
                        BillingLogger.Err($"{currentTheme} is not defined in ThemeFolderMap!");
                        currentTheme = defaultThemeName;
                    }
                }
                catch (Exception e)
                {
                    BillingLogger.Err(e.Message);
                    BillingLogger.Err(e.StackTrace);
                    currentTheme = defaultThemeName;
                }

                BillingLogger.Info($"currentTheme= {currentTheme}");

                return ThemeFolderMap[currentTheme];
            }
        }

        /// <summary>
        /// The map must be built before ThemeName can be used, since ThemeName dereferences it
        /// without a null check.
        /// </summary>
        private ThemeController()
        {
            InitThemeFolderMap();
            ThemeHelper.Instance.ThemeChanged += Instance_ThemeChanged;
        }
        private void Instance_ThemeChanged(object sender, string e)
        {
            BillingLogger.Start();
        }

        private void InitThemeFolderMap()
        {
            BillingLogger.Start();

            // ThemeName returns the value, not the key, so a value here could name a different
            // folder than its theme key.
            ThemeFolderMap = new Dictionary<string, string>
            {
                { "DARK_THEME", "DARK_THEME" },
                { "OPEN_THEME", "OPEN_THEME" },
                { "OPTIONAL1_THEME", "OPTIONAL1_THEME" },
                { "OPTIONAL2_THEME", "OPTIONAL2_THEME" },
                { "TIZEN_LITE_THEME", "TIZEN_LITE_THEME" },
            };
        }
    }


}
