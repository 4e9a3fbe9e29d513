/*
 * Keeps a stored, newest-first list of items the user picked from search results, plus three
 * on/off switches (all, apps, contents), in one storage entry under "recent_search_selection". The
 * single static instance loads that entry once when it is constructed. Every change to items or
 * switches rewrites the whole entry through WriteData, which stores at most MAX_DATA_COUNT rows.
 * Each row is a JSON object with search_id, title, thumbnail, rawData and type.
 * GetRecentSearchSelectionDataList turns rows into view models by the type inside rawData, and
 * adding an item or turning a switch off raises the recent-selection view update event.
 */
using System.Collections.Generic;
using Tizen.TV.Service.Flux.SAF;
using TextResources = SearchTextResources.TextResources;

namespace Tizen.TV.Service.CommonSearch
{
public class RecentSearchSelectionCollection : DataCollectionBase
{
    /// <summary>
    /// The one shared instance; it is built by the static field initializer, and its constructor
    /// loads stored data, so there is nothing to call before using it.
    /// </summary>
    public static RecentSearchSelectionCollection Instance {
        get {
            return instance;
        }
    }

    private RecentSearchSelectionCollection() {
        SearchLogger.Log("");
        ReadRecentSearchData();
    }

    /// <summary>
    /// Loads the switches and rows from storage into memory. Rows for programs that are now only
    /// ONE_CHANNEL or have availableType 0 are skipped, and the trimmed list is written back. Any
    /// exception is logged and swallowed, which keeps the rows and switches read so far.
    /// </summary>
    private void ReadRecentSearchData()
    {
        SearchLogger.Log("-----start");
        try {
            string data = SearchStorage.Instance.GetItem("recent_search_selection");
            SearchLogger.Log("recent_search_selection read out : " + data);
            // An empty entry means nothing has been saved yet, so all three switches default to on
            // and the list stays empty.
            if (data == "")
            {
                enableSaveRecentSearchSelection = true;
                enableSaveRecentSearchSelectionApps = true;
                enableSaveRecentSearchSelectionContents = true;
                return;
            }

            SafeJson rootObj = SafeJson.Parse(JsonHelper.ParseJson(data));
            // bool.TryParse yields false when it cannot parse, so a missing or unreadable switch
            // loads as off rather than on.
            bool.TryParse(((string)rootObj["state"]), out enableSaveRecentSearchSelection);
            bool.TryParse(((string)rootObj["stateApps"]), out enableSaveRecentSearchSelectionApps);
            bool.TryParse(((string)rootObj["stateContents"]), out enableSaveRecentSearchSelectionContents);
            // WriteData stores "items" as a JSON text string inside the root object rather than as
            // a nested array, so it has to be parsed a second time here.
            LitJson.JsonData jarr = JsonHelper.ParseJson((string)rootObj["items"]);
            if (!jarr.IsArray || jarr.Count <= 0)
            {
                SearchLogger.Log("no recent_search_selection in file");
                return;
            }

            // Guards against appending the stored rows a second time if the list already holds
            // data.
            if (recentSearchSelectionDataArray.Count > 0)
            {
                SearchLogger.Log("has read recent_search_selection before, not need read again");
                return;
            }

            bool needUpdate = false;

            foreach(LitJson.JsonData jrow in jarr)
            {
                SafeJsonElement rawData = SafeJsonElement.Parse(jrow["rawData"].ToString());

                if (rawData["type"].ToString() == "umd_movie"
                       || rawData["type"].ToString() == "umd_show")
                {
                    ProgramModel programModel = new ProgramModel(rawData);
                    // These program rows are dropped instead of shown. needUpdate makes sure the
                    // stored copy loses them too, and Clear is called on the model that was built
                    // only for this check.
                    if (programModel.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL
                        || (int)programModel.availableType == 0)
                    {
                        // no more this type of data in recentSelection, update recentSelection here
                        needUpdate = true;
                        // unregist before continue;
                        programModel.Clear();
                        continue;
                    }
                }

                recentSearchSelectionDataArray.Add(jrow);
                // When the cache hands back the thumbnail URL itself instead of a different path,
                // the thumbnail is registered with AddImage so that it gets cached.
                if (RecentSelectionImageCache.Instance.GetCachedImagePath(jrow["thumbnail"].ToString()) == jrow["thumbnail"].ToString())
                {
                    RecentSelectionImageCache.Instance.AddImage(jrow["thumbnail"].ToString(), true);
                }
                SearchLogger.Log("recent title: " + jrow["title"].ToString());
                SearchLogger.Log("recent thumbnail: " + jrow["thumbnail"].ToString());
                SearchLogger.Log("recent rawData: " + jrow["rawData"].ToString());
            }

            // Writing back only when rows were dropped avoids a storage write on every normal
            // start.
            if (needUpdate)
            {
                WriteData();
            }
        }
        catch (global::System.Exception e)
        {
            SearchLogger.Log("Catch Exception : " + e);
            return;
        }

        SearchLogger.Log("-----end, recentSearchSelectionDataArray.count = " + recentSearchSelectionDataArray.Count);
    }

