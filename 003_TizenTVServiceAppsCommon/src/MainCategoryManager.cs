/*
 * Fetches the main-page category list from the server and rebuilds the app home's category map
 * from the reply. GetMainCategoryData only sends the request through AppsCommonServerAPI. The
 * reply comes back through the EVENT_MAIN_DATA_READY handler that the constructor registers.
 * OnMainDataReady rejects null, maintenance, network-failure and server-failure replies by
 * triggering EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY. Otherwise it hands data.rsp to ParseMainData,
 * which clears AppsHomeData and the tile data, then adds one AppsCategoryData per server category.
 * Some categories reuse objects held by other singleton managers, while others are built fresh
 * with tiles from CreateSectionData.
 */
using System;
using System.Collections.Generic;
using LitJson;

namespace Tizen.TV.Service.AppsCommon
{
	public class MainCategoryManager
	{
		/// <summary>
		/// Eagerly created, so the constructor runs once, when the class is first used.
		/// GetMainCategoryData needs Instance, so the reply handler is registered before any
		/// request can be sent.
		/// </summary>
		private static MainCategoryManager instance = new MainCategoryManager();
		public static MainCategoryManager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// The single instance means OnMainDataReady is subscribed exactly once for the life of the
		/// process.
		/// </summary>
		private MainCategoryManager()
		{
			AppsCommonLogger.Error("");
			EventMediator.On("EVENT_MAIN_DATA_READY", OnMainDataReady);
		}

		//data
		public void GetMainCategoryData()
		{
			// Only sends the request. The parsed result is not returned here but delivered later
			// to OnMainDataReady. A thrown exception is only logged, so the caller gets no failure
			// signal.
			try
			{
				AppsCommonLogger.Error("Start to request Main data.");
				AppsCommonServerAPI.GetInstance().GetMainData();
			}
			catch (Exception e)
			{
				AppsCommonLogger.Error("Exception e = " + e.Message);
			}
		}

		private void OnMainDataReady(object obj)
		{//from server
			AppsCommonLogger.Error("OnMainDataReady");
			try
			{
				// Any payload that is not JsonData becomes null and takes the same Downloaded-only
				// fallback as an empty reply.
				JsonData jsonObj = obj as JsonData;
				if (jsonObj == null)
				{
					AppsCommonLogger.Error("Main data is empty,  just return!");
					EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null);
					return;
				}
				AppsCommonLogger.Error("jsonObj" + jsonObj.ToString());
				//Contract issue  
				if (jsonObj["data"] == null || (jsonObj.ContainsKey("status") && "503" == jsonObj["status"]?.ToString()))
				{ //server  maintenance		
					//jsonObj["status"] must check earlier  , or noti,  because can't get data when server maintanence 
					AppsCommonLogger.Error("Service Unavailable: Back-end server is at capacity." + jsonObj["status"]?.ToString());
					// Reached when "data" is missing or "status" reads as "503". Both cases fall
					// back to showing only the Downloaded row.
					EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null); // just show Downloaded
					return;
				}

				// Network issue
				if (jsonObj["stat"] != null && ("fail" == jsonObj["stat"].ToString()))
				{// without network
					AppsCommonLogger.Error("can't access to server,stat:" + jsonObj["stat"]?.ToString());
					EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null); // just show Downloaded
					return;
				}

