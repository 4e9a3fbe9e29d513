/*
 * Resolves localized strings from a resource assembly stored per culture under the package's
 * shared res folder. Text converts the menu language to a CultureInfo and ensures the culture's
 * resource dll is loaded. It then reads the string from the resource manager. Cultures already
 * loaded are kept in a list so their dll is not loaded twice.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Loader;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;

namespace Tizen.Tv.App.CoBA.Components.Setting;

public static class ResourceSettingHelper
{
    private readonly static string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSettingMultiControl.resources.dll";
    /// <summary>
    /// Cultures whose resource dll has already loaded successfully.
    /// </summary>
    private static List<string> dllCultures = new List<string>();

    public readonly static string PACKAGE_ID = "com.quavilor.tv.coba.setting.MultiControl";
    private static string basePath = null;

    public static string BASE_PATH
    {
        get
        {
            // Computed on first access from the installed package path, then cached for later
            // calls.
            if (basePath == null)
            {
                basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                FSLogger.Error($"[{PACKAGE_ID}] Base Path : [{basePath}]");
            }

            return basePath;
        }
    }

    public static string Text(string propertyName)
    {
        FSLogger.Error("Ver.2");

        // Null or empty names throw, unlike lookup failures, which only log and return an empty
        // string.
        if (string.IsNullOrEmpty(propertyName))
        {
            throw new Exception("propertyName should not null or empty");
        }

        string LabelString = "";

        try
        {
            string languageSetting = Vconf.GetString("db/menu_widget/language");
            if (string.IsNullOrEmpty(languageSetting))
            {
                // Falls back to US English when the language setting is unset or empty.
                languageSetting = "en_US.utf8";
            }

            var cultureInfo = LanguageUtil.ConvertTizenLocaleToCultureInfo(languageSetting);
            // The dll is chosen from the configured LANGUAGE value, while the lookup culture comes
            // from the vconf key read above.
            LoadTextResourceByCultureInfo();

            LabelString = Tizen.Tv.App.CoBA.Text.Setting.Resources.ResourceManager.GetString(propertyName, cultureInfo);

            FSLogger.Error("  " + propertyName + " : " + LabelString);
        }
        catch (Exception e)
        {
            FSLogger.Exception(e);
        }

        // Empty if an exception occurred. ResourceManager.GetString returns null when the name has
        // no entry.
        return LabelString;
    }

    private static void LoadTextResourceByCultureInfo()
    {
        try
        {
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LANGUAGE, out var language);
            string cultureLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(language);

            // Avoids loading the same culture assembly into the default load context again.
            if (dllCultures.Contains(cultureLocale))
            {
                FSLogger.Error($"[{cultureLocale}] resource already loaded");
                return;
            }

            string str_path = BASE_PATH + "/" + cultureLocale + "/";
            FSLogger.Error("Load dll path : " + str_path);
            string path = Path.Combine(str_path, TEXT_RESOURCE_LOCAL_DLL);
            AssemblyLoadContext.Default.LoadFromAssemblyPath(path);

            // Recorded only after a successful load, so a culture whose load threw is tried again
            // on the next call.
            dllCultures.Add(cultureLocale);
        }
        catch (Exception e)
        {
            FSLogger.Error(e);
        }
    }
}