    /// <summary>
    /// Serializes the first MAX_DATA_COUNT rows (the newest, because inserts go to index 0) and the
    /// three switches into one JSON string and stores it. For example, with 25 rows in memory only
    /// rows 0 to 19 are saved; the other 5 stay in memory until the next load. With no rows,
    /// "items" is saved as an empty string.
    /// </summary>
    private void WriteData()
    {
        SearchLogger.Log("");

        string writeData = "";
        string jsonItems = "";
        if (recentSearchSelectionDataArray.Count > 0)
        {
            LitJson.JsonData jsonData = new LitJson.JsonData();
            jsonData.SetJsonType(LitJson.JsonType.Array);

            int iter_count =  ( recentSearchSelectionDataArray.Count > MAX_DATA_COUNT )? MAX_DATA_COUNT : recentSearchSelectionDataArray.Count;

            for (int i = 0; i < iter_count; i++)
            {
                jsonData.Add(recentSearchSelectionDataArray[i]);
            }
            jsonItems = JsonHelper.Convert2Json(jsonData);
        }
        // The switches are stored as JSON booleans and the items as the already-serialized array
        // text. ReadRecentSearchData depends on this shape when it parses items twice.
        writeData = JsonHelper.Convert2Json(new LitJson.JsonData {
                                                    ["state"] = enableSaveRecentSearchSelection,
                                                    ["stateApps"] = enableSaveRecentSearchSelectionApps,
                                                    ["stateContents"] = enableSaveRecentSearchSelectionContents,
                                                    ["items"] = jsonItems
                                                });
        SearchLogger.Log("storage set item");
        SearchStorage.Instance.SetItem("recent_search_selection", writeData);
    }


    /// <summary>
    /// Returns 0 when the master switch is off, otherwise the row count capped at MAX_DATA_COUNT;
    /// for example, 25 rows gives 20. Rows whose type gets no model in
    /// GetRecentSearchSelectionDataList are still counted here.
    /// </summary>
    public int GetRecentSearchDataCount()
    {
        if(!enableSaveRecentSearchSelection)
        {
            return 0;
        }
        else if( recentSearchSelectionDataArray.Count <= MAX_DATA_COUNT )
        {
            return recentSearchSelectionDataArray.Count;
        }
        else
        {
            return MAX_DATA_COUNT;
        }
    }

