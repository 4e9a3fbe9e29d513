using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The lists under the detail page's description, in its scroll view: the screenshots of the
    /// app and the related apps.
    /// </summary>
    public class DetailListView
    {
        public ScrollView ScrollView { get; private set; }
        public ListHEx ScreenshotList { get; private set; }
        public ListHEx DetailList { get; private set; }

        public DetailListView()
        {
        }

        public void RenderView(ScrollView parent, string appId)
        {
            ScrollView = parent;
            ScreenshotList = new ListHEx(CommonDefines.LinearType.eLinearDetailScreenShot, "P_ListH_01") { Name = "DetailView.ScreenList" };
            DetailList = new ListHEx(CommonDefines.LinearType.eLinearDetail, "P_ListH_01") { Name = "DetailView.ReleatedList" };
            ScrollView?.Add(ScreenshotList);
            ScrollView?.Add(DetailList);
            ShowView(appId);
        }

        /// <summary>Fills the lists from the app's detail data.</summary>
        public void ShowView(string appId)
        {
            var detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appId) as DetailViewModel;
            DetailModel model = detailViewModel?.model;
            var screenshots = new List<object>();
            foreach (string url in new[] { model?.screenshot1, model?.screenshot2, model?.screenshot3, model?.screenshot4 })
            {
                if (!string.IsNullOrEmpty(url))
                {
                    screenshots.Add(url);
                }
            }
            var related = new List<object>();
            if (model?.relatedApps != null)
            {
                foreach (RelatedApps app in model.relatedApps)
                {
                    related.Add(app);
                }
            }
            if (ScreenshotList != null)
            {
                ScreenshotList.DataList = new List<List<object>> { screenshots };
                ScreenshotList.CreateBridge("", 0, ScreenshotList.Name);
                ScreenshotList.Show();
            }
            if (DetailList != null)
            {
                DetailList.DataList = new List<List<object>> { related };
                DetailList.CreateBridge(StoreResources.GetText("TV_SID_RELATED_APPS"), 1, DetailList.Name);
                DetailList.Show();
            }
        }

        public void HideView()
        {
            ScreenshotList?.Hide();
            DetailList?.Hide();
        }

        public void DestroyView()
        {
            CommonFunctions.ComponentDispose(ScreenshotList);
            ScreenshotList = null;
            CommonFunctions.ComponentDispose(DetailList);
            DetailList = null;
            ScrollView = null;
        }
    }
}
