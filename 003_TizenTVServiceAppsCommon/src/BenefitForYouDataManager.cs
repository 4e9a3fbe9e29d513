/*
 * Builds the "benefit for you" promotion row, showing at most two promotion tiles at a time and
 * rotating through them on each rebuild. GetPromotionListFromServer turns the JSON held in
 * promotionServerData into TileData objects. AddPromotionToBenefitList keeps only the tiles that
 * pass the age-lock, expiry and used checks. GetNextPromotionCollection then picks up to two
 * tiles, starting after the last promotion id saved in AppsTabLocalStorage under
 * "currentPromotionIdList". The chosen ids are written back under that key, so each rebuild moves
 * the rotation forward. Whether a promotion is used comes from a shared JSON file, which is read
 * again for every tile checked.
 */
using System;
using System.IO;
using System.Globalization;
using LitJson;
using System.Collections.Generic;
using Tizen.TV.Service.AppsCommon;


namespace Tizen.TV.Service.AppsCommon
{
    public class BenefitForYouDataManager
    {
        /// <summary>
        /// Output of the manager: sectionData0 holds the tiles to show (zero, one or two), and
        /// sectionTitle0 is copied into each tile's row_title when it is parsed.
        /// </summary>
        public AppsCategoryData benefitForYouCategroy;

        /// <summary>
        /// Maps promotionId to its "assigned" flag from the shared file. GetPromFileData clears and
        /// rebuilds it on every isUsed call.
        /// </summary>
        private Dictionary<string, bool> promFileDataDic = new Dictionary<string, bool>();
        // 프로모션 데이터 목록
        private List<TileData> promotionServerDataList = new List<TileData>();
        // 유효한 프로모션 데이터 목록
        private List<TileData> promotionValidDataList = new List<TileData>();
        // 우선 표출 프로모션 정보 (직전에 보여준 프로모션 정보 다음)
        private List<TileData> nextPromotionCollection = new List<TileData>();

        /// <summary>
        /// Raw server JSON whose "items" array is parsed by PreparePromotionData. It must be
        /// assigned before that call, otherwise the row ends up empty.
        /// </summary>
        public JsonData promotionServerData;

        public delegate void AppsBenefitForYouDelegate();
        /// <summary>
        /// Raised only by UpdateBenefitForYouList after the row is rebuilt. PreparePromotionData
        /// does not raise it.
        /// </summary>
        public event AppsBenefitForYouDelegate OnPromotionDataChangedEvent;

        /// <summary>
        /// Created eagerly by the static initializer, so every caller of Instance shares the same
        /// lists and storage keys.
        /// </summary>
        private static BenefitForYouDataManager instance = new BenefitForYouDataManager();
        public static BenefitForYouDataManager Instance
        {
            get
            {
                return instance;
            }
        }

        /// <summary>
        /// Shared file that records which promotions are already assigned. GetPromFileData reads it
        /// only when it exists.
        /// </summary>
        private static string PROMOTION_PATH = "/home/owner/share/promotion/promotionAssignStatus.json";

