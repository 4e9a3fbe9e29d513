/*
 * Gathers search results from two sources into shared category collections: best-match responses
 * from the search server, which arrive through EventMediator, and local media lists, which arrive
 * through CSFWrapper callbacks. On the server path, ParseBestMatch checks the response envelope
 * and rest ID. ParseBestMatchData then fills domainCollection, builds one model per item through
 * AddToCollection, and sets positions, paging state, a KPI log and a success or no-result event.
 * On the CSF path, OnCSFDataCB removes the USB models added before, rebuilds them from the CSF
 * lists and hooks thumbnail callbacks that patch models in place. The constructor subscribes both
 * paths and Dispose unsubscribes them, and UI notifications run as continuations on the UI task
 * scheduler.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using LitJson;
using Tizen.TV.Multimedia.ContentService;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonSearch
{
    internal class SearchResultCollection : BaseCollection
    {
        /// <summary>
        /// Static, so every instance shares one list and it outlives any single collection;
        /// ClearAllCollection empties it.
        /// </summary>
        public static List<string> voiceTouchTextList = new List<string>();

        /// <summary>
        /// Not created in this class, so it must be set before any response arrives. The position
        /// and paging code pairs domain index i with categoryCollections[i], so both must use the
        /// same ordering.
        /// </summary>
        public DomainCollection domainCollection;
        /// <summary>
        /// Looked up both by index and by name ("best_match", "youtube", "USB_MUSIC", "USB_PHOTO",
        /// "USB_VIDEO"). Named lookups are null-checked for the youtube and USB keys but not for
        /// best_match, so best_match must always exist.
        /// </summary>
        public CategoryCollections categoryCollections;

        // only allow these content can shown on top category
        private static int countOfPriorityContents = 0;

        // to avoid incorrect parse task execute concurrently
        private static object parseLocker = new object();

        /// <summary>
        /// Each instance adds its own handlers to a global mediator and to the CSFWrapper
        /// singleton. An instance that is never disposed therefore keeps receiving responses and
        /// CSF updates.
        /// </summary>
        public SearchResultCollection()
        {
            SearchLogger.Log("start");
            EventMediator.On(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, ParseBestMatch);
            CSFWrapper.Instance.CSFDataCB += OnCSFDataCB;
        }

        /// <summary>
        /// Removes exactly the two handlers the constructor added and also clears the shared
        /// CSFWrapper instance, which affects anything else reading that singleton.
        /// </summary>
        public override void Dispose()
        {
            SearchLogger.Log("-----");
            EventMediator.Remove(CommonDefine.Event.COMMONSEARCH_BEST_MATCH_RESPONSE, ParseBestMatch);
            CSFWrapper.Instance.CSFDataCB -= OnCSFDataCB;
            CSFWrapper.Instance.Clear();
        }


        // clear all collection data
        public void ClearAllCollection()
        {
            SearchLogger.Log("-----");
            // Resets the query-related state machine fields before the collections, so a later
            // response is judged against cleared query state.
            StateMachine.EntryViewState.inputKeyword = "";

            StateMachine.SearchQueryState.ClearState();
            StateMachine.VIFState.ClearState();

            StateMachine.SearchResultViewState.isYoutubeResultShow = false;

            if (voiceTouchTextList != null && voiceTouchTextList.Count > 0)
            {
                voiceTouchTextList.Clear();
            }

            // clear category collections first, because item collection have category collection's reference
            for (int i = 0; i < CommonDefine.CATEGORY_COUNT_MAX; i++)
            {
                categoryCollections[i].ClearAllInfo();
            }

            // Runs after the per-category clears, as the note above requires.
            base.ClearAll();
        }


        /// <summary>
        /// Skips the envelope checks that ParseBestMatch does and passes the current rest ID as the
        /// server ID. The per-item staleness check therefore passes unless a new query changes the
        /// ID while parsing. restValue is null on this path, and the stored entry JSON string is
        /// cleared afterwards.
        /// </summary>
        public void ParseVoiceData(SafeJsonElement data)
        {
            ParseBestMatchData(data, null, StateMachine.SearchResultViewState.currentBestMatchParsingRestID);
            StateMachine.EnterPointState.strJson = "";
        }

        // send KPI log
        // resultCount: count of results (best match result)
        private void SendResponseKpiLog(string resultCount = "na", string firstResultCategory = "na")
        {
            // Voice and typed queries report to different KPI events. Both defaults are "na" for
            // the error paths that have no counts.
            if (StateMachine.SearchQueryState.isVoiceQuery)
            {
                KpiLogger.Instance.SendKpiEV001(resultCount, firstResultCategory);
            }
            else
            {
                KpiLogger.Instance.SendKpiEV002(resultCount, firstResultCategory);
            }
        }

        // step1 : check return rest data is correct or not
        // step2 : check server rest id is our current rest id or not
        // step3 : check is data error (use "fail" value)
        //         and no result (rsp is null)
        //         and successfully respond
        // step4 : start to parse data
        private void ParseBestMatch(object o)
        {
            // Handler for COMMONSEARCH_BEST_MATCH_RESPONSE. The payload arrives as object, so
            // anything other than a SafeJsonElement is reported as no result.
            FunctionProvider.Instance.PerformanceCheck("BEGIN_TO_PARSE_BEST_MATCH_DATA_START");
            SafeJsonElement jsonObject = o as SafeJsonElement;
            if (jsonObject == null)
            {
                SearchLogger.Log("-----data error");
                SendNoResultEvent();
                return;
            }

            string serverRestID = "";
            // A stale response is dropped only when it carries an id. For example, with current ID
            // "5" and server ID "4" it returns silently, with no event and no KPI. A response with
            // no id is treated as current, and serverRestID stays "".
            if (jsonObject["id"] != null)
            {
                serverRestID = (string)jsonObject["id"];
                SearchLogger.Log("-----current RestID [" + StateMachine.SearchResultViewState.currentBestMatchParsingRestID + "]");
                SearchLogger.Log("-----server RestID [" + serverRestID + "]");
                if (serverRestID != StateMachine.SearchResultViewState.currentBestMatchParsingRestID)
                {
                    return;
                }
            }
            else
            {
                SearchLogger.Log("----- error !!! server did not return rest ID for us , need check");
            }

            // Counts every response that passes the ID check, including the failure responses
            // below.
            StateMachine.EnterPointState.searchCount++;
            SearchLogger.Log("searchCount = " + StateMachine.EnterPointState.searchCount);
            // A transport failure gets its own error event instead of the no-result event. The KPI
            // is sent with "na" for both fields.
            if ((string)jsonObject["stat"] == "fail")
            {
                SearchLogger.Log("vd curl conntection fail");
                SendVDCurlErrorEvent(jsonObject);
                SendResponseKpiLog();
                return;
            }

            // When HasSearchServerError reports an error, this method only sends the KPI and
            // returns, without sending a no-result event from here.
            if (HasSearchServerError(jsonObject))
            {
                SendResponseKpiLog();
                return;
            }

            try
            {
                // The lock is static, so parses from every instance are serialized and two
                // responses cannot interleave their writes into the shared collections.
                lock (parseLocker)
                {
                    SearchLogger.Log("-----before parse first line data");

                    // Re-parses "data" from its string form. A missing "data" key throws inside
                    // GetValue or ToString, and the catch below turns that into a no-result event.
                    SafeJsonElement data = SafeJsonElement.Parse(jsonObject.GetValue("data").ToString());
                    if (data != null)
                    {
                        ParseBestMatchData(data, jsonObject, serverRestID);
                    }
                    else
                    {
                        SearchLogger.Log("----- error !!! restValue.ContainsKey(\"data\") == false || restValue.GetValue(\"data\") ==== null");
                        SendNoResultEvent();
                    }

                    SearchLogger.Log("-----end parse first line data");
                }
            }
            catch (Exception e)
            {
                // Any exception thrown while building models, assigning positions or sending
                // events ends as a no-result event. The end performance mark after this block is
                // still recorded.
                SearchLogger.Log("Catch Exception : " + e);
                SendNoResultEvent();
            }

            FunctionProvider.Instance.PerformanceCheck("BEGIN_TO_PARSE_BEST_MATCH_DATA_END");
        }

        // step1 :   to double check data is safe
        // step2 :   parse all item data and add to all category collecction
        // step3 :   update item positions and page info
        // step4 :   send KPI log and success event
        private void ParseBestMatchData(SafeJsonElement data, SafeJsonElement restValue, string serverRestID)
        {
            // A guard for the ParseVoiceData path, which passes its argument without checking it.
            if (data == null)
            {
                SearchLogger.Log("-----data error");
                SendNoResultEvent();
                return;
            }

            SafeJsonElement rsp = data.GetValue("rsp");
            if (rsp == null)
            {
                SearchLogger.Log("-----rsp error");
                SendNoResultEvent();
                return;
            }

            // uuid is stored only when it is a string. Otherwise the previous value stays in the
            // query state.
            if (rsp.ContainsKey("uuid") && rsp["uuid"].IsString)
            {
                StateMachine.SearchQueryState.uuid = rsp["uuid"].ToString();
                SearchLogger.Log("uuid: " + StateMachine.SearchQueryState.uuid);
            }

            // Domains are parsed before any item because AddToCollection asks domainCollection for
            // high-priority types and the position loop asks it for domain names. When
            // "categories" is missing, parsing continues with the domain data already held.
            if (rsp.ContainsKey("categories") && rsp["categories"].IsArray)
            {
                domainCollection.Parse(rsp["categories"]);
                domainCollection.Update();
            }
            else
            {
                SearchLogger.Log("-----domains error");
            }

            // A missing or non-array tvcontent sends the KPI with "na" values and a no-result
            // event.
            SafeJsonElement bestMatchData = rsp.GetValue("tvcontent");
            if (bestMatchData == null || !bestMatchData.IsArray)
            {
                SearchLogger.Log("-----tvcontent error");
                SendResponseKpiLog();
                SendNoResultEvent();
                return;
            }

            SearchLogger.Log("-----tvcontent: " + bestMatchData.Count);
            FunctionProvider.Instance.PerformanceCheck("PARSE_ALL_ITEM_DATA_START");

            FunctionProvider.Instance.GetAllDomainAppLockedInfo(false);
            // Reset for each response so that high-priority items are inserted starting at the
            // head of best_match again.
            countOfPriorityContents = 0;

            for (int i = 0; i < bestMatchData.Count; i++)
            {
                // Checked before every item. If a newer query has replaced the current rest ID,
                // the partial results are wiped and the method returns with no event, leaving the
                // newer parse to report.
                if (serverRestID != StateMachine.SearchResultViewState.currentBestMatchParsingRestID)
                {
                    SearchLogger.Log("error !!! serverRestID:[" + serverRestID + "] !!!=== currentRestID:[" + StateMachine.SearchResultViewState.currentBestMatchParsingRestID + "] , clear category collection and return !!!!");
                    categoryCollections.ClearAllInfo();
                    return;
                }

                AddToCollection(bestMatchData[i], true);

                // In the partial view, the first screenful is sent as soon as best_match holds
                // exactly 10 models. A rejected item leaves the size at 10, so the early event can
                // fire again on the next iteration.
                if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                        && categoryCollections["best_match"].ModelSize == 10)
                {
                    SearchLogger.Log("Send first 10 data");
                    SendSuccessEvent(true, false);
                }
            }

            // need to get the count of not empty category to caculate the category position rightly
            int notEmptyCategoryCount = 0;
            // The non-empty count is needed first because each item's position includes the total
            // number of visible categories.
            for (int i = 0; i < categoryCollections.getCollectionArray().Length; i++)
            {
                if (categoryCollections[i].ModelSize > 0)
                {
                    notEmptyCategoryCount ++;
                }
            }

            int notEmptyCateCountTemp = 0;
            // Empty categories are skipped when numbering, so positions stay dense. For example,
            // with sizes [3, 0, 2], notEmptyCategoryCount is 2: category 0 gets position 0 of 2
            // and category 2 gets position 1 of 2, and each item also gets its index j out of the
            // category size. The domain name is still taken by the raw index i.
            for (int i = 0; i < categoryCollections.getCollectionArray().Length; i++)
            {
                if (categoryCollections[i].ModelSize > 0)
                {
                    for (int j = 0; j < categoryCollections[i].ModelSize; j++)
                    {
                        (categoryCollections[i].GetModel(j) as BaseModel)?.UpdatePosition(notEmptyCateCountTemp, notEmptyCategoryCount,
                                                                                        j, categoryCollections[i].ModelSize,
                                                                                        domainCollection.GetDomainByIndex(i), "");
                    }
                    notEmptyCateCountTemp++;
                }
            }

            FunctionProvider.Instance.PerformanceCheck("PARSE_ALL_ITEM_DATA_END");

            FunctionProvider.Instance.PerformanceCheck("PREPARE_PAGE_NAVIGATION_DATA_START");
            // Runs only after every item is added, because paging depends on the final
            // originalItemCount of each category.
            UpdateAllCategorysLastPageInfo();
            FunctionProvider.Instance.PerformanceCheck("PREPARE_PAGE_NAVIGATION_DATA_END");

            // Only sets the flag. ClearAllCollection is where it is reset to false.
            if (categoryCollections["youtube"] != null && categoryCollections["youtube"].ModelSize > 0)
            {
                StateMachine.SearchResultViewState.isYoutubeResultShow = true;
            }

            // KPI
            string firstResultCategory = "na";
            // find first item of no best match category
            for (int i = 1; i < categoryCollections.getCollectionArray().Length; i++)
            {
                if (categoryCollections[i].ModelSize > 0)
                {
                    if (!(categoryCollections[i].GetModel(0) is BaseModel model))
                    {
                        break;
                    }

                    firstResultCategory = model.type;
                    break;
                }
            }

            // The KPI is sent off the calling thread. The best_match size is read when the task
            // runs, not when it is queued.
            Task.Run(() =>
            {
                SendResponseKpiLog(categoryCollections["best_match"].ModelSize.ToString(), firstResultCategory);
            });

            // Chooses the final event. For example, in the partial view with 12 best-match items,
            // the early event has already fired at 10 and this sends (true, true). With 7 items,
            // no early event has fired and this sends (false, true), as it does for every other
            // view type.
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE
                    && categoryCollections["best_match"].ModelSize >= 10)
            {
                SearchLogger.Log("Send other data");
                SendSuccessEvent(true, true);
            }
            else
            {
                SendSuccessEvent(false, true);
            }
        }


        // all last page state and current page state have to be calculated after parse is finish because search server may return more item
        // than we request at this time or maybe less than requested,  this will make all last page state refresh
        //
        // separate from ParserBestMatchData function is for best match UI to get exact item count that will be
        // displayed on all result page ,because we do not know first data is best match or history item ,after parse
        // finish we will know exact item count of best match page
        private void UpdateAllCategorysLastPageInfo()
        {
            // Only the first DomainSize() categories are visited, so any category past the domain
            // count keeps its previous paging state.
            SearchLogger.Log("-----domainList.Count : " + domainCollection.DomainSize());

            CategoryCollection cc = null;
            for (int i = 0; i < domainCollection.DomainSize(); i++)
            {
                cc = categoryCollections[i];
                if (cc != null)
                {
                    // A first page of 20 or more items means more pages may exist. For example, 20
                    // gives isLastPage false and 19 gives true. The request cursor then restarts
                    // at page "1" and index 0.
                    if (cc.originalItemCount >= 20)
                    {
                        cc.isLastPage = false;
                    }
                    else
                    {
                        cc.isLastPage = true;
                    }
                    cc.requestedPageNum = "1";
                    cc.curIndexForReq = 0;

                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].originalItemCount : " + cc.originalItemCount);
                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].isLastPage : " + cc.isLastPage);
                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].requestedPageNum : " + cc.requestedPageNum);
                    SearchLogger.I("-----[" + domainCollection.GetDomainByIndex(i) + "].curIndexForReq : " + cc.curIndexForReq);
                }
            }
        }


        // notify no result on the UI thread
        private void SendNoResultEvent()
        {
            // The empty task only exists so that the continuation can run on the UI scheduler,
            // where parseFinishAction is invoked. Nothing happens when no action is set.
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("parse data finish");
            }).ContinueWith(t =>
            {
                parseFinishAction?.Invoke(eParseResultType.TYPE_FAIL_NO_RESULTS, null);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());
        }

        private bool AddToCollection(SafeJsonElement item, bool isBestMatchTopResult)
        {
            // category modeof target item
            BaseModel addModel = null;
            // for insert to best match categoryCollecction
            BaseModel extraModel = null;

            try
            {
                // A missing "type" throws here, and the catch below absorbs it.
                string type = item.GetValue("type").ToString();
                SearchLogger.Log("-----type : " + type);

                //for determin deep content based search related UI dispaly
                string search_type = (string)item.GetValue("search_type");
                SearchLogger.Log("-----search_type : " + search_type);
                // This only ever sets the flag to true and never clears it.
                if (!string.IsNullOrEmpty(search_type) && search_type == "deep_content_based_search")
                {
                    StateMachine.SearchQueryState.isDeepMediaSearchResult = true;
                }

                // Two separate models are built from the same item so that the best_match entry
                // and the per-category entry are distinct objects. An unknown type leaves addModel
                // null, and the Parse helpers can also return null to reject an item.
                switch (type)
                {
                    case "app":
                        addModel = new AppsModel(item);
                        extraModel = new AppsModel(item);
                        break;

                    case "umd_movie":
                    case "umd_show":
                        addModel = ParseProgramModel(item, type);
                        extraModel = ParseProgramModel(item, type);
                        break;

                    case "umd_channel":
                        addModel = ParseChannelModel(item, type);
                        extraModel = ParseChannelModel(item, type);
                        break;

                    case "vc":
                    case "vc_tvod":
                        addModel = ParseVCModel(item, type);
                        extraModel = ParseVCModel(item, type);
                        break;

                    case "youtube":
                        addModel = new VideoModel(item);
                        extraModel = new VideoModel(item);
                        break;

                    case "art":
                    case "ambient":
                        addModel = new LifeStyleModel(item);
                        extraModel = new LifeStyleModel(item);
                        break;

                    case "game_hub":
                        addModel = ParseGameModel(item);
                        extraModel = ParseGameModel(item);
                        break;
                }

                // Only addModel is checked, because the helpers build both models from the same
                // item under the same conditions.
                if (addModel == null)
                {
                    // parse data error
                    return false;
                }

                // This only sets the flag to true. The model is then handed to every category
                // collection that accepts it.
                if (addModel.isContextualSearch)
                {
                    StateMachine.SearchQueryState.isContextualSearchResult = true;
                }

                // each collection only store allowed item
                categoryCollections.AddItemModelToProperCollections(addModel);

                // High-priority types are inserted after the priority items already placed, and
                // other types are appended. For example, arrivals A (normal), B (high), C (high)
                // and D (normal) give best_match the order [B, C, A, D].
                if (isBestMatchTopResult)
                {
                    if (domainCollection.IsHighPriorityDomain(type))
                    {
                        categoryCollections["best_match"].InsertModel(countOfPriorityContents, extraModel, true);
                        countOfPriorityContents++;
                    }
                    else
                    {
                        // tail is priority contents
                        categoryCollections["best_match"].AddModel(extraModel);
                    }
                }
            }
            catch (Exception e)
            {
                SearchLogger.Log("Catch Exception : " + e);
                // The exception path returns true just like success, so only an unsupported or
                // rejected item yields false. ParseBestMatchData ignores the result.
                return true;
            }

            return true;
        }

        private BaseModel ParseProgramModel(SafeJsonElement item, string type)
        {
            // Programs whose availableType is NONE are rejected, so AddToCollection returns false
            // for them.
            ProgramModel addModel = new ProgramModel(item);
            if (addModel.availableType == CommonDefine.ProgramAvailableType.NONE)
            {
                SearchLogger.Log("----- program item not available !!!  return !!! not add item to collection");
                return null;
            }

            return addModel;
        }

        private BaseModel ParseChannelModel(SafeJsonElement item, string type)
        {
            // Channels must pass the tuning check, and upcoming channels are rejected. The log
            // reads channel_number directly, so a missing key throws into AddToCollection's catch.
            if (Tuning.Instance.CheckTunable(item))
            {
                SearchLogger.Log("-----find [" + type + "]channelNumber[" + item["channel_number"].ToString() + "]");
                ChannelModel addModel = new ChannelModel(item);

                if (addModel.isUpcomming)
                {
                    SearchLogger.Log("----- is upcomming, not add item to collection !!!!!");
                    return null;
                }
                return addModel;
            }
            else
            {
                SearchLogger.Log("-----error! can not find channel");
                return null;
            }
        }

        // ========================== VOD ==========================

        private BaseModel ParseVCModel(SafeJsonElement item, string type)
        {
            // Same tuning gate as channels but without the upcoming filter. The log reads
            // vc_channel.number, so a missing object throws into the caller's catch.
            if (Tuning.Instance.CheckTunable(item))
            {
                SearchLogger.Log("-----find [" + type + "]channelNumber[" + (string)item["vc_channel"]["number"] + "]");
                VCChannelModel channelModel = new VCChannelModel(item);
                return channelModel;
            }
            else
            {
                SearchLogger.Log("-----error! can not find channel");
                return null;
            }
        }

        private BaseModel ParseGameModel(SafeJsonElement item)
        {
            // Game items are dropped entirely when the TV reports that games are not supported.
            if (!TVStatusGetter.Instance.IsGameSupported())
            {
                return null;
            }

            GameModel gameModel = new GameModel(item);
            return gameModel;
        }

        // ========================== CSF ==========================

        // if csf data list update, then update the data in searchresultcollection
        private void OnCSFDataCB(CSFCollection csfCollection, string updateType)
        {
            // Rebuilds every USB entry whenever CSF data changes. All entries are removed first so
            // that repeated callbacks do not duplicate items. The combined list comes from the
            // callback argument, while the music, photo and video lists come from the
            // CSFCollection singleton.
            SearchLogger.Log("----- ********************************************************* start CSFCollection.Instance.Count = " + CSFCollection.Instance.allCollection.Count);

            RemoveAllUSBData();

            // add csf data to all category collection
            try
            {
                // An exception stops the remaining lists and skips the UI update. Models already
                // added by earlier calls stay in their categories.
                CsfCollectionToCategoryCollection(csfCollection.allCollection, "best_match");
                CsfCollectionToCategoryCollection(CSFCollection.Instance.musicCollection, "USB_MUSIC");
                CsfCollectionToCategoryCollection(CSFCollection.Instance.photoCollection, "USB_PHOTO");
                CsfCollectionToCategoryCollection(CSFCollection.Instance.videoCollection, "USB_VIDEO");
            }
            catch(Exception e)
            {
                SearchLogger.E(e.ToString());

                // when catch exception, we return directly
                SearchLogger.Log("CsfCollectionToCategoryCollection get data error, return!");
                return;
            }

            // Tells the UI on its scheduler to reload all USB data, passing updateType through
            // unchanged.
            Task.Factory.StartNew(() =>
            {
                SearchLogger.Log("parse csf data success");
            }).ContinueWith(t =>
            {
                JsonData json = new JsonData();
                json["action"] = "UPDATE_ALL";
                json["updateType"] = updateType;
                EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, json);
            }, UITaskSchedulerService.Instance.GetUITaskScheduler());


            SearchLogger.Log("----- ********************************************************* end ");
        }

        // remove all usb data first , then add new item
        private void RemoveAllUSBData()
        {
            SearchLogger.Log("");

            // Iterates backwards so that removing index i does not shift the indexes still to be
            // visited. Each removal lowers originalItemCount, which balances the increments made
            // when CSF models are added.
            for (int i = categoryCollections["best_match"].ModelSize - 1; i >= 0; i--)
            {
                SearchLogger.Log("");
                BaseModel model = categoryCollections["best_match"].GetModel(i) as BaseModel;
                SearchLogger.Log("model.itemViewType = " + model?.itemViewType);
                if (model != null && model.itemViewType == 12)
                {
                    SearchLogger.Log("");
                    categoryCollections["best_match"].RemoveModel(i, true);

                    //  BestMatch category item count decrease ,so , itemCount should --
                    categoryCollections["best_match"].originalItemCount--;
                }
            }

            // The USB categories hold only CSF models, so they are emptied outright and their
            // counters reset to 0.
            if (categoryCollections["USB_MUSIC"] != null)
            {
                categoryCollections["USB_MUSIC"].ClearAll();
                categoryCollections["USB_MUSIC"].originalItemCount = 0;
            }

            if (categoryCollections["USB_PHOTO"] != null)
            {
                categoryCollections["USB_PHOTO"].ClearAll();
                categoryCollections["USB_PHOTO"].originalItemCount = 0;
            }

            if (categoryCollections["USB_VIDEO"] != null)
            {
                categoryCollections["USB_VIDEO"].ClearAll();
                categoryCollections["USB_VIDEO"].originalItemCount = 0;
            }
        }

        private void CsfCollectionToCategoryCollection(List<CSFModel> csfC, string itemType)
        {
            SearchLogger.Log("");
            // Each CSF entry is wrapped as a dictionary shaped like a server item, with type "USB"
            // and the fields nested under "CSFData". MyContentModel can therefore be built from a
            // SafeJsonElement like the other models. The thumbnail callback is hooked so the image
            // can be filled in later.
            foreach (var model in csfC)
            {
                SearchLogger.Log("model.index = " + model.index);
                SearchLogger.Log("model.filePath = " + model.filePath);
                SearchLogger.Log("model.thumbnailPath = " + model.thumbnailPath);

                model.ThumbnailCB += OnCSFThumbnailCB;

                // first step : create dictonary to mimic response json from search server
                Dictionary<string, object> csfModelDic = new Dictionary<string, object>();
                csfModelDic.Add("title", model.title);
                csfModelDic.Add("filePath", model.filePath);
                csfModelDic.Add("thumbnailPath", model.thumbnailPath);
                csfModelDic.Add("idCSF", model.idCSF);
                csfModelDic.Add("width", model.width);
                csfModelDic.Add("height", model.height);
                csfModelDic.Add("mediaType", model.mediaType);
                csfModelDic.Add("deviceType", model.deviceType);
                csfModelDic.Add("index", model.index);
                csfModelDic.Add("format", model.format);
                csfModelDic.Add("artist", model.artist);
                csfModelDic.Add("album", model.album);
                csfModelDic.Add("genre", model.genre);
                csfModelDic.Add("modifiedTime", model.modifiedTime);
                csfModelDic.Add("size", model.size);
                csfModelDic.Add("duration", model.duration);
                csfModelDic.Add("playedCount", model.playedCount);
                csfModelDic.Add("deviceName", model.deviceName);
                csfModelDic.Add("devicePath", model.devicePath);

                Dictionary<string, object> modelWrapper = new Dictionary<string, object>();
                modelWrapper.Add("type", "USB");
                modelWrapper.Add("CSFData", csfModelDic);

                // second step : create BaseModel from response-like json
                MyContentModel model2 = new MyContentModel(model, modelWrapper.ToSafeJsonElement());

                // A missing target category stops the whole loop, so the remaining entries in this
                // list are not added. Each added model raises originalItemCount by one, which is
                // undone per model in RemoveAllUSBData.
                if (categoryCollections[itemType] == null)
                {
                    SearchLogger.Log("Stop add csf collecttion to " + itemType + " category collection.");
                    return;
                }
                // third step : add BaseModel to per category collection
                categoryCollections[itemType].AddModel(model2);

                // All item counter update
                categoryCollections[itemType].originalItemCount++;
            }
        }

        private void OnCSFThumbnailCB(CSFModel csfModel)
        {
            // A thumbnail always updates best_match and then the one USB category that matches the
            // media type. Broken images go to the photo category, and other media types update
            // best_match only.
            if (csfModel == null)
            {
                SearchLogger.Log("csfModel is null");
                return;
            }

            SearchLogger.Log("----- ********************************************************* start csfModel.title = " + csfModel.title);
            SearchLogger.Log("csfModel.index = " + csfModel.index);
            SearchLogger.Log("csfModel.filePath = " + csfModel.filePath);
            SearchLogger.Log("csfModel.thumbnailPath = " + csfModel.thumbnailPath);

            UpdateThumbnailValue(csfModel, "best_match");
            switch (csfModel.itemMediaType)
            {
                case ItemMediaType.VIDEO:
                    UpdateThumbnailValue(csfModel, "USB_VIDEO");
                    break;
                case ItemMediaType.MUSIC:
                    UpdateThumbnailValue(csfModel, "USB_MUSIC");
                    break;
                case ItemMediaType.IMAGE:
                case ItemMediaType.BROKEN_IMAGE:
                    UpdateThumbnailValue(csfModel, "USB_PHOTO");
                    break;
            }

            // Unsubscribed after the first thumbnail, so each model is handled once. A later
            // subscription made when the lists are rebuilt hooks it again.
            csfModel.ThumbnailCB -= OnCSFThumbnailCB;

            SearchLogger.Log("----- ********************************************************* end ");
        }

        // when thumbnail path is done, then update the model of collection
        private void UpdateThumbnailValue(CSFModel csfModel, string domainName)
        {
            // Scans for the first model with the same file path, updates both its image path and
            // its raw CSFData, and posts an UPDATE with the category and index. The return right
            // after the post keeps i fixed, so the continuation sends the matched index. For
            // example, a match at position 3 sends index 3.
            if (categoryCollections[domainName] != null)
            {
                int size = categoryCollections[domainName].ModelSize;
                for (int i = 0; i < size; i++)
                {
                    MyContentModel model = categoryCollections[domainName].GetModel(i) as MyContentModel;
                    if (model != null && csfModel.filePath == model.csfModel.filePath)
                    {
                        model.imagePath = csfModel.thumbnailPath;
                        model.rawData["CSFData"].Update("thumbnailPath", csfModel.thumbnailPath);
                        Task.Factory.StartNew(() =>
                        {
                            SearchLogger.Log("----- update Thumbnail data success");
                        }).ContinueWith(t =>
                        {
                            JsonData json = new JsonData();
                            json["action"] = "UPDATE";
                            json["category"] = domainName;
                            json["index"] = i;
                            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_USB_DATA, json);
                        }, UITaskSchedulerService.Instance.GetUITaskScheduler());

                        return;
                    }
                }
            }
        }
    }
}
