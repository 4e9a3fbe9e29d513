/*
 * Tracks which apps are installing, through a singleton holding two dictionaries keyed by app id:
 * install status and tile data. AddInstallingApp marks an app as installing and sets its tile's
 * install_progress to 0. RemoveInstallingApp sets progress to -1, drops both entries and raises
 * OnAppInstallStatusChangedEvent only if the app had a status entry. IsAppInstalling checks only
 * the status dictionary, so tile data added alone does not make an app count as installing.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.AppsCommon
{
	/// <summary>
	/// 安装中APP的管理。
	/// 可用AddInstallingApp/RemoveInstallingApp来控制图标上的进度条
	/// </summary>
	public class InstallingAppManager
	{
		public delegate void ATAppInstallStatusChangedDelegate(object obj);
		public event ATAppInstallStatusChangedDelegate OnAppInstallStatusChangedEvent;

		/// <summary>
		/// Of these values, the code here stores only Status_Installing.
		/// </summary>
		public enum AppInstallStatus
		{
			Status_None = 0,
			Status_Installing = 1,
			Status_ReInstalling = 2,
			Status_Installed = 3,
		};

		/// <summary>
		/// 安装中的App列表
		/// string: appId
		/// AppInstallStatus: 安装状态
		/// </summary>
		private Dictionary<string, AppInstallStatus> installingAppDict = new Dictionary<string, AppInstallStatus>();

		/// <summary>
		/// 安装中App的Data列表
		/// string: appId
		/// TileData: tiledata
		/// </summary>
		private Dictionary<string, TileData> installingAppDataDict = new Dictionary<string, TileData>();
		/// <summary>
		/// Created eagerly. The public constructor below still allows separate instances with their
		/// own dictionaries.
		/// </summary>
		private static InstallingAppManager instance = new InstallingAppManager();
		public static InstallingAppManager Instance { get { return instance; } }

		/// <summary>
		/// Returns the live dictionary, so changes made by callers affect this manager.
		/// </summary>
		public Dictionary<string, TileData> InstallingAppDataDict { get { return this.installingAppDataDict; } }

		/// <summary>
		/// 初始化。
		/// </summary>
		public void Init()
		{
			AppsCommonLogger.Error("");
			// Only the status dictionary is cleared; tile data entries survive Init.
			installingAppDict.Clear();
		}

		public void AddInstallingApp(string appId)
		{
			try
			{
				AppsCommonLogger.Error("");
				// A duplicate returns before the progress update, so an app already installing
				// keeps its current progress.
				if (installingAppDict.ContainsKey(appId))
				{
					AppsCommonLogger.Error(appId + " has already added in InstallingAppDict, just return.");
					return;
				}

				installingAppDict.Add(appId, AppInstallStatus.Status_Installing);
				AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.install_progress, "", false, 0);
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("exception : " + ex.ToString());
			}
		}

		public void AddInstallingDataApp(string appId, TileData tileData)
		{
			try
			{
				AppsCommonLogger.Error("");
				// The first tile data for an id is kept, and later ones are ignored.
				if (installingAppDataDict.ContainsKey(appId))
				{
					AppsCommonLogger.Error(appId + " has already added in InstallingAppDataDict, just return.");
					return;
				}

				installingAppDataDict.Add(appId, tileData);
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("exception : " + ex.ToString());
			}
		}

		public void RemoveInstallingApp(string appId)
		{
			try
			{
				AppsCommonLogger.Error(appId);
				// Progress -1 is sent before the lookup, so even an id that was never added gets
				// its tile updated.
				AppTileDataManager.Instance.UpdateTileProperty(appId, AppTileDataManager.PropertyType.install_progress, "", false, -1);
				if (installingAppDict.ContainsKey(appId))
				{
					installingAppDict.Remove(appId);
					OnAppInstallStatusChangedEvent?.Invoke(appId);
				}

				if (installingAppDataDict.ContainsKey(appId))
				{
					installingAppDataDict.Remove(appId);
				}
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("exception : " + ex.ToString());
			}
		}

		public bool IsAppInstalling(string appId)
		{
			bool bInstalling = false;
			// A null, empty or whitespace id returns false without a lookup.
			if (!string.IsNullOrWhiteSpace(appId))
			{
				if (installingAppDict.ContainsKey(appId))
				{
					bInstalling = true;
				}
			}

			AppsCommonLogger.Info(appId + ", bInstalling :" + bInstalling);
			return bInstalling;
		}

		public InstallingAppManager()
		{
		}
	}
}