    /// <summary>
    /// Builds view models for up to MAX_DATA_COUNT rows and appends a clear-all button. The cap is
    /// applied before rows with unsupported types are skipped, so fewer than 20 models may result.
    /// The same showDataList object is cleared and returned on every call, so a list a caller keeps
    /// will change on the next call. When the switch is off or there are no rows, it returns empty
    /// with no button.
    /// </summary>
    public List <global::System.Object > GetRecentSearchSelectionDataList()
    {
        SearchLogger.Log("");
        showDataList.Clear();

        int length = ( recentSearchSelectionDataArray.Count > MAX_DATA_COUNT )? MAX_DATA_COUNT : recentSearchSelectionDataArray.Count;
        if(!enableSaveRecentSearchSelection || length == 0)
        {
            return showDataList;
        }

        for (int i = 0; i < length; i++)
        {
            SearchLogger.Log("----- : " + recentSearchSelectionDataArray[i]?.ToString());
            SearchLogger.Log("----- : " + recentSearchSelectionDataArray[i]["rawData"].ToString());
            SafeJsonElement rawData = SafeJsonElement.Parse(recentSearchSelectionDataArray[i]["rawData"].ToString());
            SearchLogger.Log("----- : " + rawData.ToPrettyJsonString());
            string dataType = (string)rawData["type"];
            SearchLogger.Log("-----type : " + dataType);

            BaseModel model = null;

            switch (dataType)
            {
                case "show":
                case "movie":
                case "season":
                case "episode":
                    // A content row becomes a UgModel only through its providers. View type 10007
                    // is used when providers_summary lists more than one app, and 10006 when there
                    // is exactly one provider of type "OTT". Any other case gives no model, and
                    // the row is not shown.
                    if (rawData["providers"] != null && rawData["providers"].IsArray)
                    {
                        if ( rawData["providers_summary"]["list_of_apps"].Count > 1 )
                        {
                            // more tpye
                            model = new UgModel(rawData, 10007, "");
                        }
                        else if (rawData["providers"].Count == 1 && (string)rawData["providers"][0]["type"] == "OTT")
                        {
                            // one type
                            model = new UgModel(rawData, 10006, "");
                        }
                    }
                    break;
                case "umd_movie":
                case "umd_show":
                    // get program model
                    model = new RecentProgramModel(rawData);
                    break;
                case "app":
                    model = new RecentAppsModel(rawData);
                    break;
                case "art":
                case "ambient":
                    model = new RecentLifeStyleModel(rawData);
                    break;
                case "game_hub":
                    model = new RecentGameModel(rawData);
                    break;
            }

            if (model != null)
            {
                // only show support type in Recent Selection.
                showDataList.Add(model);
            }
        }

        // add clear button;
        SearchOptionModel buttonData = new SearchOptionModel();
        // The clear-all button is only added when at least one row was examined, and it is always
        // the last entry.
        buttonData.viewType = 20001;
        buttonData.text = TextResources.Resources.TV_SID_SEARCH_CDAUG_CLEAR_ALL;
        buttonData.imageUrl = TVStatusGetter.Instance.IsLicenseModel()? ResourceManager.ICON_DELETE_RECENT_KEYWORD_720P : ResourceManager.ICON_DELETE_RECENT_KEYWORD;
        buttonData.name = "deleteRsButton";
        SearchLogger.Log("Add Button: " + buttonData.name);
        showDataList.Add(buttonData);

        return showDataList;
    }

    /// <summary>
    /// Rejects programs that are available only as ONE_CHANNEL, matching the filter applied at
    /// load. A UgModel is keyed by "c_" plus its contentID (contentID "123" gives "c_123"); any
    /// other model uses its own search_id.
    /// </summary>
    public void AddItem(BaseModel model)
    {
        SearchLogger.Log("");
        ProgramModel progModel = model as ProgramModel;
        if(progModel != null && progModel.availableType == CommonDefine.ProgramAvailableType.ONE_CHANNEL)
        {
            SearchLogger.Log("Item " + progModel.title + " available type is " + progModel.availableType + " won't be add!");
            return;
        }

        UgModel ugModel = model as UgModel;

        if( ugModel != null )
        {
            AddItem("c_" + ugModel.contentID, model.type, model.title, model.imagePath, (string)model.rawData);
        }
        else
        {
            AddItem(model.search_id, model.type, model.title, model.imagePath, (string)model.rawData);
        }
    }