        /// <summary>
        /// Private, so instances come only through Instance. sectionData0 is created here so the
        /// Clear and Add calls in AddPromotionToBenefitList never meet a null list.
        /// </summary>
        private BenefitForYouDataManager()
        {
            AppsCommonLogger.Error("");
            benefitForYouCategroy = new AppsCategoryData();
            benefitForYouCategroy.sectionData0 = new List<TileData>();
        }
        /// <summary>
        /// 读取服务器的promotion数据，筛选有效项并保存到benefitForYouCategroy.sectionData0
        /// </summary>
        public void PreparePromotionData()
        {
            AppsCommonLogger.Error("");

            // Parses the server JSON and then filters and rotates it. Any exception from these
            // steps is logged and swallowed, so the row keeps whatever state was reached before
            // the failure.
            try
            {
                promotionServerDataList.Clear();
                GetPromotionListFromServer(promotionServerData);
                AddPromotionToBenefitList();

            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }
        /// <summary>
        /// 获取prom接口的数据
        /// </summary>
        public void GetPromotionListFromServer(JsonData items)
        {
            AppsCommonLogger.Error("GetPromotionListFromServer start");
            promotionServerDataList.Clear();
            try
            {
                // Null data, no "items" entry, or an empty array leaves promotionServerDataList
                // empty. Filtering then yields no tiles and the stored id list becomes an empty
                // array.
                if (items == null || items["items"] == null || items["items"].Count == 0)
                {
                    AppsCommonLogger.Error("There is no promotion data, just return.");
                    return;
                }

                var promotionListItems = items["items"];
                AppsCommonLogger.Error("promotionListItems.Count:" + promotionListItems.Count);
                foreach (JsonData one in promotionListItems)
                {
                    TileData model = new TileData();
                    model.extra_app_id = one["appId"]?.ToString();
                    model.promId = one["promId"]?.ToString();
                    model.thumbnail = one["thumbnail"]?.ToString();
                    model.description = one["description"]?.ToString();
                    model.bigImage = one["bigImage"]?.ToString();
                    model.title = one["title"]?.ToString();
                    model.startDate = one["startDate"]?.ToString();
                    model.endDate = one["endDate"]?.ToString();
                    model.content_detail.row_title = benefitForYouCategroy?.sectionTitle0;
                    // A blank limitAge, or a blank appId, falls back to an age of "18". A value
                    // from the server is used only when both fields are present.
                    if (string.IsNullOrWhiteSpace(one["limitAge"]?.ToString()) ||
                        string.IsNullOrWhiteSpace(one["appId"]?.ToString()))
                    {
                        model.limitedAge = "18";
                    }
                    else
                    {
                        model.limitedAge = one["limitAge"].ToString();
                    }

                    // Tiles flagged here are also rejected by the same check in IsPromotionValid,
                    // so an age-locked tile never reaches sectionData0.
                    if (BrazilLockManager.Instance.IsNeedAgeLock(model.limitedAge ))
                    {
                        model.is_agelock = true;
                    }
                    // The id embeds promId. For example, promId "p1" gives "BENEFIT_FOR_YOU-0-p1",
                    // and a null promId gives "BENEFIT_FOR_YOU-0-".
                    model.InstanceID = "BENEFIT_FOR_YOU-0-" + model.promId;
                    model.type = "VPATPromotionTile";

                    AppsCommonLogger.Error("add promotiontile " + model.InstanceID + " to promotionDataList");
                    promotionServerDataList.Add(model);
                }
            }
            catch (global::System.Exception e)
            {
                // An exception partway through the loop keeps the tiles already added and drops
                // the rest.
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }
        // 过滤有效prom，保存到benefitForYouCategroy.sectionData0
        private void AddPromotionToBenefitList()
        {
            AppsCommonLogger.Error("");
            // Rebuilt from promotionServerDataList on every call, keeping the server order. That
            // order decides the rotation in GetNextPromotion.
            promotionValidDataList.Clear();
            foreach (var data in promotionServerDataList)
            {
                // 判断每项是否年龄受限，过期，已使用，无效数据则去掉

                if (IsPromotionValid(data))
                {
                    promotionValidDataList.Add(data);
                }
                else
                {
                    AppsCommonLogger.Error(data.promId + " is invalid");
                }
            }
            AppsCommonLogger.Error("promotionValidDataList.Count: " + promotionValidDataList.Count);
            // 获取当前保存的优惠券信息
            GetNextPromotionCollection();
            // nextPromotionCollection is created with the instance and is only ever cleared, so
            // this branch always runs. With no valid tiles, it empties sectionData0 and stores an
            // empty id list.
            if (nextPromotionCollection != null)
            {
                List<string> promIdList = new List<string>();
                benefitForYouCategroy.sectionData0.Clear();
                int index = 0;
                foreach (var data in nextPromotionCollection)
                {
                    // Positions are 1-based: the first tile gets "1" and the second gets "2".
                    index++;
                    promIdList.Add(data.promId);
                    // 设置当前item 的position置
                    data.content_detail.content_position = index.ToString();
                    AppsCommonLogger.Error("add prom " + data.promId + " to benefitForYouCategroy.sectionData0");
                    benefitForYouCategroy.sectionData0.Add(data);
                }
                // 将用到的优惠券id先保存下来
                string promIdListjson = JsonMapper.ToJson(promIdList);
                AppsCommonLogger.Error("promIdListjson = " + promIdListjson);
                AppsTabLocalStorage.Instance.SetItem("currentPromotionIdList", promIdListjson);
            }
        }
        /// <summary>
        /// Id是否有效，本地文件确认是否已经产生订单
        /// </summary>
        public bool IsPromotionValid(TileData tileData)
        {
            AppsCommonLogger.Error("");
            if (tileData == null)
            {
                return false;
            }
            // Starts false, so any exception thrown by the three checks makes the tile count as
            // invalid.
            bool isValid = false;
            try
            {
                // 年龄受限和过期和已使用，则需要排除掉

                // 1. 年龄受限或者已购买的同样不能显示
                if (BrazilLockManager.Instance.IsNeedAgeLock(tileData.limitedAge) || isExpired(tileData) || isUsed(tileData))
                {
                    AppsCommonLogger.Error("current conpon is inValid");
                }
                else
                {
                    isValid = true;
                    AppsCommonLogger.Error("current conpon is Valid");
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return isValid;
        }

        /// <summary>
        /// 是否已过期
        /// </summary>
        public bool isExpired(TileData tileData)
        {
            bool isInfoExpired = false;
            try
            {
                // A null endDate means the tile never expires. A string that does not match the
                // exact format throws inside the try, so the tile is treated as not expired.
                if (tileData.endDate != null)
                {
                    //time format: yyyy-MM-dd HH:mm:ss  2016-09-29 13:10:11
                    DateTime serverDT = DateTime.ParseExact(tileData.endDate, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    // Formats the local time and parses it back, which drops fractions of a
                    // second. The strict comparison below keeps a tile whose end time equals the
                    // current second.
                    DateTime nowDT = Convert.ToDateTime(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), CultureInfo.InvariantCulture);
                    AppsCommonLogger.Error("nowDT : " + nowDT.ToString());
                    if (serverDT < nowDT)
                    {
                        AppsCommonLogger.Error("current conpon is expired, it will not display out.");
                        isInfoExpired = true;
                    }
                    else
                    {
                        AppsCommonLogger.Error("current conpon is not expired");
                    }
                }
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
            return isInfoExpired;
        }

        public bool isUsed(TileData tileData)
        {
            // 读取优惠券文件
            GetPromFileData();
            bool bUsed = false;
            var id = tileData?.promId;
            AppsCommonLogger.Error("promId = " + id);
            // A null tile or a null promId counts as not used. The same applies to an id missing
            // from the file.
            if (id != null)
            {
                if (promFileDataDic.ContainsKey(id))
                {
                    promFileDataDic.TryGetValue(id, out bUsed);
                }
                else
                {
                    AppsCommonLogger.Error("prom is not in the promotionApp share file");
                };
            }
            AppsCommonLogger.Error("bUsed = " + bUsed);
            // 若在文件里，判断该id的assigned为true的情况
            return bUsed;
        }
        /// <summary>
        /// 获取当前的优惠券ID
        /// </summary>
        private string GetLastcachePromId()
        {
            try
            {
                // Reads the id list saved by AddPromotionToBenefitList. A missing or empty value
                // returns null, which makes the rotation start at the head of the list.
                string cachePromIdListStr = (string) AppsTabLocalStorage.Instance.GetItem("currentPromotionIdList");
                AppsCommonLogger.Error("cachePromIdListStr : " + cachePromIdListStr);
                if (string.IsNullOrEmpty(cachePromIdListStr))
                    return null;
                JsonData jarr = JsonMapper.ToObject(cachePromIdListStr);
                if(jarr != null && jarr.IsArray)
                {
                    int count = jarr.Count;
                    // 如果缓存有数据，则返回缓存最后一个位置的数据
                    if (count > 0)
                    {
                        // Only the last id matters. For example, a saved ["B","C"] returns "C".
                        return jarr[count - 1]?.ToString();
                    }
                }
                return null;
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
                // Unparseable stored data is handled like an empty cache, so the rotation restarts
                // at the head.
                return null;
            }
        }
        /// <summary>
        /// 获取下一个优惠券集合（基于缓存ID往后轮询）
        /// </summary>
        private void GetNextPromotionCollection()
        {
            AppsCommonLogger.Error("");
            nextPromotionCollection?.Clear();
            if (promotionValidDataList.Count == 0)
            {
                // With no valid tiles, this writes an empty "currentPromotionId" and returns with
                // nextPromotionCollection empty.
                AppsTabLocalStorage.Instance.SetItem("currentPromotionId", "");
                return;
            }
            try
            {
                // 读取已存储的当前优惠券ID（没有时为null）
                string lastcachePromId = GetLastcachePromId();
                AppsCommonLogger.Error("lastcachePromId = " + lastcachePromId);
                // Example with valid tiles [A,B,C] and a saved last id "C": the first tile wraps
                // to A and the second is B, so ["A","B"] is saved and the next rebuild shows C and
                // A.
                TileData firstPromotion = GetNextPromotion(lastcachePromId);
                if (firstPromotion != null)
                {
                    // 1条
                    nextPromotionCollection?.Add(firstPromotion);
                    TileData secondPromotion = GetNextPromotion(firstPromotion.promId);
                    // 取第二个优惠券，如果与第一个相同则不显示
                    if (secondPromotion != null && firstPromotion.promId != secondPromotion.promId)
                    {
                        // 2条
                        nextPromotionCollection?.Add(secondPromotion);
                    }
                }
                AppsCommonLogger.Error("nextPromotionCollection.Count: " + nextPromotionCollection?.Count);
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception = " + e.Message);
            }
        }
        /// <summary>
        /// 返回与参数对应的下一个优惠券数据
        /// </summary>
        private TileData GetNextPromotion(string lastcachePromId)
        {
            AppsCommonLogger.Error("");
            TileData nextPromotionModel = null;
            if (promotionValidDataList.Count > 0)
            {
                try
                {
                    AppsCommonLogger.Error("cachePromotionId : " + lastcachePromId);

                    // A null or empty id selects the first valid tile.
                    if (string.IsNullOrEmpty(lastcachePromId))
                    {
                        nextPromotionModel = promotionValidDataList[0];
                    }
                    else
                    {
                        // 根据lastcachePromId查找index，找到index+1下一条数据
                        int index = 0;
                        foreach (var promotionModel in promotionValidDataList)
                        {
                            AppsCommonLogger.Error("index : " + index);

                            if (lastcachePromId == promotionModel.promId)
                            {
                                // The modulo wraps the last tile back to index 0. For example,
                                // with 3 tiles a match at index 2 gives (2+1)%3 = 0.
                                int nextIndex = (index + 1) % promotionValidDataList.Count;
                                nextPromotionModel = promotionValidDataList[nextIndex];
                                AppsCommonLogger.Error("nextPromotionModel?.PromId : " + nextPromotionModel?.promId);
                                break;
                            }
                            index++;
                        }      
                        // 如果不在当前的轮询promotionValidDataList，则取列表最前面的一个
                        if (nextPromotionModel == null)
                        {
                            AppsCommonLogger.Error("cacheProm is not in promotionValidDataList, return head of promlist");
                            nextPromotionModel = promotionValidDataList[0];
                        }  
                    }
                    AppsCommonLogger.Error("nextPromotionModel?.PromId : " + nextPromotionModel?.promId);
                }
                catch (global::System.Exception e)
                {
                    AppsCommonLogger.Error("Exception = " + e.Message);
                }
            }
            return nextPromotionModel;
        }

        /// <summary>
        /// Re-filters the already parsed promotionServerDataList without parsing
        /// promotionServerData again, then notifies listeners. Because the saved id list moves
        /// forward, each call shows the next pair.
        /// </summary>
        public void UpdateBenefitForYouList()
        {
            AppsCommonLogger.Error("");
            try
            {
                AppsCommonLogger.Error("start");
                // 重新筛选benefitForYouCategroy.sectionData0 中的优惠券
                AddPromotionToBenefitList();
                // 通知前端刷新
                OnPromotionDataChangedEvent?.Invoke();
                AppsCommonLogger.Error("end");
            }
            catch (global::System.Exception e)
            {
                AppsCommonLogger.Error("Exception e = " + e.Message);
            }
        }

        /// <summary>
        /// 读取优惠券使用情况
        /// </summary>
        private void GetPromFileData()
        {
            AppsCommonLogger.Error("cachePath: " + PROMOTION_PATH);
            // Cleared before reading, so a missing or unreadable file leaves no promotion marked
            // as used.
            promFileDataDic.Clear();
            try
            {
                // 存在时读文件，结构为{"pageInfo":{"pageKey":"1"},"data":[{"assigned":false,"promotionId":"prom153467300"}]}
                if (File.Exists(PROMOTION_PATH))
                {
                    AppsCommonLogger.Error(PROMOTION_PATH + " exists");
                }
                else
                {
                    AppsCommonLogger.Error(PROMOTION_PATH + " not exists");
                    return;
                }
                //Read Cache
                AppsCommonLogger.Error("Read File Start");
                // FileShare.ReadWrite lets the file be opened even while another process holds it
                // open for writing.
                StreamReader reader = new StreamReader(File.Open(PROMOTION_PATH, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
                // Only the first line is read, so the whole JSON document has to sit on one line.
                string localJson = reader.ReadLine();
                AppsCommonFunction.Instance.PrintfWholeStr("localJson : ", localJson);
                reader.Dispose();
                AppsCommonLogger.Error("Read File End");
                if (!string.IsNullOrWhiteSpace(localJson))
                {
                    // localJson is already known to be non-blank here, so the string itself is
                    // always passed.
                    JsonData jData = JsonMapper.ToObject(localJson != null ? localJson.ToString() : null);
                    if (jData != null && jData["data"] != null)
                    {
                        foreach (JsonData one in jData["data"])
                        {
                            var pid = one["promotionId"]?.ToString();
                            // Entries with no promotionId are skipped.
                            if (!string.IsNullOrEmpty(pid))
                            {
                                bool bUsed = (bool)one["assigned"];
                                // A repeated promotionId makes Add throw an ArgumentException. It
                                // is not an IOException, so it leaves this method and is caught in
                                // IsPromotionValid, which then marks that tile invalid.
                                promFileDataDic.Add(pid, bUsed);
                            }
                        }
                    }
                }
                AppsCommonLogger.Error("promFileDataDic count = " + promFileDataDic.Count);
            }
            catch (IOException e)
            {
                // Only IOException is caught here. JSON parse and cast errors go up to the caller.
                AppsCommonLogger.Error("ReadCache exception = " + e.Message);
            }
        }
    }
}
