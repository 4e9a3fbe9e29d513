/*
 * Exposes the app database (AppDB) and app manager (AppManager) from
 * Tizen.TV.DownloadableApplications as static calls. These calls return LitJson objects or plain
 * values, and most of them catch exceptions and return null, false, zero or an empty string
 * instead. Query methods flatten each DownloadableApp into a JSON object with snake_case keys, and
 * the list methods wrap those objects in an "applist" array. Some calls (GetAppListJson, the
 * AppControl form of UninstallApp, SetAppChange) are reached by reflection after IsWASMethodExist
 * finds them, so the code still runs when AppDB or AppManager lacks them. The listing passes in
 * GetAppListWithBetaTestApp and GetPackageNameFromWas also fill BetaTestDataManager's beta and
 * built-in dictionaries, which IsInstalledApp and the reflective UninstallApp read later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using System.Reflection;

using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.AppsCommon
{
	/// <summary>
	/// Holds no instance state; every member is static and shares the database and manager
	/// instances below.
	/// </summary>
	public class WasWrapper
	{
		/// <summary>
		/// Set to true by GetTVSyncState once the database reports COMPLETE; nothing in this class
		/// sets it back to false, so a later state other than COMPLETE leaves it true.
		/// </summary>
		public static bool IsSkipTVSyncCheck = false;
		/// <summary>
		/// Shared AppDB for the direct calls; the reflective paths create their own AppDB instead.
		/// </summary>
		private static AppDB wasAppDB = new AppDB();
		private static AppLaunch wasAppLaunch = new AppLaunch();
		/// <summary>
		/// Shared AppManager used for install, update, cancel, monitoring, the InstallControl
		/// uninstall and debug queries.
		/// </summary>
		private static AppManager wasAppManager = new AppManager();
		private static long PRESERVED_SIZE = 73400320; // 70 * 1024 * 1024
		/// <summary>
		/// Written only by GetEmanualId through its out argument; it stays null until that call
		/// assigns it.
		/// </summary>
		public static string EManualId = null;

		/// <summary>
		/// Run at start-up so that IsSkipTVSyncCheck reflects the current sync state; the returned
		/// state is discarded.
		/// </summary>
		public static void Init()
		{
			AppsCommonLogger.Error("");
			GetTVSyncState();
		}

		/// <summary>
		/// Stores the result in EManualId instead of returning it, and an exception is only logged,
		/// so callers must check the field for null.
		/// </summary>
		public static void GetEmanualId()
		{
			AppsCommonLogger.Error("");
			try
			{
				wasAppDB.GetEmanualId(out EManualId);
				AppsCommonLogger.Error("EManualId : " + EManualId);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
			}
		}

		/// <summary>
		/// Counts the same list that GetAppList would build for these arguments. A null list and a
		/// failed query both give 0, so a zero result does not show that the call succeeded.
		/// </summary>
		public static int GetAppCount(APPFeature feature = APPFeature.ALL, APPViewMode viewMode = APPViewMode.Series)
		{
			AppsCommonLogger.Error("");
			var count = 0;

			try
			{
				var appList = wasAppDB.GetAppList(feature, viewMode);
				if (appList != null)
				{
					count = appList.Count;
				}
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
			}

			AppsCommonLogger.Error("GetAppCount count = " + count);
			return count;
		}
		/// <summary>
		/// Looks up one app by store id and flattens it to JSON. A null or empty id, or the literal
		/// "DownloadedOption", returns null without querying the database. An exception also gives
		/// null, so callers see either a filled object or null.
		/// </summary>
		public static LitJson.JsonData GetAppInfo(string appID)
		{
			if (string.IsNullOrEmpty(appID) || appID.Equals("DownloadedOption"))
			{
				return null;
			}

			AppsCommonLogger.Info(appID);
			LitJson.JsonData data = new LitJson.JsonData();
			try
			{

				// The keys written below must match those in GetAppList and
				// GetRecentlyUsedAppList, which build the same shape. GetLockStatus and
				// GetAppLimitedAge read "is_lock" and "app_age_limit" from this object.
				var appInfo = wasAppDB.GetDownloadableApp(appID);
				if (appInfo != null)
				{
					data["app_id"] = appInfo.StoreId;
					data["app_title"] = appInfo.Title;
					data["app_installed_path"] = appInfo.InstalledPath;
					data["app_icon_path"] = appInfo.IconPath;

					data["app_panel_icon_path"] = appInfo.AppsPanelIconPath;
					data["app_version"] = appInfo.Version;
					data["install_date"] = appInfo.InstallDate;
					data["app_tizen_id"] = appInfo.AppId;
					data["app_package_name"] = appInfo.PackageName;
					var widgetCategory = appInfo.WidgetCategory;
					// A null or empty widget category is replaced by the fixed default
					// "d/media.category", so this key is never empty.
					data["app_widget_category"] = string.IsNullOrEmpty(widgetCategory) ? "d/media.category" : widgetCategory;
					data["app_runtitle"] = appInfo.Runtitle;
					data["type"] = appInfo.Type;
					data["app_firstscreen_icon_path"] = appInfo.FirstscreenIconPath;
					// Size and use count are cast to int. Featured is stored as its numeric value,
					// while AppType and IsPremiumGame are stored as enum names, so consumers
					// compare those two as strings.
					data["app_size"] = (int) appInfo.Size;
					data["use_count"] = (int) appInfo.UseCount;
					data["app_index"] = appInfo.AppIndex;
					DownloadableApp.AppsFeature feature = appInfo.Featured;
					data["app_featured"] = (int) feature;
					DownloadableApp.AppsType tmpAppType = appInfo.AppType;
					data["app_type"] = tmpAppType.ToString();
					data["installState"] = appInfo.InstallState;
					data["is_hidden"] = appInfo.IsHidden;
					data["is_support_voice"] = appInfo.IsSupportVoice;
					data["is_support_gesture"] = appInfo.IsSupportGesture;
					data["is_network"] = appInfo.IsNetwork;
					data["is_removable"] = appInfo.IsRemovable;
					data["is_display"] = appInfo.IsDisplay;
					data["is_lock"] = appInfo.IsLocked;
					DownloadableApp.AppsPremiumGame isPremiumGame = appInfo.IsPremiumGame;
					data["is_premium_game"] = isPremiumGame.ToString();
					data["is_need_login"] = appInfo.IsNeedLogin;
					data["is_need_update"] = appInfo.IsNeedUpdate;
					data["installed_source_type"] = appInfo.InstalledSourceType;
					data["is_updated"] = appInfo.IsUpdated;
					data["is_ticker"] = appInfo.IsTicker;
					data["is_multi_screen2"] = appInfo.IsMultiScreen2;
					data["is_multi_tasking"] = appInfo.IsMultiTasking;
					data["is_usb_app"] = appInfo.IsUSBApp;
					data["is_age_auth"] = appInfo.IsAgeAuth;
					data["app_age_limit"] = appInfo.AgeLimit;
					data["gamepad"] = appInfo.Gamepad;
					data["is_need_uninstall"] = appInfo.IsNeedUninstall;
					// PrintfWholeStr splits the serialized object across several log lines of at
					// most 800 characters.
					PrintfWholeStr("GetAppInfo = ", data?.ToString());
				}
				// If GetDownloadableApp returns null, the result is null rather than an empty JsonData.
				// IsNormalAppExist and GetLockStatus test only for null.
				return appInfo != null ? data : null;
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("GetAppInfo Exception: " + ex?.ToString());
				return null;
			}
		}
		/// <summary>
		/// Returns {"applist": [...]} for the given filter. A null list from the database gives an
		/// empty array, but an exception gives null, so callers must handle both results.
		/// </summary>
		public static LitJson.JsonData GetAppList(APPFeature feature = APPFeature.ALL, APPViewMode viewMode = APPViewMode.Series)
		{
			LitJson.JsonData data = new LitJson.JsonData();
			data["applist"] = new LitJson.JsonData();
			// Setting the type to array makes "applist" serialize as [] even when no app is added.
			data["applist"].SetJsonType(LitJson.JsonType.Array);
			try
			{
				var appList = wasAppDB.GetAppList(feature, viewMode);
				if (appList != null)
				{
					foreach (var appInfo in appList)
					{
						LitJson.JsonData JData = new LitJson.JsonData();
						JData["app_id"] = appInfo.StoreId;
						JData["app_title"] = appInfo.Title;
						JData["app_installed_path"] = appInfo.InstalledPath;
						JData["app_icon_path"] = appInfo.IconPath;

						JData["app_panel_icon_path"] = appInfo.AppsPanelIconPath;
						JData["app_version"] = appInfo.Version;
						JData["install_date"] = appInfo.InstallDate;
						JData["app_tizen_id"] = appInfo.AppId;
						JData["app_package_name"] = appInfo.PackageName;
						var widgetCategory = appInfo.WidgetCategory;
						JData["app_widget_category"] = string.IsNullOrEmpty(widgetCategory) ? "d/media.category" : widgetCategory;
						JData["app_runtitle"] = appInfo.Runtitle;
						JData["type"] = appInfo.Type;
						JData["app_firstscreen_icon_path"] = appInfo.FirstscreenIconPath;
						JData["app_size"] = (int) appInfo.Size;
						JData["use_count"] = (int) appInfo.UseCount;
						JData["app_index"] = appInfo.AppIndex;
						DownloadableApp.AppsFeature featured = appInfo.Featured;
						JData["app_featured"] = (int) featured;
						DownloadableApp.AppsType tmpAppType = appInfo.AppType;
						JData["app_type"] = tmpAppType.ToString();
						JData["installState"] = appInfo.InstallState;
						JData["is_hidden"] = appInfo.IsHidden;
						JData["is_support_voice"] = appInfo.IsSupportVoice;
						JData["is_support_gesture"] = appInfo.IsSupportGesture;
						JData["is_network"] = appInfo.IsNetwork;
						JData["is_removable"] = appInfo.IsRemovable;
						JData["is_display"] = appInfo.IsDisplay;
						JData["is_lock"] = appInfo.IsLocked;
						DownloadableApp.AppsPremiumGame isPremiumGame = appInfo.IsPremiumGame;
						JData["is_premium_game"] = isPremiumGame.ToString();
						JData["is_need_login"] = appInfo.IsNeedLogin;
						JData["is_need_update"] = appInfo.IsNeedUpdate;
						JData["installed_source_type"] = appInfo.InstalledSourceType;
						JData["is_updated"] = appInfo.IsUpdated;
						JData["is_ticker"] = appInfo.IsTicker;
						JData["is_multi_screen2"] = appInfo.IsMultiScreen2;
						JData["is_multi_tasking"] = appInfo.IsMultiTasking;
						JData["is_usb_app"] = appInfo.IsUSBApp;
						JData["is_age_auth"] = appInfo.IsAgeAuth;
						JData["app_age_limit"] = appInfo.AgeLimit;
						JData["gamepad"] = appInfo.Gamepad;
						JData["is_need_uninstall"] = appInfo.IsNeedUninstall;
						data["applist"].Add(JData);
					}
				}
				AppsCommonLogger.Error("WasWrapper.GetAppList, data : "+ data);
				return data;
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("GetAppList exception : " + ex);
				return null;
			}
		}
		/// <summary>
		/// Builds an app-like JSON object from the platform package manager. IsInstalledApp uses it
		/// for built-in beta apps, which it does not look up in the downloadable-app database. The
		/// same string is passed as the application id to ApplicationManager and as the package id
		/// to PackageManager.
		/// </summary>
		public static LitJson.JsonData GetPackageInfo(string packageId)
		{
			AppsCommonLogger.Error("packageId = " + packageId);
			try
			{
				var appInfo = ApplicationManager.GetInstalledApplication(packageId);
				if (appInfo != null)
                {
					var appPkgInfo = PackageManager.GetPackage(packageId);
					AppsCommonLogger.Error("appPkgInfo : " + appPkgInfo);
					var data = new LitJson.JsonData();
					if(appPkgInfo != null)
                    {
						data["app_id"] = appPkgInfo.Id;
						data["iconPath"] = appPkgInfo.IconPath;
						data["InstalledTime"] = appPkgInfo.InstalledTime;
						data["IsPreloaded"] = appPkgInfo.IsPreloaded;
						data["IsRemovable"] = appPkgInfo.IsRemovable;
						data["Version"] = appPkgInfo.Version;
						// Title and Tizen id are both filled with the package id. The size,
						// featured, lock, update, hidden, source and is_removable fields are fixed
						// values and are not read from the package.
						data["app_title"] = appPkgInfo.Id;
						data["app_featured"] = 1;
						data["app_installed_path"] = appPkgInfo.RootPath;
						data["app_size"] = "1";
						data["app_tizen_id"] = appPkgInfo.Id;
						data["is_lock"] = false;
						data["is_multi_screen2"] = false;
						data["is_need_update"] = false;
						data["is_removable"] = true;
						data["is_hidden"] = false;
						data["installed_source_type"] = 0;

						AppsCommonLogger.Error("pkgInfo : " + data);

						return data;
					}
                }
                else
                {
					AppsCommonLogger.Error(packageId + " is not installed");
				}

			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("GetAppInfo Exception: " + ex);
			}
			// Reached when the application is not installed, when the package lookup gives null,
			// or after a caught exception.
			return null;
		}
		/// <summary>
		/// Merges two service listings into one {"applist": [...]}: entries of the normal list
		/// first, then only the built-in entries tagged for beta testing. The normal pass must run
		/// first. When the built-in pass meets an id that is already registered as beta,
		/// AddBetaTestAppInfo upgrades that entry to built-in. This method never returns null; a
		/// failure leaves whatever was collected before it.
		/// </summary>
		public static LitJson.JsonData GetAppListWithBetaTestApp()
		{
			LitJson.JsonData finalAppList = new LitJson.JsonData();
			finalAppList["applist"] = new LitJson.JsonData();
			finalAppList["applist"].SetJsonType(LitJson.JsonType.Array);
			try
			{
				AppsCommonLogger.Error("Prepare WasAppList");
				LitJson.JsonData wasAppListJsonData = GetAppListJson(false);
				if(wasAppListJsonData != null && wasAppListJsonData["app_list"] != null)
				{
					// HandleAppListData appends to and returns the same object it receives, so the
					// reassignment keeps the same reference.
					finalAppList = HandleAppListData(finalAppList, wasAppListJsonData["app_list"], false);
				}
				AppsCommonLogger.Error("Prepare BuiltInAppList");
				LitJson.JsonData builtInAppListJsonData = GetAppListJson(true);
				if (builtInAppListJsonData != null && builtInAppListJsonData["app_list"] != null)
				{
					finalAppList = HandleAppListData(finalAppList, builtInAppListJsonData["app_list"], true);
				}


			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("GetAppListWithBetaTestApp exception : " + e.Message);
			}
			AppsCommonLogger.Error("FinalAppList Count = " + finalAppList["applist"]?.Count);
			PrintfWholeStr("GetAppListWithBetaTestApp = ", finalAppList?.ToString());
			return finalAppList;
		}
		/// <summary>
		/// Runs only the built-in pass and throws away the list it builds. The effect that remains
		/// is HandleAppListData filling BetaTestDataManager's beta and built-in dictionaries.
		/// </summary>
		public static void GetPackageNameFromWas()
		{
			try
			{
				LitJson.JsonData finalAppList = new LitJson.JsonData();
				finalAppList["applist"] = new LitJson.JsonData();
				finalAppList["applist"].SetJsonType(LitJson.JsonType.Array);
				AppsCommonLogger.Error("Prepare BuiltInAppList");
				LitJson.JsonData builtInAppListJsonData = GetAppListJson(true);
				if (builtInAppListJsonData != null && builtInAppListJsonData["app_list"] != null)
				{
					finalAppList = HandleAppListData(finalAppList, builtInAppListJsonData["app_list"], true);
				}
				AppsCommonLogger.Error("FinalAppList Count = " + finalAppList["applist"]?.Count);
				PrintfWholeStr("GetAppListWithBetaTestApp = ", finalAppList?.ToString());
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("GetAppListWithBetaTestApp exception : " + e.Message);
			}
		}

		
		/// <summary>
		/// Renames the service's raw keys to the app_* keys used elsewhere, for example title to
		/// app_title, size to app_size, index to app_index, tizen_id to app_tizen_id and category
		/// to app_widget_category. It then appends the entries to finalAppList["applist"]. Values
		/// are copied as JsonData with no type changes, unlike the int casts in GetAppInfo.
		/// </summary>
		private static LitJson.JsonData HandleAppListData(LitJson.JsonData finalAppList, LitJson.JsonData tmpAppList, bool bBuildInAPP)
		{
			try
			{
				AppsCommonLogger.Error("bBuildInAPP = " + bBuildInAPP.ToString());
				if (tmpAppList == null)
				{
					AppsCommonLogger.Error("tmpAppList is null");
				}
				if (tmpAppList?.Count == 0)
				{
					AppsCommonLogger.Error("app_list is 0");
				}
				// A null list skips the loop; the null and empty checks above only log.
				if (tmpAppList != null)
				{
					foreach (LitJson.JsonData tmpApp in tmpAppList)
					{
						LitJson.JsonData finalApp = new LitJson.JsonData();
						finalApp["app_id"] = tmpApp["app_id"];
						finalApp["app_title"] = tmpApp["title"];
						finalApp["app_version"] = tmpApp["version"];
						finalApp["app_icon_path"] = tmpApp["icon_path"];
						finalApp["app_category"] = tmpApp["app_category"];
						finalApp["app_installed_path"] = tmpApp["installed_path"];
						finalApp["installState"] = tmpApp["installState"];
						finalApp["install_date"] = tmpApp["install_date"];
						finalApp["app_tizen_id"] = tmpApp["tizen_id"];
						finalApp["app_package_name"] = tmpApp["package_name"];
						finalApp["app_runtitle"] = tmpApp["runtitle"];
						finalApp["type"] = tmpApp["type"];
						finalApp["app_type"] = tmpApp["app_type"];
						finalApp["launch_type"] = tmpApp["launch_type"];
						finalApp["launch_user_data"] = tmpApp["launch_user_data"];
						finalApp["app_size"] = tmpApp["size"];
						finalApp["use_count"] = tmpApp["use_count"];
						finalApp["app_index"] = tmpApp["index"];
						finalApp["app_featured"] = tmpApp["featured"];
						finalApp["gamepad"] = tmpApp["gamepad"];
						finalApp["is_hidden"] = tmpApp["is_hidden"];
						finalApp["is_support_voice"] = tmpApp["is_support_voice"];
						finalApp["is_support_gesture"] = tmpApp["is_support_gesture"];
						finalApp["is_network"] = tmpApp["is_network"];
						finalApp["is_removable"] = tmpApp["is_removable"];
						finalApp["is_display"] = tmpApp["is_display"];
						finalApp["is_lock"] = tmpApp["is_lock"];
						finalApp["is_need_login"] = tmpApp["is_need_login"];
						finalApp["is_need_update"] = tmpApp["is_need_update"];
						finalApp["is_updated"] = tmpApp["is_updated"];
						finalApp["is_ticker"] = tmpApp["is_ticker"];
						finalApp["is_multi_screen2"] = tmpApp["is_multi_screen2"];
						finalApp["is_multi_tasking"] = tmpApp["is_multi_tasking"];
						finalApp["is_usb_app"] = tmpApp["is_usb_app"];
						finalApp["is_age_auth"] = tmpApp["is_age_auth"];
						finalApp["app_age_limit"] = tmpApp["app_age_limit"];
						finalApp["is_need_uninstall"] = tmpApp["is_need_uninstall"];
						finalApp["is_force_launch_support"] = tmpApp["is_force_launch_support"];
						finalApp["is_websdi_support"] = tmpApp["is_websdi_support"];
						// If reading a value here or in the two ToString calls below throws, the
						// catch ends the whole loop. Entries after the failing one are dropped,
						// while those added earlier stay in the list.
						string tmpCategory = tmpApp["category"].ToString();
						finalApp["app_widget_category"] = string.IsNullOrEmpty(tmpCategory) ? "d/media.category" : tmpCategory;
						finalApp["content_id"] = tmpApp["content_id"];
						finalApp["target_group_tag"] = tmpApp["target_group_tag"];
						finalApp["target_group_type"] = tmpApp["target_group_type"];
						string target_group_tag = tmpApp["target_group_tag"].ToString();
						string target_group_type = tmpApp["target_group_type"].ToString();
						// Normal apps are always listed. Built-in apps are listed only with a
						// non-empty target group tag and type "CB" or "OB". Example: a built-in
						// entry with tag "t1" and type "OB" is listed, while one with type "XX" or
						// an empty tag is dropped.
						if (!bBuildInAPP)
						{
							finalAppList["applist"].Add(finalApp);
						}
						else if (bBuildInAPP)
						{
							if (!string.IsNullOrEmpty(target_group_tag))
							{
								if (target_group_type == "CB" || target_group_type == "OB")
								{
									AppsCommonLogger.Error("add app " + tmpApp["app_id"].ToString());
									finalAppList["applist"].Add(finalApp);
								}
							}
						}

						// Beta registration uses the same tag and type test in both passes, so a
						// normal app tagged "CB" or "OB" is listed and also registered with
						// builtinApp "N".
						if (!string.IsNullOrEmpty(target_group_tag))
						{
							if (target_group_type == "CB" || target_group_type == "OB")
							{
								AppsCommonLogger.Error("target_group_type = " + target_group_type + 
									", target_group_tag = " + target_group_tag);
								AddBetaTestAppInfo(tmpApp["app_id"].ToString(), target_group_tag, bBuildInAPP, tmpApp["package_name"].ToString(), tmpApp["version"].ToString());
							}
						}
					}
				}
				
				AppsCommonLogger.Error("finalAppList Count = " + finalAppList["applist"].Count);


			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
			}
			// Returns the object it was given, including after a caught exception.
			return finalAppList;


		}

		/// <summary>
		/// Records one beta app in BetaTestDataManager. A new id gets a full entry that includes
		/// the given version. An existing id changes only on a built-in call with a tag, which
		/// overwrites the package name, built-in flag, tag and installed flag but keeps the stored
		/// BetaAppVersion.
		/// </summary>
		private static void AddBetaTestAppInfo(string appid, string btgid, bool bBuildInAPP, string packagename, string version)
		{
			AppsCommonLogger.Error("AddBetaTestAppInfo appid = " + appid + ", btgid = " + btgid + ", bBuildInAPP = " + bBuildInAPP.ToString() + ", packagename = " + packagename);
			if (BetaTestDataManager.Instance.betaAppDictionary.ContainsKey(appid))
			{
				AppsCommonLogger.Error("Already contain betaApp information.");
				if (bBuildInAPP && !string.IsNullOrEmpty(btgid))
				{
					AppsCommonLogger.Error("Update packagename for Built-in app. , NormalAppSupported = "
						+ BetaTestDataManager.Instance.betaAppDictionary[appid].NormalAppSupported);
					BetaTestDataManager.Instance.betaAppDictionary[appid].packageName = packagename;
					BetaTestDataManager.Instance.betaAppDictionary[appid].builtinApp = "Y";
					BetaTestDataManager.Instance.betaAppDictionary[appid].betaTargetGroupTag = btgid;
					BetaTestDataManager.Instance.betaAppDictionary[appid].IsBetaVersionInstalled = true;
				}
			}
			else
			{
				BetaTestAppInfo tmpInfo = new BetaTestAppInfo();
				tmpInfo.appid = appid;
				tmpInfo.betaTargetGroupTag = btgid;
				tmpInfo.builtinApp = bBuildInAPP ? "Y" : "N";
				tmpInfo.packageName = packagename;
				tmpInfo.IsBetaVersionInstalled = true;
				tmpInfo.BetaAppVersion = version;
				AppsCommonLogger.Error("Add app information to the Dictionary.");
				BetaTestDataManager.Instance.betaAppDictionary.Add(appid, tmpInfo);
			}

			// Built-in ids are also added to BuiltInAppDictionary, mapped to themselves. The
			// ContainsKey checks keep Add from being called twice for the same id.
			if (bBuildInAPP && !BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appid))
			{
				AppsCommonLogger.Error("Add built in app.");
				BetaTestDataManager.Instance.BuiltInAppDictionary.Add(appid, appid);
			}
		}

		/// <summary>
		/// Calls AppDB.GetAppListJson by reflection and returns null where that method is absent.
		/// The request carries filter extras: built_in_app and test_app_only for the built-in pass,
		/// or the numeric values of APPFeature.ALL and APPViewMode.Series for the normal pass. The
		/// returned text is parsed with JsonMapper, and callers read its "app_list" member.
		/// </summary>
		public static LitJson.JsonData GetAppListJson(bool bBuildInAPP)
		{
			AppsCommonLogger.Error("");

			try
			{
				if (IsWASMethodExist("GetAppListJson"))
				{
					// A fresh AppDB is used here; it hides the shared static field inside this
					// method.
					var wasAppDB = new AppDB();

					// GetMethod with an exact name throws if the type has several overloads of
					// that name; the catch then makes this method return null.
					MethodInfo methodInfo = wasAppDB.GetType().GetMethod("GetAppListJson");
					if (null != methodInfo)
					{
						AppControl installRequest = new AppControl();
						if(bBuildInAPP)
						{
							installRequest.ExtraData?.Add("built_in_app", "true");
							installRequest.ExtraData?.Add("test_app_only", "true");
						}
						else
						{
							installRequest.ExtraData?.Add("app_featured", ((int)APPFeature.ALL).ToString());
							installRequest.ExtraData?.Add("view_mode", ((int)APPViewMode.Series).ToString());
						}
						
						var parameters = new[] {
					installRequest
				};
						var appList = methodInfo.Invoke(wasAppDB, parameters);
						// A null result, the text "null" and an empty string all mean there is no
						// list. A result that is not a string passes this test and is parsed from
						// its ToString.
						if (appList != null && (appList as string != "null") && (appList as string != ""))
                        {
							return LitJson.JsonMapper.ToObject(appList.ToString());
						}
					}
				}
				else
				{
					AppsCommonLogger.Error("GetAppListJson() function is not exit, need use old API");
				}
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("exception: " + e);
			}
			return null;
		}


		/// <summary>
		/// Uninstalls through AppManager.UninstallApp by reflection, passing the request, the event
		/// handler and a zero user-data pointer. An id in BuiltInAppDictionary gets built_in_app
		/// and never force_uninstall, even when bForceUninstall is true. In this class that
		/// dictionary is filled by AddBetaTestAppInfo, so the built-in flag depends on a listing
		/// pass having run first.
		/// </summary>
		public static void UninstallApp(string appId, bool bForceUninstall, AppManager.InstallEventHandler UnInstallEventNotify)
		{
			try
			{
				if (IsWASMethodExist("UninstallApp"))
				{
					var wasAppManager = new AppManager();

					MethodInfo methodInfo = wasAppManager.GetType().GetMethod("UninstallApp");
					if (null != methodInfo)
					{
						AppControl installRequest = new AppControl();
						installRequest.ExtraData?.Add("id", appId);
						if (BetaTestDataManager.Instance.BuiltInAppDictionary.ContainsKey(appId))
						{
							installRequest.ExtraData?.Add("built_in_app", "true");
						}
						else if(bForceUninstall)
                        {
							installRequest.ExtraData?.Add("force_uninstall", "true");

						}

						var parameters = new Object[] {
						installRequest,
						UnInstallEventNotify,
						IntPtr.Zero
					};

						methodInfo.Invoke(wasAppManager, parameters);

						// Logs the request AppControl that was passed in; the invoked method's
						// return value is not read.
						AppsCommonLogger.Error("ret result = " + Convert.ToString(parameters[0]));
					}
				}
				else
				{
					AppsCommonLogger.Error("GetAppListJson() function is not exit, need use old API");
				}
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("exception: " + e);
			}
		}

		/// <summary>
		/// Calls Uninstall directly on the shared AppManager with an InstallControl; exceptions are
		/// logged and not rethrown.
		/// </summary>
		public static void UninstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
				AppsCommonLogger.Error("UninstallApp id = " + installControl.Id);
				wasAppManager.Uninstall(installControl, InstallEventNotify);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
			}
		}



		/// <summary>
		/// Builds the same JSON shape as GetAppList over AppDB's recently used list, passing
		/// appCount (30 by default) through. A null list gives an empty array, and an exception
		/// gives null.
		/// </summary>
		public static LitJson.JsonData GetRecentlyUsedAppList(int appCount = 30)
		{
			AppsCommonLogger.Error("");
			LitJson.JsonData data = new LitJson.JsonData();
			data["applist"] = new LitJson.JsonData();
			data["applist"].SetJsonType(LitJson.JsonType.Array);
			try
            {
				var appList = wasAppDB.GetRecentlyUsedAppList(appCount);
				if(appList != null)
                {
					foreach(var appinfo in appList)
                    {
						LitJson.JsonData JData = new LitJson.JsonData();
						JData["app_id"] = appinfo.StoreId;
						JData["app_title"] = appinfo.Title;
						JData["app_installed_path"] = appinfo.InstalledPath;
						JData["app_icon_path"] = appinfo.IconPath;

						JData["app_panel_icon_path"] = appinfo.AppsPanelIconPath;
						JData["app_version"] = appinfo.Version;
						JData["install_date"] = appinfo.InstallDate;
						JData["app_tizen_id"] = appinfo.AppId;
						JData["app_package_name"] = appinfo.PackageName;
						var widgetCategory = appinfo.WidgetCategory;
						JData["app_widget_category"] = string.IsNullOrEmpty(widgetCategory) ? "d/media.category" : widgetCategory;
						JData["app_runtitle"] = appinfo.Runtitle;
						JData["type"] = appinfo.Type;
						JData["app_firstscreen_icon_path"] = appinfo.FirstscreenIconPath;
						JData["app_size"] = (int) appinfo.Size;
						JData["use_count"] = (int) appinfo.UseCount;
						JData["app_index"] = appinfo.AppIndex;
						DownloadableApp.AppsFeature feature = appinfo.Featured;
						JData["app_featured"] = (int) feature;
						DownloadableApp.AppsType tmpAppType = appinfo.AppType;
						JData["app_type"] = tmpAppType.ToString();
						JData["installState"] = appinfo.InstallState;
						JData["is_hidden"] = appinfo.IsHidden;
						JData["is_support_voice"] = appinfo.IsSupportVoice;
						JData["is_support_gesture"] = appinfo.IsSupportGesture;
						JData["is_network"] = appinfo.IsNetwork;
						JData["is_removable"] = appinfo.IsRemovable;
						JData["is_display"] = appinfo.IsDisplay;
						JData["is_lock"] = appinfo.IsLocked;
						DownloadableApp.AppsPremiumGame isPremiumGame = appinfo.IsPremiumGame;
						JData["is_premium_game"] = isPremiumGame.ToString();
						JData["is_need_login"] = appinfo.IsNeedLogin;
						JData["is_need_update"] = appinfo.IsNeedUpdate;
						JData["installed_source_type"] = appinfo.InstalledSourceType;
						JData["is_updated"] = appinfo.IsUpdated;
						JData["is_ticker"] = appinfo.IsTicker;
						JData["is_multi_screen2"] = appinfo.IsMultiScreen2;
						JData["is_multi_tasking"] = appinfo.IsMultiTasking;
						JData["is_usb_app"] = appinfo.IsUSBApp;
						JData["is_age_auth"] = appinfo.IsAgeAuth;
						JData["app_age_limit"] = appinfo.AgeLimit;
						JData["gamepad"] = appinfo.Gamepad;
						JData["is_need_uninstall"] = appinfo.IsNeedUninstall;
						data["applist"].Add(JData);
					}
                }
				return data;
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("Exception = " + ex.Message);
				return null;
			}

		}

		/// <summary>
		/// Copies the app manager's diagnostic fields into one object. A null result gives an empty
		/// object, and an exception gives null.
		/// </summary>
		public static LitJson.JsonData GetDebugInfo()
		{
			AppsCommonLogger.Error("");

			try
            {
				LitJson.JsonData data = new LitJson.JsonData();
				var dinfo = wasAppManager.GetDebugInfo();
				if (dinfo != null)
				{
					data["apps_db_status"] = dinfo.AppsDBStatus;
					data["networks_status"] = dinfo.NetworkStatus;
					data["hubsite_status"] = dinfo.HubsiteStatus;
					data["sync_status"] = dinfo.SyncStatus;
					data["server_type"] = dinfo.ServerType;
					data["duid"] = dinfo.Duid;
					data["country"] = dinfo.Country;
					data["model_id"] = dinfo.ModelId;
					data["mac_addr"] = dinfo.Mac;
					data["firmware_version"] = dinfo.FirmwareVer;
					data["sef_version"] = dinfo.SefVer;
					data["wp_baseline"] = dinfo.WPBaseline;
					data["local_time"] = dinfo.LocalTime;
					data["product_type"] = dinfo.ProductType;
					data["category_type"] = dinfo.CategoryType;
					data["chip_info"] = dinfo.ChipInfo;
					data["lineup_model"] = dinfo.Lineup;
					data["local_set"] = dinfo.LocalSet;
					data["wrt_db"] = dinfo.WebRunTimeDataBase;
					data["webapp_launchfail"] = dinfo.WebAppLaunchFail;
					AppsCommonLogger.Error("ret = " + dinfo.ToString());
				}
				return data;
			}
			catch (Exception ex)
            {
				AppsCommonLogger.Error("GetDebugInfo Exception: " + ex);
				return null;
			}
        }

		/// <summary>
		/// Reads the Infolink version system setting. The status in ret is not checked, and there
		/// is no try block, so exceptions from SystemSettings reach the caller.
		/// </summary>
		public static string GetInfolinkVer()
		{
			string strInfoLinkVer = string.Empty;
			var ret = Tizen.TV.System.Information.SystemSettings.GetValueString(Tizen.TV.System.Information.SystemSettingsKey.MiscInfolinkVersion, out strInfoLinkVer);
			AppsCommonLogger.Error("infolinkVer: " + strInfoLinkVer);
			return strInfoLinkVer;
		}

		/// <summary>
		/// Returns the store id that AppDB writes for this runtitle, or an empty string if the call
		/// throws.
		/// </summary>
		public static string GetAppIdByRuntitle(string runtitle)
		{
			try
			{
				AppsCommonLogger.Error("runtitle = " + runtitle);
				string storeid;
				wasAppDB.GetStoreIdByRuntitle(runtitle, out storeid);
				AppsCommonLogger.Error("storeid = " + storeid);
				return storeid;
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
				return "";
			}
		}

		/// <summary>
		/// Queries the database sync state. COMPLETE also sets IsSkipTVSyncCheck to true. An
		/// exception returns WASDBSyncState.MAX instead of throwing.
		/// </summary>
		public static WASDBSyncState GetTVSyncState()
        {
            try
            {
				AppsCommonLogger.Error("");
				WASDBSyncState ret;
				wasAppDB.GetDBSyncStatus(out ret);
				AppsCommonLogger.Error("ret: "+ret.ToString());
				if(ret == WASDBSyncState.COMPLETE)
                {
					IsSkipTVSyncCheck = true;
					AppsCommonLogger.Error("TV Sync already complete !");
				}
				return ret;
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
				return WASDBSyncState.MAX;

			}
		}

		/// <summary>
		/// A null id, an id that GetAppInfo cannot find, or an empty id all give false (not
		/// locked).
		/// </summary>
		public static bool GetLockStatus(string appId)
        {
			if(appId == null)
            {
				AppsCommonLogger.Error("appId is null");
				return false;
            }
            var appInfo = GetAppInfo(appId);
			bool bLockStatus = false;
            if(appInfo != null)
            {
				// Any value other than "0" or "False" counts as locked. Example: a bool false
				// prints "False" and gives false, while "1" or "True" gives true.
				bLockStatus = ((appInfo["is_lock"]).ToString() == "0" || (appInfo["is_lock"]).ToString() == "False") ? false : true;
			}
			return bLockStatus;
		}

		/// <summary>
		/// Returns app_age_limit as text, or null for a null id or an app that GetAppInfo cannot
		/// find.
		/// </summary>
		public static string GetAppLimitedAge(string appId)
		{
			if (appId == null)
			{
				AppsCommonLogger.Error("appId is null");
				return null;
			}
			var appInfo = GetAppInfo(appId);
			if (appInfo != null)
			{
				return (appInfo["app_age_limit"])?.ToString();
			}
			return null;
		}

		/// <summary>
		/// Built-in beta apps are checked through the platform package named by their native
		/// package name, and other apps through the downloadable-app database. The answer for a
		/// built-in app depends on what BetaTestDataManager holds at call time; an exception gives
		/// false.
		/// </summary>
		public static bool IsInstalledApp(string appID)
		{
			LitJson.JsonData appInfo;
			bool bRet;
			try
			{
				if (BetaTestDataManager.Instance.IsBuiltInApp(appID))
				{
					appInfo = GetPackageInfo(BetaTestDataManager.Instance.GetNativeAppPackageName(appID));
				}
				else
				{
					appInfo = GetAppInfo(appID);
                }

				AppsCommonLogger.Error(appID + ": " + (appInfo != null).ToString());
				if (appInfo == null)
				{
					bRet = false;
				}
				else
				{
					bRet = true;
				}
		
				return bRet;
			}
			catch(Exception ex)
            {
				AppsCommonLogger.Error("Exception = " + ex.Message);
				return false;
			}
		}

		/// <summary>
		/// Unlike the other list methods, this returns a bare JSON array and not an object with
		/// "applist". Each item holds only the id, title and hidden-install flag, and an exception
		/// returns null.
		/// </summary>
		public static LitJson.JsonData GetInstallingApps()
		{
			try
			{
				AppsCommonLogger.Error("");
				LitJson.JsonData data = new LitJson.JsonData();
				data.SetJsonType(LitJson.JsonType.Array);
				var appList = wasAppManager.GetInstallingApps();
				if (appList != null)
				{
					foreach (var appInfo in appList)
					{
						LitJson.JsonData JData = new LitJson.JsonData();
						JData["app_id"] = appInfo.Id;
						JData["app_title"] = appInfo.Title;
						JData["is_hidden_install"] = appInfo.IsHiddenInstall;
						data.Add(JData);
					}
				}
				AppsCommonLogger.Error("GetInstallingApps data :" + data);
				return data;
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("ex:" + ex.Message);
				return null;
			}
		}
		/// <summary>
		/// Starts AppManager.MonitorInstall for installControl with the given handler;
		/// UnmonitorWebAppInstallStatus cancels it with an InstallControl.
		/// </summary>
		public static void MonitorWebAppInstallStatus(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
				AppsCommonLogger.Error("");
				wasAppManager.MonitorInstall(installControl, InstallEventNotify);
				AppsCommonLogger.Error("");
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
			}
		}

		public static void UnmonitorWebAppInstallStatus(InstallControl installControl)
		{
			try
			{
				AppsCommonLogger.Error("");
				wasAppManager.CancelMonitorInstall(installControl);
				AppsCommonLogger.Error("");
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
			}
		}

		/// <summary>
		/// Checks only the downloadable-app database through GetAppInfo, so unlike IsInstalledApp
		/// it never consults the platform package manager for built-in beta apps.
		/// </summary>
		public static bool IsNormalAppExist(string appID)
		{
			AppsCommonLogger.Error("appID = " + appID);

			var appInfo = GetAppInfo(appID);

			AppsCommonLogger.Error("ret = " + (appInfo != null));

			if (appInfo == null)
			{
				return false;
			}
			else
			{
				return true;
			}


		}

		/// <summary>
		/// Reports whether AppDB (for GetAppListJson and SetAppChange) or AppManager (for
		/// UninstallApp) has a public method whose name contains bMethodName; any other name gives
		/// false. The match is by substring, so a method named, for example, UninstallAppAsync also
		/// counts. Callers then fetch the method by its exact name.
		/// </summary>
		public static bool IsWASMethodExist(string bMethodName)
		{
			AppsCommonLogger.Error("methodName : " + bMethodName);
			bool isSupported = false;
			try
			{
				Type objType = null;
				switch (bMethodName)
				{
					case "GetAppListJson":
					case "SetAppChange":
						objType = typeof(AppDB);
						break;
					case "UninstallApp":
						objType = typeof(AppManager);
						break;
					default:
						break;
				}

				if (null != objType)
				{
					var methodInfos = objType.GetMethods();

					if (methodInfos != null)
					{
						foreach (var methodInfo in methodInfos)
						{
							if (methodInfo.Name.IndexOf(bMethodName) != -1)
							{
								isSupported = true;
								break;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("exception: " + e);
			}

			AppsCommonLogger.Error("isSupport = " + isSupported);
			return isSupported;
		}

		/// <summary>
		/// Launches the given id with AppControl.SendLaunchRequest, adding a caller-id extra and
		/// the home-return extra only when ExtraData is not null. Launch failures are logged and
		/// not rethrown.
		/// </summary>
		public static void LaunchAppWithAUL(string packageName)
		{
			AppControl launchRequest = new AppControl();
			launchRequest.ApplicationId = packageName;
			AppsCommonLogger.Error("launchRequest.ExtraData =" + launchRequest.ExtraData);
			if (launchRequest.ExtraData != null)
			{
				launchRequest.ExtraData.Add("CallerId", "com.quavilor.tv.store");
				launchRequest.ExtraData.Add("__K_EX_ENABLE_HOME_RETURN", "true");
			}
			try
			{
				AppControl.SendLaunchRequest(launchRequest);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("exception :" + e);
			}
		}

		/// <summary>
		/// Starts an install on the shared AppManager from an InstallControl. The AppControl
		/// overload below calls AppManager.InstallApp with a zero user-data pointer instead.
		/// </summary>
		public static void InstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
		{

			try
			{
				AppsCommonLogger.Error("InstallApp id = " + installControl.Id);
				wasAppManager.Install(installControl, InstallEventNotify);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
			}
		}

		public static void InstallApp(AppControl installRequest, AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
				AppsCommonLogger.Error("");
				wasAppManager.InstallApp(installRequest, InstallEventNotify, IntPtr.Zero);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
			}
		}

		public static void UpdateApp(InstallControl installRequest, AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
				AppsCommonLogger.Error("");
				wasAppManager.Update(installRequest, InstallEventNotify);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
			}
		}

		/// <summary>
		/// flag is cast straight to AppLock. C# enum casts do not check range, so any int reaches
		/// AppDB.SetAppLock unchanged.
		/// </summary>
		public static void SetAppLock(string appID, int flag)
		{

			try
			{
				AppsCommonLogger.Error("appID:" + appID + ", flag: " + flag);
				wasAppDB.SetAppLock(appID, (AppLock)flag);
				AppsCommonLogger.Error("");
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception = " + e.Message);
			}
		}

		/// <summary>
		/// Cancels through AppManager.CancelDownload; exceptions are logged and not rethrown.
		/// </summary>
		public static void CancelInstallApp(InstallControl installControl, AppManager.InstallEventHandler InstallEventNotify)
		{
			try
			{
				AppsCommonLogger.Error("CancelInstallApp id = " + installControl.Id);
				wasAppManager.CancelDownload(installControl, InstallEventNotify);
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("ex:" + e.Message);
			}
		}

		/// <summary>
		/// Invokes AppDB.SetAppChange by reflection with no arguments when it exists; otherwise it
		/// does nothing.
		/// </summary>
		public static void SetAppChange()
		{
			AppsCommonLogger.Error("");

			try
			{
				var bWASDBChnageSupported = IsWASMethodExist("SetAppChange");
				if (bWASDBChnageSupported)
				{
					AppsCommonLogger.Error("Exist");
					var wasAppDB = new AppDB();

					MethodInfo methodInfo = wasAppDB.GetType().GetMethod("SetAppChange");
					if (null != methodInfo)
					{
						methodInfo.Invoke(wasAppDB, null);
					}
				}
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("exception : " + e.ToString());
			}
		}


		/// <summary>
		/// Logs str as a header line, then pieces of at most 800 characters, then "end~". Example:
		/// 1700 characters log as pieces starting at 0, 800 and 1600, with lengths 800, 800 and
		/// 100. Null or empty input logs nothing.
		/// </summary>
		private static void PrintfWholeStr(string name, string str)
		{
			if (string.IsNullOrEmpty(str))
				return;

			int size = 800;
			AppsCommonLogger.Error(name + ":");
			for (int i = 0; i < str.Length; i += size)
			{
				// Shrinks the last piece so that Substring stays inside the string.
				if (i + size >= str.Length)
					size = str.Length - i;
				AppsCommonLogger.Error(str.Substring(i, size));
			}
			AppsCommonLogger.Error("end~");
		}
	}
}
