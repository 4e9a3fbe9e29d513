/*
 * Builds query strings for the store server's endpoints, sends them asynchronously through a REST
 * plugin, and routes each reply to an app-wide event by matching the reply's id against the id
 * saved for each kind of request. Each Get method appends the shared device parameters from
 * CombineHeaderParm, calls SendRequest, and keeps the returned request id in a volatile field.
 * RestReceive later compares the reply's "id" with those fields. Home requests get extra handling:
 * their ETag is cached and sent back as If-None-Match, a 304 reply raises a downloaded-row update,
 * and status 22 raises a retry event. GetInstance returns a statically created instance whose
 * device values are captured in the constructor.
 */
using System;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;
using LitJson;
using Tizen.TV.System.Config;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.AppsCommon
{
	public class AppsCommonServerAPI
	{
		/// <summary>
		/// Device values that CombineHeaderParm writes into every query string; SetHttpParm fills
		/// them.
		/// </summary>
		private struct HttpHeaderParm
		{
			public string Modelid { get; set; }
			public string Countrycode { get; set; }
			public string Lang { get; set; }
			public string VDLangCode { get; set; }
			public string Resolution { get; set; }
			public string Firmcode { get; set; }
			public string Duid { get; set; }
		};

		private HttpHeaderParm httpParm;
		/// <summary>
		/// Id of the latest home request. RestReceive applies the ETag, 304 and 22 handling and the
		/// main-data event only to replies whose id equals this.
		/// </summary>
		private volatile string mainRestID = "";
		/// <summary>
		/// Each field holds the id of the most recent request of its kind, so a new call overwrites
		/// it and a reply to an older request of that kind no longer matches.
		/// </summary>
		private volatile string recommendedID = "";
		private volatile string editorChoiceID = "";
		private volatile string bestappsID = "";
		private volatile string recommendationRowID = "";
		private volatile string copyrightID = "";

		private static AppsCommonServerAPI instance = new AppsCommonServerAPI();

		private string serverRspRestID;
		private string serverRspErrorCode;

		/// <summary>
		/// ETag from the last home reply. While it is empty, no If-None-Match header is sent.
		/// </summary>
		public string EtagValue = "";

		public AppsCommonServerAPI()
		{
			SetHttpParm();
		}

		/// <summary>
		/// CombineHeaderParm reads only these cached values, so a change of language or country
		/// after construction reaches requests only after this runs again.
		/// </summary>
		public void SetHttpParm()
		{
			httpParm.Modelid = AppsDeviceInfo.Instance.Modelid;//obtain from tizen first as modelid has been displayed in device information page.
			httpParm.Countrycode = AppsDeviceInfo.Instance.Countrycode; //obtain from tizen first as countrycode has been displayed in device information page
			httpParm.Lang = AppsCommonFunction.Instance.GetLanguage();
			httpParm.VDLangCode = AppsCommonFunction.Instance.GetLanguageCode();
			httpParm.Resolution = AppsDeviceInfo.Instance.Resolution;
			httpParm.Firmcode = AppsDeviceInfo.Instance.Firmcode; //obtain from tizen device if caller is not null, otherwise get value from wgt file
		}

		//get the singleton instance
		public static AppsCommonServerAPI GetInstance()
		{
			return instance;
		}

		//get the home data from the server
		public void GetMainData()
		{
			//Request main api
			string url = "apps/marketplace/v3/categories/home?";
			// Device parameters follow the '?', and the paging values are appended with '&', e.g.
			// "...home?modelid=M&...&timestamp=T&start=1&rows=20&numapps=100".
			url += CombineHeaderParm();
			url += "&start=1&rows=20&numapps=100";
			// The id is kept so RestReceive can recognise the reply. It is "" if the plugin is
			// missing or sending throws.
			mainRestID = SendRequest(url, "GET");
		}

		//get the recommended data from the server
		public void GetRecommendedData()
		{
			//Request recommended api
			string url = "store/firstscreen/v2/accelerator/APPS?";
			url += CombineHeaderParm();

			recommendedID = SendRequest(url, "GET");
		}

		//get the editor choice data from the server
		public string GetEditorChoiceData(string categoryID, int page, int perpage = 30)
		{
			AppsCommonLogger.Error("page = " + page.ToString() + ", perpage =" + perpage.ToString());

			//Request editor choice data
			string url = "apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
			// Editor choice and best apps use the same endpoint; only the field that stores the id
			// decides which event the reply raises.
			url += CombineHeaderParm();
			url = url + "&page=" + page.ToString();
			url = url + "&perpage=" + perpage.ToString();
			editorChoiceID = SendRequest(url, "GET");

			return editorChoiceID;
		}

		//get the best apps data from the server
		public string GetBestAppsData(string categoryID, int page, int perpage = 30)
		{
			AppsCommonLogger.Error("page = " + page.ToString() + ", perpage =" + perpage.ToString());

			//Request best apps data
			string url = "apps/marketplace/v2/dynamic/" + categoryID + "/apps?";
			url += CombineHeaderParm();
			url = url + "&page=" + page.ToString();
			url = url + "&perpage=" + perpage.ToString();
			bestappsID = SendRequest(url, "GET");

			return bestappsID;
		}

		//get the recommendation row data from the server
		public string GetRecommendationRowData()
		{
			AppsCommonLogger.Error("GetRecommendationRowData");

			// Asks for up to 14 apps, starting at 1, sorted by popularity.
			string reqUrl = "apps/marketplace/v1/categories/apps?";
			reqUrl += CombineHeaderParm();
			reqUrl += "&start=1";
			reqUrl += "&applimit=14";
			reqUrl += "&sort=popularity";

			recommendationRowID = SendRequest(reqUrl, "GET");

			return recommendationRowID;
		}

		//get the copyright data from the server
		public void GetCopyRightData()
		{
			string url = "store/marketplace/v1/digitalcopyright?";
			url += CombineHeaderParm();

			AppsCommonLogger.Error("GetCopyRightData = " + url);
			copyrightID = SendRequest(url, "GET");
		}

		//provide for user to cancel the request
		public void CancelRequest(AppsCommonDefine.ViewType viewType)
		{
			AppsCommonLogger.Error("CancelRequest:" + viewType.ToString());

			// Only eMainView clears its id. Afterwards a late home reply matches no id: on success
			// it raises no event, and on error it falls into the generic branch, which raises
			// EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY when no Apps Tab cache exists.
			switch (viewType)
			{
				case AppsCommonDefine.ViewType.eMainView:
					mainRestID = "";
					break;
				case AppsCommonDefine.ViewType.eDetailView:
				case AppsCommonDefine.ViewType.eGroupView:
					break;
				default:
					break;
			}
		}

		//calls the corresponding request
		private string SendRequest(string url, string type, string putFunction = null)
		{
			try
			{
				AppsCommonLogger.Error("");

				// Send http request by NetworkCore
				IUtilityPlugInBase rest = UtilityPlugInFactory.Instance.CreateUtilityPlugIn("SAFRestPlugin");
				// A new plugin is created and initialised for each request, so its timeout and
				// headers are set again every time.
				if (rest != null)
				{
					rest.CallAPI("Init", null);
					rest.CallAPI("SetTimeout", 10000, 3);
					rest.CallAPI("SetHeader", "X-VD-Caller", "com.quavilor.tv.store");

					// The ETag goes only on home requests, and only once a home reply has supplied
					// one.
					if (url.Contains("apps/marketplace/v3/categories/home") && !EtagValue.Equals(""))
					{
						AppsCommonLogger.Error("Add ETag for Main request,  ETag = " + EtagValue);
						rest.CallAPI("SetHeader", "If-None-Match", EtagValue);
					}

					AppsCommonLogger.Error("url= " + url);
					AppsCommonLogger.Error("SendRequestAsync start");
					// The call returns at once, and the reply arrives later in RestReceive. A null
					// result from the plugin makes the returned id null.
					var restId = rest.CallAPI("SendRequestAsync", url, type, new UIPlugInEventHandler(RestReceive))?.ToString();
					AppsCommonLogger.Error("SendRequestAsync end restID = " + restId);
					return restId;
				}
				AppsCommonLogger.Error("restPlugin is null,  SAFCommonPlugin is not ready!");
				// Raised for any request type when the plugin cannot be created, so the view can
				// still show the downloaded row; "" is then returned.
				EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null);
			}
			catch (Exception exc)
			{
				// A failure here is only logged and returns "". No event is raised.
				AppsCommonLogger.Error("SendRequest Exception = " + exc.Message);
			}

			return "";
		}

		//combine the header param and form a string
		private string CombineHeaderParm()
		{
			// Milliseconds since the Unix epoch, e.g. 1.5 s after it gives "1500", so every
			// request carries a fresh value.
			TimeSpan ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);
			String timestamp = Convert.ToInt64(ts.TotalMilliseconds).ToString();
			// Read from the system on each call, unlike the cached device values.
			string modelsitebasecode = system_info.GetString(SystemInfoKeye.ModelSiteBaseCode);
			// Values are joined without URL encoding, giving
			// "modelid=M&countrycode=C&vdlangcode=V&resolution=R&firmcode=F&modelSBST=S&timestamp=T".
			string headerparm = string.Join("&", "modelid=" + this.httpParm.Modelid,
					"countrycode=" + this.httpParm.Countrycode,
					"vdlangcode=" + this.httpParm.VDLangCode,
					"resolution=" + this.httpParm.Resolution,
					"firmcode=" + this.httpParm.Firmcode,
					"modelSBST=" + modelsitebasecode,//do not encode as server side would like to keep original 'space' character. ex , 'POLAND DVB VT3'
					"timestamp=" + timestamp);
			AppsCommonLogger.Error("combineHeaderParm:" + headerparm);
			return headerparm;
		}

		//receive the data from the server
		private void RestReceive(object sender, object obj)
		{
			try
			{
				AppsCommonLogger.Error("");
				// The plugin delivers the reply as JSON text; a parse failure lands in the catch
				// below.
				JsonData rspObj = JsonMapper.ToObject(obj?.ToString());

				if (rspObj == null)
				{
					AppsCommonLogger.Error("rspObj is null!!!");
					return;
				}

				string rspStr = rspObj.ToString();
				AppsCommonFunction.Instance.PrintfWholeStr("ServerAPI.RestReceive,rsp", rspStr);

				if (rspStr == null || rspStr.Length <= 0)
				{
					AppsCommonLogger.Error("rspStr is null!!!");
					return;
				}

				// Without an id the reply cannot be matched to a request, so it is dropped.
				if (rspObj["id"] == null || rspObj["id"].ToString() == null)
				{
					AppsCommonLogger.Error("rspObj/id/ is null!!!");
					return;
				}

				AppsCommonLogger.Error("restID:" + rspObj["id"].ToString());
				AppsCommonLogger.Error("requrl:" + (rspObj["requrl"] != null ? rspObj["requrl"].ToString() : ""));
				AppsCommonLogger.Error("status:" + (rspObj.ContainsKey("status") && rspObj["status"] != null ? rspObj["status"].ToString() : ""));
				AppsCommonLogger.Error("stat:" + (rspObj["stat"] != null ? rspObj["stat"].ToString() : ""));

				// Check if the data is from server error
				bool bFromServer = false;
				string restID = rspObj["id"].ToString();

				AppsCommonLogger.Error("restID = " + restID);

				string errorCode = "";

				// The ETag is stored from home replies whatever their status, and the next home
				// request sends it back.
				if (rspObj["headers"] != null && rspObj["headers"]["ETag"] != null && restID == mainRestID)
				{
					AppsCommonLogger.Error("Etag ETag = " + rspObj["headers"]["ETag"].ToString());
					EtagValue = rspObj["headers"]["ETag"].ToString();
				}

				// For a non-200 home reply, the error code comes from the status itself ("22" or
				// "304") or else from data.rsp.err.code. For other requests it stays "".
				if (rspObj.ContainsKey("status") && rspObj["status"] != null && rspObj["status"].ToString() != "200")
				{
					bFromServer = true;
					AppsCommonLogger.Error("mainRestID = " + mainRestID);

					if (restID == mainRestID)
					{
						AppsCommonLogger.Error("in this case");
						if (rspObj["status"].ToString() == "22")
						{
							AppsCommonLogger.Error("Error happened during request..");
							errorCode = "22";
						}
						else if (rspObj["status"].ToString() == "304")
						{
							AppsCommonLogger.Error("304 Not Modified.");
							errorCode = "304";
						}
						else if (rspObj["data"] != null && rspObj["data"]["rsp"] != null && rspObj["data"]["rsp"]["err"] != null)
						{
							errorCode = rspObj["data"]["rsp"]["err"]["code"] != null ? rspObj["data"]["rsp"]["err"]["code"].ToString() : "";
						}
					}
					else
					{
						AppsCommonLogger.Error("other api request error.");
					}
				}
				else if (rspObj.ContainsKey("status") && rspObj["status"] != null && rspObj["status"].ToString() == "200" && rspObj["data"] != null && rspObj["data"]["rsp"] != null && rspObj["data"]["rsp"]["err"] != null)
				{
					// A 200 status whose body carries data.rsp.err still counts as a server error,
					// for any request type.
					bFromServer = true;
					if (rspObj["data"]["rsp"]["desc"] != null)
					{
						AppsCommonLogger.Error("server error:" + rspObj["data"]["rsp"]["desc"].ToString());
					}
					errorCode = rspObj["data"]["rsp"]["err"]["code"] != null ? rspObj["data"]["rsp"]["err"]["code"].ToString() : "";

					AppsCommonLogger.Error("server errorCode:" + errorCode);
				}

				AppsCommonLogger.Error("Send to DataManager");
				// Example: a recommended reply with status 500 leaves errorCode "", so it takes
				// the last branch and raises the downloaded-row event only when no Apps Tab cache
				// exists.
				if (bFromServer)
				{
					AppsCommonLogger.Error("server errorCode : " + errorCode);
					if (restID == mainRestID && errorCode == "304")
					{
						AppsCommonLogger.Error("Server data Not Modified!!  304");
						// 304 means the cached home data is still current, so the downloaded row
						// is shown without new data.
						EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null);
					}
					else if (restID == mainRestID && errorCode == "22")
					{
						AppsCommonLogger.Error("Error happened during request..");
						EventMediator.Trigger("EVENT_RETRY_REQUEST_MAIN_DATA", null);
					}
					else
					{
						AppsCommonLogger.Error("Need handle other error case.");
						//determine whether the cached data exists or not
						if (AppsDeviceInfo.Instance.bAppsTabCacheExist)
						{
							AppsCommonLogger.Error("Already contain Apps Tab cache,  don't need do anything.");
						}
						else
						{
							AppsCommonLogger.Error("There is no Apps Tab cache,  show Downloaded row directly.");
							// Under this case,  current request error,  the case of cache exist would be handled in server response
							EventMediator.Trigger("EVENT_UPDATE_DOWNLOADED_ROW_DIRECTLY", null);
						}
					}
				}
				//success
				else
				{
					// Replies with no status field also come here. The parsed JsonData is the
					// event payload, only the first matching id raises an event, and a reply
					// matching none is dropped silently.
					if (restID == mainRestID)
					{
						AppsCommonLogger.Error("home data is ready");
						EventMediator.Trigger("EVENT_MAIN_DATA_READY", rspObj);
					}
					else if (restID == recommendedID)
					{
						AppsCommonLogger.Error("recommended data is ready");
						EventMediator.Trigger("EVENT_RECOMMENDED_DATA_READY", rspObj);
					}
					else if (restID == editorChoiceID)
					{
						AppsCommonLogger.Error("editor choice data is ready");
						EventMediator.Trigger("EVENT_EDITOR_CHOICE_DATA_READY", rspObj);
					}
					else if (restID == bestappsID)
					{
						AppsCommonLogger.Error("bestapps data is ready");
						EventMediator.Trigger("EVENT_BEST_APPS_DATA_READY", rspObj);
					}
					else if (restID == recommendationRowID)
					{
						AppsCommonLogger.Error("recommendationRow data is ready");
						EventMediator.Trigger("EVENT_RECOMMENDATION_ROW_DATA_READY", rspObj);
					}
					else if (restID == copyrightID)
					{
						AppsCommonLogger.Error("copyright data is ready");
						EventMediator.Trigger("EVENT_COPYRIGHT_DATA_READY", rspObj);
					}
				}
			}
			catch (Exception exc)
			{
				// Errors are only logged, so a view waiting for this reply gets no event.
				AppsCommonLogger.Error("error : " + exc);
			}
		}

		private void NetworkPluginCallback(JsonObject jObj, object userData)
		{
			try
			{
				if (jObj == null || jObj["result"] == null)
				{
					return;
				}

				AppsCommonLogger.Error("Jobj = " + jObj?.ToFullString());
				AppsCommonLogger.Error("obj = " + userData);

				// The result must be an integer in invariant format; anything else throws and is
				// caught below.
				int result = int.Parse(jObj["result"].ToFullString(), CultureInfo.InvariantCulture);
				AppsCommonLogger.Error($"result: {result}, restId: {this.serverRspRestID}, errorCode: {this.serverRspErrorCode}");

				// A stored id that differs from the current home request id marks the reply as
				// expired.
				if (this.serverRspRestID != mainRestID)
				{
					AppsCommonLogger.Error("Invalid serverRspRestID, Should be expired!!!");
					return;
				}
			}
			catch (Exception exc)
			{
				AppsCommonLogger.Error("error : " + exc);
			}
		}
	}
}
