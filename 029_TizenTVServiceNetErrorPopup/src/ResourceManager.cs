/*
 * Namespace : Tizen.TV.Service.NetErrorPopup
 * Class     : ResourceManager
 */
using System;
using System.Linq;
using System.Runtime.Versioning;
using System.Runtime.Loader;
using System.Security.Principal;

using Tizen.NUI;
using Tizen.TV.System.Information;
using Tizen.TV.System;
using Tizen.TV.Service.SAFCommonPluginLog;
using Tizen.TV.Service.SAFSdk;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.NetErrorPopup
{
	public class ResourceManager
	{
		public static ResourceManager Instance = new ResourceManager();

		/// <summary>
		/// Any failure is logged and swallowed, so Init still continues.
		/// </summary>
		public void LoadDll()
		{
			PluginLogger.I("");
			try
			{
				PluginLogger.I("start load text resources dll");
				string? menuLanguage = "";
				SystemSettings.GetValueString(SystemSettingsKey.LocaleLanguage, out menuLanguage);
				PluginLogger.I("menu language = " + menuLanguage + ", TizenToDotnetLocale(menuLanguage) = " + TizenToDotnetLocale(menuLanguage));
				LoadResourceAssemblies(TizenToDotnetLocale(menuLanguage));
			}
			catch (Exception ex)
			{
				PluginLogger.E("Catch Exception : " + ex);
			}
		}

		/// <summary>
		/// Drops the codeset after '.', maps locales .NET or the TV cannot use, then turns '_' into
		/// '-'. For example "en_US.UTF-8" gives "en-US" and "ckb_I" gives "ckb-IQ". A null locale
		/// throws and is caught in LoadDll.
		/// </summary>
		private string TizenToDotnetLocale(string locale)
		{
			PluginLogger.I("");
			if (locale.Contains('.'))
			{
				locale = locale.Substring(0, locale.IndexOf('.'));
			}

			switch (locale)
			{
				case "az_AZ":
					// For Latin-script based languages, .NET assumes a specific script unless you specifically mention a script.
					locale = "az-Cyrl-AZ";
					break;
				case "bs_BA":
					// The ISO script tag is Latn, but TV does not recognize this value, so it should be changed to bs.
					locale = "bs";
					break;
				case "ckb-I":   // Kurdish (Iraq)
				case "ckb_I":   // Kurdish (Iraq)
					locale = "ckb_IQ";
					break;
				case "kok_I":   // Konkani (India)
					locale = "kok_IN";
					break;
				case "sr_RS":
					// The ISO script tag is Cyrl, but TV does not recognize this value, so it should be changed to sr.
					locale = "sr";
					break;
				case "uz_UZ":
				case "uz_UZ@cyrillic":
					// For Latin-script based languages, .NET assumes a specific script unless you specifically mention a script.
					locale = "uz-Cyrl-UZ";
					break;
				case "pa_PK":   // Punjabi (Pakistan)
					locale = "pa-IN";
					break;
				case "ha_NG":   // Hausa (Nigeria)
					// Hausa and Kurdish lack locale data in .NET, so it should be changed to something close.
					locale = "ha-Latn-NG";
					break;
				case "ku_TR":   // Kurdish (Turkey)
					locale = "ku";
					break;
			}
			return locale.Replace('_', '-');
		}

		/// <summary>
		/// The neutral assembly loads first, then the satellite from a subfolder named by the
		/// culture, for example en-US/PluginTextResources.resources.dll. If that folder is missing,
		/// only the neutral assembly is loaded.
		/// </summary>
		private void LoadResourceAssemblies(string langPath)
		{
			PluginLogger.I("");
			string bridgeShareResPath = "/opt/usr/apps/com.quavilor.tv.SAFCommonPlugin/shared/lib/netcoreapp2.0/";
			PluginLogger.I("Start, bridgeShareResPath = " + bridgeShareResPath);

			AssemblyLoadContext.Default.LoadFromAssemblyPath(bridgeShareResPath + "PluginTextResources.dll");

			PluginLogger.I("Start, resource path = " + bridgeShareResPath + langPath + "/PluginTextResources.resources.dll");
			AssemblyLoadContext.Default.LoadFromAssemblyPath(bridgeShareResPath + langPath + "/PluginTextResources.resources.dll");

			PluginLogger.I("End");
		}
	}
}
