using System.Collections.Generic;
using LitJson;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The apps of one category, fetched page by page from the store server. The first page tells
    /// the group page with EVENT_SHOW_GROUP (or EVENT_SHOW_GROUP_EMPTY when the category has no
    /// apps); each later page comes with EVENT_UPDATE_GROUP and its new items.
    /// </summary>
    public class MainGroupViewModel
    {
        public string CategoryId { get; }

        public List<List<object>> DataList { get; private set; } = new List<List<object>> { new List<object>() };

        public string GroupTitle { get; private set; } = "";
        public int TotalApps { get; private set; }
        public int CurrentPage { get; private set; }
        public int LastPage { get; private set; }
        public bool IsFetching { get; private set; }

        /// <summary>True once the first page arrived.</summary>
        public bool BDataReady { get; private set; }

        private int requestedPage;
        private int perPage;

        public MainGroupViewModel(string categoryId)
        {
            CategoryId = categoryId;
        }

        public void FetchData(string categoryId, int page, int perPageApps)
        {
            if (IsFetching)
            {
                return;
            }
            IsFetching = true;
            requestedPage = page;
            perPage = perPageApps;
            EventMediator.On("EVENT_GROUP_DATA_READY", OnGroupDataReady);
            ServerAPI.GetInstance().GetGroupData(categoryId, page, perPageApps);
        }

        public void CancelFetch()
        {
            if (IsFetching)
            {
                ServerAPI.GetInstance().CancelRequest(CommonDefines.ViewType.eGroupView);
                EventMediator.Remove("EVENT_GROUP_DATA_READY", OnGroupDataReady);
                IsFetching = false;
            }
        }

        private void OnGroupDataReady(object obj)
        {
            EventMediator.Remove("EVENT_GROUP_DATA_READY", OnGroupDataReady);
            IsFetching = false;
            JsonData response = obj as JsonData;
            JsonData category = DetailViewModel.Find(response, "category");
            JsonData apps = DetailViewModel.Find(response, "apps");
            if (category != null && category.IsObject)
            {
                GroupTitle = ListItemCollection.Read(category, "title");
                int.TryParse(ListItemCollection.Read(category, "totalCount"), out int total);
                TotalApps = total;
            }
            List<object> items = ListItemCollection.FromJson(apps).GetDataList();
            CurrentPage = requestedPage;
            LastPage = perPage > 0 ? (TotalApps + perPage - 1) / perPage : CurrentPage;
            if (requestedPage <= 1)
            {
                DataList = new List<List<object>> { items };
                BDataReady = true;
                EventMediator.Trigger(items.Count > 0 ? "EVENT_SHOW_GROUP" : "EVENT_SHOW_GROUP_EMPTY", null);
            }
            else
            {
                // The grid's bridge appends the page to DataList[0], the list it is bound to.
                EventMediator.Trigger("EVENT_UPDATE_GROUP", items);
            }
        }
    }
}
