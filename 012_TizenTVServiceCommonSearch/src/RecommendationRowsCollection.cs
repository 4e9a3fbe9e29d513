/*
 * Holds the recommendation groups for the search UI as a single shared instance, filled from a
 * stored copy of an earlier server response when it is first created, or from a fresh response
 * passed to Parse. Init and Parse both rebuild the group list through ParseRecommendadData,
 * reading the path data.rsp.payload.groups. Parse also stores logo URLs, writes the cache back and
 * raises UI events on the UI task scheduler. The group list and the timestamp field are shared by
 * every method. A missing response, payload or group array puts the state machine into an
 * invalid-data state.
 */
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using Window = Tizen.NUI.Window;
using SAF = Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
	internal class RecommendationRowsCollection
	{
		/// <summary>
		/// Created eagerly, so the constructor's Init(true) loads the cache the first time anything
		/// touches the class.
		/// </summary>
		private static readonly RecommendationRowsCollection instance = new RecommendationRowsCollection();
		private RecommendationRowsCollection()
		{
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_INIT");
			Init(true);
			SearchLogger.Log("");
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_INIT_END");
		}

		public static RecommendationRowsCollection Instance
		{
			get{
				return instance;
			}
		}

		/// <summary>
		/// Rebuilt as a whole on each successful parse; a group index is the position of the group
		/// in the server's groups array.
		/// </summary>
		private List<RecommendationCollection> recommendationCollections = new List<RecommendationCollection>();
		/// <summary>
		/// Stays 0 until a valid cache or a cache write sets it, and IsDataExpired treats 0 as
		/// never expired.
		/// </summary>
		private long timestamp = 0;

		/// <summary>
		/// An index outside the list gives the fixed label "Search Trend" instead of throwing.
		/// </summary>
		public string GetGroupTitle (int groupIndex)
		{
			if (groupIndex >= 0 && groupIndex < recommendationCollections.Count)
			{
				SearchLogger.Log("recommendationCollections[" + groupIndex + "] GroupTitle = " + recommendationCollections[groupIndex].GetGroupTitle());
				return 	recommendationCollections[groupIndex].GetGroupTitle();
			}
			else
			{
				return "Search Trend";
			}
		}

		public int GetRecommendationRowsCount ()
		{
			return recommendationCollections.Count;
		}

		/// <summary>
		/// Returns 0 for an index outside the list, so callers can loop without checking the row
		/// count first.
		/// </summary>
		public int GetRecommendationDataCount (int groupIndex)
		{
			if (groupIndex >= 0 && groupIndex < recommendationCollections.Count)
			{
				return recommendationCollections[groupIndex].GetDataList().Count;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Returns the group's own list, or null for a bad index, unlike GetSearchTrendData, which
		/// returns an empty list.
		/// </summary>
		public List<object> GetRecommendationData (int groupIndex)
		{
			if (groupIndex >= 0 && groupIndex < recommendationCollections.Count)
			{
				return 	recommendationCollections[groupIndex].GetDataList();
			}
			else
			{
				return null;
			}
		}

		// UG_Profiling
		public List<object> GetSearchTrendData ()
		{
			if (recommendationCollections.Count == 0)
			{
				return new List <object>();
			}

			// Takes the first group whose tag matches either of the two trend tags; if none
			// matches, it returns a new empty list.
			foreach (RecommendationCollection rc in recommendationCollections)
			{
				if (rc.GetGroupTag() == "Search Trend" ||
					rc.GetGroupTag() == "S3RB-SearchTrend")
				{
					return rc.GetDataList();
				}
			}
			return new List <object>();
		}

		/// <summary>
		/// Checks the cache only when bFirst is true. A rejected cache returns early and leaves the
		/// list empty, so live data has to come through Parse.
		/// </summary>
		public void Init(bool bFirst = false)
		{
			SafeJsonElement cacheData = SafeJsonElement.Parse(ReadCache());
			if (bFirst)
			{
				long nowTime = TimeMgr.GetLaunchedTime();
				// Rejects the cache if any field is missing, if the country or language differs,
				// or if it is older than 3600000 relative to launch time. Example: launched at
				// 10,000,000 with a cache stamped 6,000,000 gives a difference of 4,000,000, so
				// the cache is rejected.
				if (cacheData == null ||
					cacheData["timestamp"] == null ||
					nowTime - long.Parse((string)cacheData[nameof(timestamp)], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture) > 3600000 ||
					cacheData["countrycode"] == null ||
					cacheData["vdlangcode"] == null ||
					cacheData["cache_data"] == null ||
					(string)cacheData["countrycode"] != SystemSettingsWrapper.Instance.GetCountrycode() ||
					(string)cacheData["vdlangcode"] != SystemSettingsWrapper.Instance.GetLanguage())
				{
					SearchLogger.Log("invalid cache data !!!");
					SearchLogger.Log("Time : current:" + nowTime + ", cache : " + (cacheData == null ? "" : (string)cacheData["timestamp"]));
					SearchLogger.Log("country : current : " + SystemSettingsWrapper.Instance.GetCountrycode() + ", cache : " + (cacheData == null ? "" : (string)cacheData["countrycode"]));
					SearchLogger.Log("Language : current : " + SystemSettingsWrapper.Instance.GetLanguage() + ", cache : " + (cacheData == null ? "" : (string)cacheData["vdlangcode"]));
					return;
				}
				else
				{
					if (cacheData["timestamp"] != null)
					{
						// Keeps the cached write time, so IsDataExpired measures age from when the
						// data was stored, not from this load.
						timestamp = long.Parse((string)cacheData[nameof(timestamp)], global::System.Globalization.NumberStyles.Any, global::System.Globalization.CultureInfo.InvariantCulture);
					}
				}
			}
			// UG_Profiling
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_CACHE_PARSING_START");
			// cache_data holds the whole server response as a string, so it is parsed a second
			// time and then walked along the same path Parse uses.
			SafeJsonElement dataToParse = SafeJsonElement.Parse(cacheData["cache_data"].ToString());
			ParseRecommendadData(dataToParse["data"]["rsp"]["payload"]["groups"], bFirst);
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_CACHE_PARSING_END");
		}

		/// <summary>
		/// Does nothing when the app was started from Bixby without a result view to show. It makes
		/// the window opaque and shows it only if the window is still transparent and the app is
		/// not preloading.
		/// </summary>
		private void ShowWindow()
		{
			if (StateMachine.EnterPointState.launchFromBixby &&
				!StateMachine.BixbyActionType.isNeedShowSearchResultView)
			{
				SearchLogger.Log("launchFromBixby = true and isNeedShowSearchResultView = false, don't show root view");
				return;
			}
			if (!Window.Instance.IsOpaqueState() && !StateMachine.EnterPointState.preloading)
			{
				SearchLogger.Log("call Window.Instance.SetTransparency(false);");
				Window.Instance.SetTransparency(false);
				Window.Instance.Show();
				Window.Instance.Activate();
			}
		}

		public void Parse(SafeJsonElement restValue)
		{
			// UG_Profiling
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_SERVER_PARSING_START");
			SearchLogger.Log("----- start");
			try
			{
				if(restValue == null)
				{
					SearchLogger.Log("----- error !!! data == null");
					StateMachine.EnterPointState.isDataInvalid = true;
					SetDataInvalid();
					return;
				}

				// A missing or empty logo URL deletes the stored key rather than leaving the
				// earlier value in place.
				SafeJsonElement resourcesData = restValue["data"]["rsp"]["resources"];
				if (resourcesData != null)
				{
					string hdr10pLogoUrl = (string)resourcesData["hdr10p_logo_url"];
					SearchLogger.Log("hdr10pLogoUrl : " + hdr10pLogoUrl);
					if (string.IsNullOrEmpty(hdr10pLogoUrl))
					{
						SearchStorage.Instance.RemoveItem("hdr10p_logo_url");
					}
					else
					{
						SearchStorage.Instance.SetItem("hdr10p_logo_url", hdr10pLogoUrl);
					}

					string imdbLogoUrl = (string)resourcesData["imdb_logo_url"];
					SearchLogger.Log("imdbLogoUrl : " + imdbLogoUrl);
					if (string.IsNullOrEmpty(imdbLogoUrl))
					{
						SearchStorage.Instance.RemoveItem("imdb_logo_url");
					}
					else
					{
						SearchStorage.Instance.SetItem("imdb_logo_url", imdbLogoUrl);
					}
				}

				SafeJsonElement payload = restValue["data"]["rsp"]["payload"];
				if(payload == null)
				{
					SearchLogger.Log("----- error !!! payload == null");
					StateMachine.EnterPointState.isDataInvalid = true;
					SetDataInvalid();
					return;
				}

				SafeJsonElement groups = payload["groups"];
				// Each failed check reports the data as invalid and returns without touching the
				// current groups or the cache.
				if(groups == null || !groups.IsArray || groups.Count < 1)
				{
					SearchLogger.Log("----- groups error !!! groups == null || groups.IsArray == false || groups.Count < 1 !!! return !!! ");
					StateMachine.EnterPointState.isDataInvalid = true;
					SetDataInvalid();
					return;
				}

				// UG_Profiling
				if(ParseRecommendadData(groups) && recommendationCollections.Count > 0)
				{
					// The cache is written only after a successful rebuild with at least one
					// group, so a bad response never replaces a good cache.
					WriteCache(restValue.ToString());

					// The empty task only serves to run the continuation on the UI scheduler. If
					// the recommendation flow has the partial result view visible, the
					// continuation reports best-match success; otherwise it reports UG data
					// success.
					Task.Factory.StartNew(() =>
					{
						SearchLogger.Log("parse ug data success");
					})
					.ContinueWith((Task t) =>
					{
						SearchLogger.Log("trigger event to show ug data");
						if(StateMachine.VIFState.isRecommendation &&
							StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE  &&
							Window.Instance.IsVisible())
						{
							SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_BEST_MATCH_RESULTS_SUCCESS);
							UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialResultState);
						}
						else
						{
							SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS);
						}
					}, SAF.UITaskSchedulerService.Instance.GetUITaskScheduler());
				}
			}
			catch(Exception e)
			{
				// The exception is logged and swallowed, and the profiling end mark below still
				// runs.
				SearchLogger.Log("Catch Exception : " + e);
			}
			SearchLogger.Log("----- end");
			// UG_Profiling
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_SERVER_PARSING_END");
		}

		/// <summary>
		/// What gets signalled depends on mode. Recommendation mode reports no results and switches
		/// the recommender to its no-result state only when the partial view is visible. Any other
		/// mode still fires the UG success event and shows the window, so the UI goes on with
		/// whatever data it already has.
		/// </summary>
		private void SetDataInvalid()
		{
			StateMachine.EnterPointState.isDataInvalid = true;

			if(StateMachine.VIFState.isRecommendation)
			{
				SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_FULLSEARCH_NO_RESULTS);
				if(StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE  &&
					Window.Instance.IsVisible())
				{
					UtteranceRecommenderController.Instance.SetState(UtteranceRecommenderController.URState.partialNoResultState);
				}
			}
			else
			{
				SAF.EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_PARSE_UG_DATA_SUCCESS);
				ShowWindow();
			}
		}

		// UG_Profiling
		private bool ParseRecommendadData(SafeJsonElement groups, bool bFirst = false)
		{
			SearchLogger.Log("----- start");
			try
			{
				if(groups == null || !groups.IsArray || groups.Count < 1)
				{
					SearchLogger.Log("----- groups error !!! groups == null || groups.IsArray == false || groups.Count < 1 !!! return !!! ");
					return false;
				}

				// Clears the old collections before building new ones; the loop index k is passed
				// to each group's parser.
				foreach (RecommendationCollection rc in recommendationCollections)
				{
					rc.ClearAll();
				}
				recommendationCollections.Clear();

				for (int k = 0; k < groups.Count; k++ )
				{
					SearchLogger.Log("group_title : " + (string)groups[k]["group_title"]);
					SearchLogger.Log("group_tag : " + (string)groups[k]["group_tag"]);
					RecommendationCollection tempRC = new RecommendationCollection();
					tempRC.Parse(groups[k], k);
					recommendationCollections.Add(tempRC);
				}
				ImageCachePluginWrapper.Instance.AddImageList();
				SearchLogger.Log("----- end");
				return true;
			}
			catch(Exception e)
			{
				// On failure the list is emptied so no half-built set of groups is left behind,
				// and the method returns false.
				foreach (RecommendationCollection rc in recommendationCollections)
				{
					rc.ClearAll();
				}
				recommendationCollections.Clear();
				SearchLogger.Log("Catch Exception : " + e);
			}
			return false;
		}

		/// <summary>
		/// Sets timestamp to the current UTC time and saves the same keys that Init checks, as one
		/// JSON string under "ug_data".
		/// </summary>
		private void WriteCache(string dataStr)
		{
			Dictionary<string, object> cacheDictionary = new Dictionary<string, object>();

			timestamp = TimeMgr.GetCurUtcTimestamp();
			cacheDictionary.Add(nameof(timestamp), timestamp);
			cacheDictionary.Add("countrycode", SystemSettingsWrapper.Instance.GetCountrycode());
			cacheDictionary.Add("vdlangcode", SystemSettingsWrapper.Instance.GetLanguage());
			cacheDictionary.Add("cache_data", dataStr);
			FunctionProvider.Instance.PrintFullLog(cacheDictionary.ToJsonString());
			SearchStorage.Instance.SetItem("ug_data", cacheDictionary.ToJsonString());
		}

		private string ReadCache()
		{
			// UG_Profiling
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_READ_CACHE_START");
			string readData = SearchStorage.Instance.GetItem("ug_data");
			FunctionProvider.Instance.PerformanceCheck("UG_DATA_READ_CACHE_END");
			return readData;
		}

		/// <summary>
		/// True only when a timestamp has been set and more than 3600*1000 has passed. Example:
		/// timestamp 1,000,000 and now 4,700,000 gives 3,700,000, so the data is expired.
		/// </summary>
		public bool IsDataExpired()
		{
			var nowTime = TimeMgr.GetCurUtcTimestamp();
			SearchLogger.Log("curTime : " + nowTime + ", timestamp : " + timestamp);
			if(timestamp != 0 && nowTime - timestamp > 3600 * 1000)
			{
				return true;
			}
			return false;
		}
	}
}