    /// <summary>
    /// Stores a row only when its switches allow it and its type is one of the six supported kinds;
    /// it returns silently otherwise. An existing row with the same key is removed before the new
    /// one goes to the front, so picking an item again moves it to the top instead of duplicating
    /// it.
    /// </summary>
    private void AddItem(string search_id, string type, string title, string thumbnail, string itemData)
    {
        SearchLogger.Log("");
        if(!enableSaveRecentSearchSelection)
        {
            SearchLogger.Log("enableSaveRecentSearchSelection == false,  return !!!! ");
            return;
        }

        if(!enableSaveRecentSearchSelectionApps && type == "app")
        {
            SearchLogger.Log("enableSaveRecentSearchSelectionApps == false && item type is app,  return !!!! ");
            return;
        }

        // These five types are the "contents" category; ClearContentsData removes the same set.
        if(!enableSaveRecentSearchSelectionContents)
        {
            if( type == "umd_movie" ||
                type == "umd_show"  ||
                type == "art" ||
                type == "ambient" ||
                type == "game_hub"
            )
            {
                SearchLogger.Log("enableSaveRecentSearchSelectionContents == false && item type is content,  return !!!! ");
                return;
            }
        }

        if( type != "umd_movie"
          && type != "umd_show"
          && type != "app"
          && type != "art"
          && type != "ambient"
          && type != "game_hub")
        {
            return;
        }

        // Rows saved without a search_id are matched by title instead. The loop stops right after
        // the first Remove, because continuing a foreach over a list that has just changed would
        // throw.
        foreach(LitJson.JsonData item in recentSearchSelectionDataArray)
        {
            SearchLogger.Log("search_id = " + item["search_id"]?.ToString() + ", title = " + item["title"].ToString());
            if((item["search_id"] == null && title == item["title"].ToString())
                || (item["search_id"] != null && search_id == item["search_id"].ToString()))
            {
                recentSearchSelectionDataArray.Remove(item);
                break;
            }
        }

        SearchLogger.Log("Recent Item Added - rawData: " + itemData);

        try
        {
            LitJson.JsonData addNewData = new LitJson.JsonData();
            addNewData["search_id"] = search_id;
            addNewData["title"] = title;
            addNewData["thumbnail"] = thumbnail;
            addNewData["rawData"] = itemData;
            addNewData["type"] = type;

            RecentSelectionImageCache.Instance.AddImage(thumbnail, true);
            // Inserting at index 0 keeps the list newest-first, so the MAX_DATA_COUNT cap in
            // WriteData drops the oldest rows.
            recentSearchSelectionDataArray.Insert(0, addNewData);
            WriteData();

            EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.AddItem);
        }
        catch (global::System.Exception e)
        {
            SearchLogger.Log("Catch Exception : " + e);
        }
    }

    /// <summary>
    /// Removes every row but leaves the switches as they are. No view update event is raised here.
    /// </summary>
    public void ClearAllData()
    {
        SearchLogger.Log("");
        recentSearchSelectionDataArray.Clear();
        WriteData();
    }

    public void ClearAppsData()
    {
        SearchLogger.Log("");
        // The loop runs backwards so that RemoveAt does not shift rows that have not been checked
        // yet.
        for(int i = recentSearchSelectionDataArray.Count - 1; i > -1; i--)
        {
            SearchLogger.Log("search_id = " + recentSearchSelectionDataArray[i]["search_id"]?.ToString() + ", type = " + recentSearchSelectionDataArray[i]["type"].ToString() + ", title = " + recentSearchSelectionDataArray[i]["title"].ToString());
            if(recentSearchSelectionDataArray[i]["type"].ToString() == "app")
            {
                recentSearchSelectionDataArray.RemoveAt(i);
            }
        }
        SearchLogger.Log("recentSearchSelectionDataArray.Count: " + recentSearchSelectionDataArray.Count);
        WriteData();
    }

