using System;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using Tizen.TV.System.Information;

namespace Tizen.TV.Service.AppsCommon
{
	public class AppsLanguageResources
	{
		public const string TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME = "TV_SID_APPS_CAAUG_UPDATING_THIS_TAKE_SOME_TIME";

		/// <summary>
		/// Stays null until LoadResourceAssemblies finds the resource type. While it is null,
		/// UpdateCulture does nothing and GetText returns the sid unchanged.
		/// </summary>
		private static global::System.Type storeResourceType = null;
		/// <summary>
		/// Looked up on the first GetText call after the type is loaded, then reused. It is never
		/// reset.
		/// </summary>
		private static MethodInfo methodGetStringValueFromSID = null;

		public AppsLanguageResources()
		{
		}

		/// <summary>
		/// Load AIO store's language resource
		/// example : /opt/usr/apps/com.quavilor.tv.store/shared/res/en-GB/StoreTextResources.resources.dll
		/// </summary>
		private static void LoadResourceAssemblies(string langPath)
		{
			AppsCommonLogger.Error("langPath = " + langPath);

			Tizen.Applications.ApplicationInfo appinfo = new Tizen.Applications.ApplicationInfo("com.quavilor.tv.store");
			if (appinfo == null)
			{
				AppsCommonLogger.Error("appinfo is null,return");
				return;
			}
			string storeSharedResPath = appinfo.SharedResourcePath;

			try
			{
				AppsCommonLogger.Error("storeShareResPath = " + storeSharedResPath);
				// The neutral assembly is loaded before its satellite. The paths are joined with
				// no separator, so SharedResourcePath is expected to end with '/'.
				var storeResourceAssembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(storeSharedResPath + "StoreTextResources.dll");

				AppsCommonLogger.Error("resource path = " + storeSharedResPath + langPath + "/StoreTextResources.resources.dll");
				// Only loaded here. The returned assembly is not kept.
				AssemblyLoadContext.Default.LoadFromAssemblyPath(storeSharedResPath + langPath + "/StoreTextResources.resources.dll");

				storeResourceType = storeResourceAssembly?.GetType("StoreTextResources.TVResources.Resources");
				if (storeResourceType != null)
				{
					AppsCommonLogger.Error("storeResourceType is not null.");
					// langPath also serves as the culture name, for example "en-GB". An unknown
					// name throws, and the catch below handles it.
					object[] parameters = new object[] { new CultureInfo(langPath) };
					storeResourceType.GetMethod("SetCulture")?.Invoke(null, parameters);
				}
			}
			catch (global::System.Exception e)
			{
				AppsCommonLogger.Error("exception:" + e.ToString());
			}

			appinfo.Dispose();
			AppsCommonLogger.Error("End");
		}

		/// <summary>
		/// Update language resource to DotNet when intialize app or update locale setting
		/// TizenToDotnetLocale
		/// </summary>
		public static void UpdateCulture()
		{
			try
			{
				AppsCommonLogger.Error("UpdateCulture");
				if (storeResourceType != null)
				{
					AppsCommonLogger.Error("storeResourceType is not null.");
					string menuLanguage = "";
					// Rereads the menu language, so this can run again after a locale change
					// without reloading the assemblies.
					SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
					AppsCommonLogger.Error("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));
					object[] parameters = new object[] { new CultureInfo(TizenToDotnetLocale(menuLanguage)) };
					storeResourceType.GetMethod("SetCulture")?.Invoke(null, parameters);
					AppsCommonLogger.Error("UpdateCulture end.");
				}
			}
			catch (global::System.Exception exc)
			{
				AppsCommonLogger.Error("Exception = " + exc.Message);
			}
		}

		/// <summary>
		///  Get dotnetResource Text via sid
		/// </summary>
		public static string GetText(string sid)
		{
			string result = null;
			if (storeResourceType != null)
			{
				object[] parameters = new object[] { sid, null };
				if (methodGetStringValueFromSID == null)
				{
					methodGetStringValueFromSID = storeResourceType.GetMethod("GetStringValueFromSID");
				}
				result = methodGetStringValueFromSID?.Invoke(null, parameters) as string;
			}

			AppsCommonLogger.Info("sid = " + sid + ", result = " + result);

			// Falls back to the sid itself, so callers never get null back.
			if (result == null)
			{
				return sid;
			}
			return result;
		}

		/// <summary>
		/// Convert tizen locale language code to dotnet locale language code
		///
		/// ISO 639 language code is same with both Tizen and Dotnet
		/// Some country code is different between Tizen and Dotnet
		/// ex> kok_I to kok_IN, sr_RS to sr_Latn_RS or sr_Cryl_RS
		/// </summary>
		private static string TizenToDotnetLocale(string localeLanguage)
		{
			// Drops the encoding suffix: "en_US.UTF-8" becomes "en_US".
			if (localeLanguage.Contains("."))
			{
				// ex> en_US.UTF-8, UTF-8 means encodeing
				localeLanguage = localeLanguage.Substring(0, localeLanguage.IndexOf('.'));
			}

			// Convert unsupported locale string
			switch (localeLanguage)
			{
				case "az_AZ":
					localeLanguage = "az-Cyrl-AZ";
					break;
				case "bs_BA":
					localeLanguage = "bs"; // bs_BA doesn't have meaning. only 'bs'
					break;
				case "ckb-I":
				case "ckb_I":
					localeLanguage = "ckb_IQ";
					break;
				case "kok_I":
					localeLanguage = "kok_IN";
					break;
				case "sr_RS":
					localeLanguage = "sr"; // sr_RS, sr_Latn_RS, sr_Cryl_RS, these value are old value in dotnet. so simple language code should be set
					break;
				case "uz_UZ":
				case "uz_UZ@cyrillic":
					localeLanguage = "uz-Cyrl-UZ"; // Tizen's cyrillic is deperecated and using uz_UZ@cyrillic for representing Uzbekistan cyrillic
					break;
				case "pa_PK":
					localeLanguage = "pa-IN";
					break;
				case "ha_NG":
					localeLanguage = "ha-Latn-NG";
					break;
				case "ku_TR":
					localeLanguage = "ku"; // ku-TR is deprecated and new value is ku, ku_TR and ku-Arab-TR;
					break;
				case "mni_I":
					localeLanguage = "mni_IN"; // mni_I is deprecated and new value is mni_IN;
					break;
				case "sat_I":
					localeLanguage = "sat_IN";
					break;
				case "mai_I":
					localeLanguage = "mai_IN";
					break;
				default:
					break;
			}

			return localeLanguage.Replace('_', '-'); // dotnet locale string uses '-' instead of '_'
		}

		/// <summary>
		/// Initialize. Loading TV resource and send culture info of menu settings
		/// </summary>
		public static void LoadAppsLanguageResource()
		{
			// Must run before UpdateCulture or GetText can have any effect, because it is the only
			// path that sets storeResourceType.
			string menuLanguage = "";
			SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
			AppsCommonLogger.Error("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));

			LoadResourceAssemblies(TizenToDotnetLocale(menuLanguage));
		}
	}
}
