/*
 * Keeps the apps on this TV in step with an app sync service. Init registers a listener on the
 * memory/was/appsync key and attaches the two AppManager event handlers, then queues a first sync
 * on a worker thread. Each list callback skips apps that are hidden, not displayed or not in state
 * 1. It records new store ids in a shared static dictionary, builds install tiles for them and
 * passes the batch to WASAppListManager. A Success or NoAppsToSync result clears that dictionary
 * and raises EVENT_APP_SYNC_COMPLETED on a worker thread, so ValidateAppidInAppSyncList only
 * reports apps announced since the last finished round.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.AppsCommon
{
	/// <summary>
	/// Sync the Tizen apps(packages, not content docs) between the remote TV with the local TV.
	/// </summary>
	public class AppSyncManager
	{
		/// <summary>
		/// The single AppManager for this class. Its events feed SyncResultCB and SyncListCB, and
		/// StartSync calls its AppSync.
		/// </summary>
		private static AppManager wasAppManager = new AppManager();
		/// <summary>
		/// Store ids announced in the current sync round, with key and value both set to the id, so
		/// it works as a set.
		/// </summary>
		private static Dictionary<string, string> AppSyncDict = new Dictionary<string, string>();
		private static bool bInit = false;

		/// <summary>
		/// The key listener and both handlers are attached before StartSync, so the first round's
		/// list and result reach the callbacks. bInit is set last, so a call made after the first
		/// has finished does nothing.
		/// </summary>
		public static void Init()
		{
			if (bInit == false)
			{
				ListenAppsyncChanged();
				wasAppManager.SyncResultNotify += new AppManager.SyncEventHandler(SyncResultCB);
				wasAppManager.SyncListNotify += new AppManager.SyncListEventHandler(SyncListCB);
				StartSync();
				bInit = true;
				AppsCommonLogger.Error("End");
			}
		}

		/// <summary>
		/// Only Success and NoAppsToSync end a round. Any other result leaves AppSyncDict
		/// unchanged, so those ids still count as syncing.
		/// </summary>
		static void SyncResultCB(object sender, AppManager.SyncResultEventArgs EventArgs)
		{
			if ((EventArgs.Result == AppManager.SyncResult.Success) || (EventArgs.Result == AppManager.SyncResult.NoAppsToSync))
			{
				AppsCommonLogger.Error("EventArgs.Result = " + EventArgs.Result);
				AppsCommonLogger.Error("App Sync finished,  clear the AppSync List");
				AppSyncDict.Clear();

				AppsCommonLogger.Error("StartNew Task.");
				// The completion event is triggered on a worker thread, not on the thread that
				// delivered the result.
				Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(_ =>
				{
					AppsCommonLogger.Error("Trigger,EVENT_APP_SYNC_COMPLETED.");
					EventMediator.Trigger("EVENT_APP_SYNC_COMPLETED", null);

					return null;
				}, null);

				AppsCommonLogger.Error("End.");
			}
		}

		static void SyncListCB(object sender, AppManager.MgrListEventArgs EventArgs)
		{
			if (EventArgs == null)
			{
				AppsCommonLogger.Error("EventArgs is null.");
				return;
			}

			try
			{
				AppsCommonLogger.Error("SyncListCB EventArgs.Count = " + EventArgs.Count);

				List<TileData> installList = new List<TileData>();
				for (int index = 0; index < EventArgs.Count; index++)
				{
					string appid = EventArgs.AppsList[index].StoreId;
					// An app is skipped if any one check fails. For example, IsDisplay 0 or State
					// 2 skips it even when it is not a hidden install.
					if ((EventArgs.AppsList[index].IsHiddenInstall == true)
						|| (EventArgs.AppsList[index].IsDisplay != 1)
						|| (EventArgs.AppsList[index].State != 1))
					{
						AppsCommonLogger.Error("Skip hidden app, appid = " + appid);
						continue;
					}

					// An id already seen in this round, from this list or an earlier one, gets no
					// second tile and no second monitor.
					if (AppSyncDict.ContainsKey(appid) == false)
					{
						AppsCommonLogger.Error("AppSync app,  appid = " + appid);
						//need to Add into  WAS list
						AppSyncDict.Add(appid, appid);

						LitJson.JsonData jsonObj = new LitJson.JsonData();
						jsonObj["app_id"] = appid;
						jsonObj["app_title"] = EventArgs.AppsList[index].Title;
						jsonObj["app_icon_path"] = EventArgs.AppsList[index].AppIcon;
						jsonObj["panel_icon"] = EventArgs.AppsList[index].AppPanelIcon;
						// The thumbnail is resolved from the app_id, title, app_icon_path and
						// panel_icon fields just set on jsonObj.
						string icon_path = AppsCommonFunction.Instance.GetDownloadAppThumbnail(jsonObj);
						AppsCommonLogger.Error("AppSync appId = " + appid + ", appIcon = " + icon_path);

						TileData appTileData = new TileData();
						appTileData.extra_app_id = appid;
						appTileData.title = EventArgs.AppsList[index].Title;
						appTileData.type = "VPATDownloadaedAppTile";
						appTileData.focused_icon = AppsCommonFunction.Instance.GetDownloadAppThumbnail(jsonObj); ;
						// Progress starts at 0 for each tile in the batch.
						appTileData.install_progress = 0;

						installList.Add(appTileData);
						WASEventMonitor.Instance.MonitorAppEvent(appid);
					}
					else
					{
						AppsCommonLogger.Error("This app already in AppSync list, appid = " + appid);
					}
				}

				AppsCommonLogger.Error("installList.Count = " + installList.Count);
				// An empty batch is not passed on, for example when every app was skipped or
				// already seen.
				if (installList.Count > 0)
				{
					WASAppListManager.Instance.InsatallMultiApp(installList);
				}
			}
			catch (Exception ex)
			{
				// An exception stops the loop. Ids added before it stay in AppSyncDict, while the
				// tiles collected so far are not installed.
				AppsCommonLogger.Error("SyncListCB Exception = " + ex.Message);
			}
		}

		/// <summary>
		/// Validate whether one package is AppSync-ed
		/// </summary>
		/// <returns> true: a App just sync.  false: others</returns>
		public static bool ValidateAppidInAppSyncList(string appID)
		{
			// Returns true only if the id is in AppSyncDict. An empty dictionary gives false. A
			// null id with a non-empty dictionary throws in ContainsKey, which is caught, and
			// returns false.
			bool result = false;
			AppsCommonLogger.Error("ValidateAppidInAppSyncList appID = " + appID);

			try
			{
				if ((AppSyncDict != null) && (AppSyncDict.Count == 0))
				{
					result = false;
				}
				else if (AppSyncDict != null && AppSyncDict.ContainsKey(appID))
				{
					AppsCommonLogger.Error("This app already exist in AppSyncList");
					result = true;
				}
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("ValidateAppidInAppSyncList Exception = " + ex.Message);
			}

			return result;
		}

		private static void ListenAppsyncChanged()
		{
			try
			{
				AppsCommonLogger.Error("listen memory/was/appsync");
				AppsCommonLogger.Error("memory/was/appsync = " + VconfWrapper.GetInt(AppsCommonDefine.MEMORY_WAS_APP_SYNC));
				// The registration takes OnAppSyncCallback with null user data. Failures are
				// logged, and Init continues without the listener.
				VconfWrapper.NotifyKeyChanged(AppsCommonDefine.MEMORY_WAS_APP_SYNC, OnAppSyncCallback, null);
				AppsCommonLogger.Error("listen memory/was/appsync end!");
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("ListenAppsyncChanged Exception = " + ex.Message);
			}
		}

		private static void OnAppSyncCallback(nint node, nint userNode)
		{
			int appSyncState = VconfWrapper.GetInt(AppsCommonDefine.MEMORY_WAS_APP_SYNC);
			AppsCommonLogger.Error("OnAppSyncCallback memory/was/appsync = " + appSyncState);
			// Only a change to 1 starts another round; every other value is logged and ignored.
			if (appSyncState == 1)
			{
				AppsCommonLogger.Error("memory/was/appsync changed to 1,  call wasAppManager.AppSync again!");
				StartSync();
			}
		}

		/// <summary>
		/// Get the WAS App Sync state 
		/// </summary>
		/// <returns></returns>
		public static int GetWASAppSyncState()
		{
			// Reads the vconf key directly each call; nothing is cached.
			int appSyncState = VconfWrapper.GetInt(AppsCommonDefine.MEMORY_WAS_APP_SYNC);
			AppsCommonLogger.Error("memory/was/appsync = " + appSyncState);
			return appSyncState;
		}

		/// <summary>
		/// Start the sync process,  SyncResultCB will notify the sync result
		/// </summary>
		public static void StartSync()
		{
			try
			{
				// Returns as soon as the task is queued. Results arrive later through SyncListCB
				// and SyncResultCB.
				Singleton<ATThreadManager>.GetInstance().SendTaskToWorkerThread(_ =>
				{
					AppsCommonLogger.Error("StartSync IN");
					wasAppManager.AppSync(IntPtr.Zero);

					return null;
				}, null);
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("ex:" + ex.Message);
			}
		}

		/// <summary>
		/// Get the WAS App Sync state.  
		/// WAS app: on/off state of the synchronization of the downloaded apps install process. 
		/// Content doc(movie etc): no use
		/// Web app: no use.
		/// </summary>
		/// <returns></returns>
		public static AppManager.AppSyncStatus GetAppSyncState()
		{
			AppsCommonLogger.Error("");
			AppManager.AppSyncStatus result = AppManager.AppSyncStatus.Stop;
			try
			{
				// When the call returns normally, the out parameter overwrites the Stop default.
				// When it throws, NotReady is returned instead.
				wasAppManager.GetAppSyncStatus(out result);
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("ex:" + ex.Message);
				result = AppManager.AppSyncStatus.NotReady;
			}

			AppsCommonLogger.Error("status = " + result.ToString());
			return result;
		}
	}
}