				// If data.rsp or its stat is absent, the exception lands in the catch below. That
				// catch only logs, so neither event is triggered in that case.
				if (jsonObj["data"]["rsp"]["stat"].ToString() == "fail")
				{
					AppsCommonLogger.Error("server data error ");
					EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null); // just show Downloaded
					return;
				}

				// ParseMainData returns nonzero only when the categories array is empty. It
				// returns 0 even after catching an exception, so a partly built map still triggers
				// the complete event.
				if (ParseMainData(jsonObj["data"]["rsp"]) != 0)
				{
					EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null);
				}
				else
				{
					EventMediator.Trigger("EVENT_PARSE_MAIN_CATEGORY_DATA_COMPLETE", null);
				}
			}
			catch (Exception ex)
			{
				// After an exception here no event is triggered, so listeners receive neither the
				// fallback nor the complete notification.
				AppsCommonLogger.Error("Exception ex : " + ex);
			}
		}

		//Parse json data   
		private int ParseMainData(JsonData jsonObject)
		{
			// Returns -1 only for an empty categories array, leaving the previous AppsData
			// untouched. A null jsonObject returns 0 without clearing anything.
			AppsCommonLogger.Error("ParseMainData");
			try
			{
				AppsCommonLogger.Error("jsonObject:" + jsonObject);
				if (jsonObject != null)
				{
					JsonData jsonCategory = jsonObject["categories"];
					if (jsonCategory.Count == 0)
					{
						AppsCommonLogger.Error("categories is empty");
						return -1;
					}
					// Clearing happens only after categories is known to be non-empty, so an empty
					// reply keeps the old rows.
					AppsHomeData.Instance.AppsData.Clear();
					AppTileDataManager.Instance.ClearAllTileData();

					// A 1-based position in server order, stored as a string. For example, the
					// third category gets categoryIndex "3".
					int listIndex = 0;//list order in all list                  
					foreach (JsonData jsonObj in jsonCategory)
					{
						listIndex += 1;
						var categoryId = jsonObj["id"]?.ToString();
						AppsCommonLogger.Error("categoryId = " + categoryId + ", categoryTitle = " + jsonObj["title"]?.ToString());
						switch (categoryId)
						{
							// The title comes from local language resources, not the server. The
							// map key is rewritten to "RECOMMENDED", and the raw category JSON is
							// kept in BasicAppsCollection.
							case "PROVIDEDBYQUAVILOR":// Recommended 
								RecommendedListManager.Instance.recommendedCategory.sectionTitle0 = AppsLanguageResources.GetText("TV_SID_RECOMMENDED_ABBR_W9"); //"Recommended"
								RecommendedListManager.Instance.recommendedCategory.categoryIndex = listIndex.ToString();

								BasicAppsCollection.Instance.BasicAppsTitle = jsonObj["title"]?.ToString();
								BasicAppsCollection.Instance.SavedBasicAppsServerData = jsonObj;

								categoryId = "RECOMMENDED";// for AnalyticsLog
								AppsCommonLogger.Error("Add Recommended & Provide by Quavilor list.");
								AppsHomeData.Instance.AppsData.Add(categoryId, RecommendedListManager.Instance.recommendedCategory);
								break;

							// Reuses the manager's long-lived category object. Only id, index and
							// title are refreshed here, and its sectionData0 keeps whatever that
							// manager already holds.
							case "POPULAR_THIS_WEEK":
								AppsCommonLogger.Error("Add Popular This Week list.");

								PopularThisWeekDataManager.Instance.PopularThisWeekCategory.categoryId = categoryId;
								PopularThisWeekDataManager.Instance.PopularThisWeekCategory.categoryIndex = listIndex.ToString();
								PopularThisWeekDataManager.Instance.PopularThisWeekCategory.sectionTitle0 = jsonObj["title"]?.ToString();// change category name, "Apps List" -> "Top Downloads"
								AppsCommonLogger.Error("data.count : " + PopularThisWeekDataManager.Instance.PopularThisWeekCategory.sectionData0.Count);

								AppsHomeData.Instance.AppsData.Add(categoryId, PopularThisWeekDataManager.Instance.PopularThisWeekCategory);
								break;

							case "EDITORSCHOICE":
								AppsCommonLogger.Error("Add Editor Choice list.");

								EditorChoiceDataManager.Instance.editorChoiceCategroy.categoryId = categoryId;
								EditorChoiceDataManager.Instance.editorChoiceCategroy.categoryType = AppsCommonDefine.TileType.VPATAppContentTile.ToString();
								EditorChoiceDataManager.Instance.editorChoiceCategroy.categoryIndex = listIndex.ToString();
								EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionTitle0 = jsonObj["title"]?.ToString();
								// Editor-choice tiles are not filled here. The list is created or
								// emptied so the row starts with zero tiles.
								if (EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0 == null)
								{
									EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0 = new List<TileData>();
								}
								else
								{
									EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0.Clear();
								}
								AppsCommonLogger.Error("EditorChoiceList.Count : " + EditorChoiceDataManager.Instance.editorChoiceCategroy.sectionData0.Count);

								AppsHomeData.Instance.AppsData.Add(categoryId, EditorChoiceDataManager.Instance.editorChoiceCategroy);
								break;

							// The Downloaded row keeps its existing tiles from WASAppListManager,
							// and only its id, title and index follow the server.
							case "DOWNLOADED":// Downloaded row 
								AppsCommonLogger.Error("Add Download list.");
								WASAppListManager.Instance.downloadedCategory.categoryId = categoryId;
								WASAppListManager.Instance.downloadedCategory.sectionTitle0 = jsonObj["title"]?.ToString();
								WASAppListManager.Instance.downloadedCategory.categoryIndex = listIndex.ToString();
								AppsCommonLogger.Error(categoryId + " data count = " + WASAppListManager.Instance.downloadedCategory.sectionData0.Count);
								AppsHomeData.Instance.AppsData.Add(categoryId, WASAppListManager.Instance.downloadedCategory);
								break;

							case "GROUPCONTENT":
							case "GENRE":
								// A new object per occurrence, with the tile type chosen from the
								// id and the tiles built by CreateSectionData.
								AppsCategoryData group_and_Genre_Category = new AppsCategoryData();
								group_and_Genre_Category.categoryId = categoryId;
								group_and_Genre_Category.categoryIndex = listIndex.ToString();
								if (categoryId == "GROUPCONTENT")
								{
									AppsCommonLogger.Error("Add Group list.");
									group_and_Genre_Category.categoryType = AppsCommonDefine.TileType.VPATGroupContentTile.ToString();
								}
								else
								{ //for genre
									AppsCommonLogger.Error("Add Genre list.");
									group_and_Genre_Category.categoryType = AppsCommonDefine.TileType.VPATGenreContentTile.ToString();
								}
								group_and_Genre_Category.sectionTitle0 = jsonObj["title"]?.ToString();
								group_and_Genre_Category.sectionData0 = CreateSectionData(categoryId, jsonObj, listIndex);
								AppsHomeData.Instance.AppsData.Add(categoryId, group_and_Genre_Category);
								break;

							case "BENEFIT_FOR_YOU":
								AppsCommonLogger.Error("Add BenefitForYou list.");

								BenefitForYouDataManager.Instance.benefitForYouCategroy.categoryId = categoryId;
								BenefitForYouDataManager.Instance.benefitForYouCategroy.categoryType = AppsCommonDefine.TileType.VPATPromotionTile.ToString();
								BenefitForYouDataManager.Instance.benefitForYouCategroy.categoryIndex = listIndex.ToString();
								BenefitForYouDataManager.Instance.benefitForYouCategroy.sectionTitle0 = jsonObj["title"]?.ToString();

								// The raw category JSON is stored before PreparePromotionData
								// runs. The row is added to the map only after that preparation.
								BenefitForYouDataManager.Instance.promotionServerData = jsonObj; //save data for promotion tile
								BenefitForYouDataManager.Instance.PreparePromotionData();//deal promotion data first

								AppsHomeData.Instance.AppsData.Add(categoryId, BenefitForYouDataManager.Instance.benefitForYouCategroy);

								AppsCommonLogger.Error("Instance.benefitForYouCategroy.sectionData0.Count : " + BenefitForYouDataManager.Instance.benefitForYouCategroy.sectionData0.Count);
								break;

							// Any id not matched above becomes a fresh app-content row whose tiles
							// come from CreateSectionData.
							default:
								AppsCommonLogger.Error("Add " + jsonObj["title"]?.ToString() + " list.");

								AppsCategoryData defaultCategory = new AppsCategoryData();
								defaultCategory.categoryId = categoryId;
								defaultCategory.categoryIndex = listIndex.ToString();                                      
								defaultCategory.categoryType = AppsCommonDefine.TileType.VPATAppContentTile.ToString();
								defaultCategory.sectionTitle0 = jsonObj["title"]?.ToString();   
								defaultCategory.sectionData0 = CreateSectionData(categoryId, jsonObj, listIndex);

								AppsHomeData.Instance.AppsData.Add(categoryId, defaultCategory);
								break;
							}
					}
				}
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("Exception ex : " + ex.Message);
			}
			// Reached after a full parse, after a caught exception and for null input, so all
			// three report success.
			return 0;
		}

		//create section data  
		private List<TileData> CreateSectionData(string categoryId, JsonData categoryObj, int listIndex)
		{
			// The list is created outside the try, so tiles added before an exception are still
			// returned.
			List<TileData> sectionData0 = new List<TileData>();
			try
			{
				AppsCommonLogger.Error("CreateSectionData categoryId = " + categoryId);
				JsonData jsonItems = categoryObj["items"];
				// An empty items array returns an empty list. A missing items key throws and
				// likewise yields an empty list through the catch.
				if (jsonItems.Count <= 0)
				{
					AppsCommonLogger.Error("CreateSectionData jsonItems is empty");
					return sectionData0;
				}
				// content_position is 1-based and counts every item, including ones skipped later.
				// If the second item is a hidden Netflix entry, the kept tiles have positions 1
				// and 3.
				int order = 0;
				foreach (JsonData jsonItem in jsonItems)
				{
					order += 1;
					TileData item_tileData = new TileData();
					item_tileData.content_detail.row_position = listIndex.ToString();
					item_tileData.content_detail.row_title = categoryObj["title"]?.ToString();
					item_tileData.content_detail.content_position = order.ToString();
					AppsCommonLogger.Error("row_position & row_title & content_position : " + item_tileData.content_detail.row_position + " & " + item_tileData.content_detail.row_title + " & " + item_tileData.content_detail.content_position);
					// Group and genre items read their id from the item's "categoryId" field and
					// their image from "thumbnail". App items read their id from "id".
					if (categoryId == "GROUPCONTENT" || categoryId == "GENRE")
					{
						item_tileData.extra_app_id = jsonItem["categoryId"]?.ToString();
						item_tileData.title = jsonItem["title"]?.ToString();
						item_tileData.subtitle = jsonItem["subtitle"]?.ToString();
						if (categoryId == "GROUPCONTENT")
						{
							item_tileData.type = AppsCommonDefine.TileType.VPATGroupContentTile.ToString();
						}
						else
						{ //for genre
							item_tileData.type = AppsCommonDefine.TileType.VPATGenreContentTile.ToString();
						}

						// For example, a genre item whose categoryId is "7" gets the InstanceID
						// "GENRE-0-7".
						item_tileData.InstanceID = categoryId + "-0-" + item_tileData.extra_app_id;
						item_tileData.extension.appicon = jsonItem["thumbnail"]?.ToString(); // group_content_thumbnail_large thumbnail
					}
					else
					{
						item_tileData.extra_app_id = jsonItem["id"]?.ToString();
						item_tileData.title = jsonItem["title"]?.ToString();
						// When the app is not installed, is_installed keeps the TileData default.
						if (WasWrapper.IsInstalledApp(item_tileData.extra_app_id))
						{
							item_tileData.is_installed = true;
						}
						item_tileData.type = AppsCommonDefine.TileType.VPATAppContentTile.ToString();
						item_tileData.InstanceID = categoryId + "-0-" + item_tileData.extra_app_id;
						//use new screenshot to generate landscape tile item 1_11
						item_tileData.focused_icon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentThumbnail, jsonItem["screenshot"]?.ToString());

						AppsCommonLogger.Error("jsonObj['icon'] = " + jsonItem["icon"]?.ToString() + ", icon_r : " + jsonItem["icon_r"]?.ToString());
						// "icon" is preferred over "icon_r". When neither exists, appicon is left
						// as TileData initialised it.
						if (jsonItem["icon"] != null)
						{
							item_tileData.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon, jsonItem["icon"].ToString());
						}//use icon_r when have no icon url
						else if (jsonItem["icon_r"] != null)
						{
							item_tileData.extension.appicon = AppsCommonFunction.Instance.GetReplacedThumbnailUrl(AppsCommonDefine.ThumbnailType.eAppContentIcon, jsonItem["icon_r"].ToString());
						}
						
						// The age limit is stored as a string, and the tile is marked age-locked
						// only when BrazilLockManager requires it for that limit.
						if (jsonItem["limitAge"] != null)
						{
							item_tileData.limitedAge = jsonItem["limitAge"].ToString();
							if(BrazilLockManager.Instance.IsNeedAgeLock(item_tileData.limitedAge))
							{
								item_tileData.is_agelock = true;
							}
						}

						// This check reads "app_id", while extra_app_id above comes from "id". A
						// hidden Netflix item skips the Add through continue.
						if (jsonItem["app_id"]?.ToString() == AppsCommonDefine.NetFlix_ID)
						{
							if (!AppsCommonFunction.Instance.CheckNetflixVisible())
							{
								AppsCommonLogger.Error("Don't show Netflix app!");
								continue;
							}
						}
					}
					sectionData0.Add(item_tileData);
				}             
				AppsCommonLogger.Error(categoryId + " data count = " + sectionData0.Count);
			}
			catch (Exception ex)
			{
				AppsCommonLogger.Error("Exception ex : " + ex.Message);
			}
			// Returns the tiles built so far, which may be none.
			return sectionData0;
		}


	}
}