    public void ClearContentsData()
    {
        SearchLogger.Log("");

        // This also runs backwards, for the same reason as in ClearAppsData.
        for(int i = recentSearchSelectionDataArray.Count - 1; i > -1; i--)
        {
            string type = recentSearchSelectionDataArray[i]["type"].ToString();
            SearchLogger.Log("search_id = " + recentSearchSelectionDataArray[i]["search_id"]?.ToString() + ", type = " + type + ", title = " + recentSearchSelectionDataArray[i]["title"].ToString());
            if( type == "umd_movie" ||
                type == "umd_show"  ||
                type == "art" ||
                type == "ambient" ||
                type == "game_hub"
            )
            {
                recentSearchSelectionDataArray.RemoveAt(i);
            }
        }
        SearchLogger.Log("recentSearchSelectionDataArray.Count: " + recentSearchSelectionDataArray.Count);
        WriteData();
    }

    /// <summary>
    /// Turning a switch on changes no rows, so it only saves the flag and raises no view event.
    /// </summary>
    public void EnableSaveRecentSearchSelection()
    {
        SearchLogger.Log("Change Privacy Settings");
        enableSaveRecentSearchSelection = true;
        WriteData();
    }

    public void EnableSaveRecentSearchSelectionApps()
    {
        SearchLogger.Log("Change Privacy Settings");
        enableSaveRecentSearchSelectionApps = true;
        WriteData();
    }

    public void EnableSaveRecentSearchSelectionContents()
    {
        SearchLogger.Log("Change Privacy Settings");
        enableSaveRecentSearchSelectionContents = true;
        WriteData();
    }

    /// <summary>
    /// Turning the master switch off also removes and saves every row. The view is then told to
    /// refresh with a Delete change.
    /// </summary>
    public void DisableSaveRecentSearchSelection()
    {
        SearchLogger.Log("Change Privacy Settings");
        enableSaveRecentSearchSelection = false;
        recentSearchSelectionDataArray.Clear();
        WriteData();
        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.Delete);
    }

    /// <summary>
    /// Only rows of type "app" are removed; ClearAppsData saves the change before the view event is
    /// raised.
    /// </summary>
    public void DisableSaveRecentSearchSelectionApps()
    {
        SearchLogger.Log("Change Privacy Settings");
        enableSaveRecentSearchSelectionApps = false;
        ClearAppsData();
        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.Delete);
    }

    /// <summary>
    /// Only the five content types are removed; ClearContentsData saves the change before the
    /// event.
    /// </summary>
    public void DisableSaveRecentSearchSelectionContents()
    {
        SearchLogger.Log("Change Privacy Settings");
        enableSaveRecentSearchSelectionContents = false;
        ClearContentsData();
        EventMediator.Trigger(CommonDefine.Event.COMMONSEARCH_UPDATE_RENCENT_SELECTION_VIEW, CommonDefine.HistoryChangeType.Delete);
    }

    public bool GetRecentSearchSelectionSate()
    {
        return enableSaveRecentSearchSelection;
    }
    public bool GetRecentSearchSelectionApps()
    {
        return enableSaveRecentSearchSelectionApps;
    }
    public bool GetRecentSearchSelectionContents()
    {
        return enableSaveRecentSearchSelectionContents;
    }

    /// <summary>
    /// The master switch: when it is off, nothing is added, counted or shown, whatever the other
    /// two switches say.
    /// </summary>
    private bool enableSaveRecentSearchSelection;
    private bool enableSaveRecentSearchSelectionApps;
    private bool enableSaveRecentSearchSelectionContents;
    /// <summary>
    /// Caps both the rows saved and the rows shown, but not the in-memory list.
    /// </summary>
    private const int MAX_DATA_COUNT = 20;
    private List < LitJson.JsonData > recentSearchSelectionDataArray = new List < LitJson.JsonData > ();
    /// <summary>
    /// This list is reused as the return value of GetRecentSearchSelectionDataList.
    /// </summary>
    private List < global::System.Object > showDataList = new List < global::System.Object > ();
    private static readonly RecentSearchSelectionCollection instance = new RecentSearchSelectionCollection();
}
}
