/*
 * Puts two horizontal lists (the app's screenshots and its related apps) into a scroll view owned
 * by the caller, and fills them from the DetailView view model. RenderView creates both lists,
 * adds them, subscribes to related-app clicks and then calls ShowView. ShowView can run again to
 * refill both lists for another app. Choosing a related app asks the router for a new DetailView
 * page. The request records this app and the focused item as the current page's state. DestroyView
 * unsubscribes, disposes both lists and drops the scroll view reference.
 */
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
        /// <summary>
        /// Set by ShowView. OnRelatedAppClick copies it into the current page's AppsViewInfo when
        /// navigating away.
        /// </summary>
        private string shownAppId;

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
            // The only subscription. DestroyView removes it before it disposes the list.
            DetailList.ItemClickEvent += OnRelatedAppClick;
            ShowView(appId);
        }

        /// <summary>A related app chosen opens its own detail page over this one (Back returns here).</summary>
        private void OnRelatedAppClick(object sender, ListBase.ItemClickEventArgs e)
        {
            // The item is looked up by group and item index in the list's bridge. A missing
            // bridge, an item that is not a RelatedApps, or an app with an empty id ends the
            // handler without navigating.
            var app = (DetailList?.GetBridge() as ListHBridge)?.GetData(e.GroupIndex, e.ItemIndex) as RelatedApps;
            if (app == null || string.IsNullOrEmpty(app.id))
            {
                return;
            }
            AppsLogger.Log("related app = " + app.id);
            var viewInfo = new Tizen.TV.Service.Flux.SAF.ViewInfo();
            // Records the page being left: this app, the related list as the focus widget, and the
            // clicked item's group and item index.
            viewInfo.currentViewInfo.Parameter = new AppsViewInfo { AppID = shownAppId, FocusWidget = DetailList, FocusWidgetGroupIndex = e.GroupIndex, FocusWidgetItemIndex = e.ItemIndex };
            viewInfo.currentViewInfo.focusWidgetID = DetailList.Name;
            // The new page is a DetailView for the chosen app, placed under the root parent.
            viewInfo.navigateViewInfo.ParentView = CommonFunctions.GetRootParent();
            viewInfo.navigateViewInfo.Parameter = new AppsViewInfo { AppID = app.id };
            viewInfo.navigateViewInfo.ViewID = "DetailView";
            Tizen.TV.Service.Flux.SAF.Router.GetInstance().Navigate("DetailView", viewInfo);
        }

        /// <summary>Fills the lists from the app's detail data.</summary>
        public void ShowView(string appId)
        {
            shownAppId = appId;
            var detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appId) as DetailViewModel;
            DetailModel model = detailViewModel?.model;
            var screenshots = new List<object>();
            // Up to four screenshot URLs are taken in order, and null or empty ones are skipped.
            // For example, with only screenshot1 and screenshot3 set, the list holds two items in
            // that order. With no model the list is empty.
            foreach (string url in new[] { model?.screenshot1, model?.screenshot2, model?.screenshot3, model?.screenshot4 })
            {
                if (!string.IsNullOrEmpty(url))
                {
                    screenshots.Add(url);
                }
            }
            var related = new List<object>();
            // Related apps are copied in their model order. A null list, or no model, leaves the
            // group empty.
            if (model?.relatedApps != null)
            {
                foreach (RelatedApps app in model.relatedApps)
                {
                    related.Add(app);
                }
            }
            if (ScreenshotList != null)
            {
                // Each list gets exactly one group. The screenshot list gets an empty title and 0
                // as the second argument. The related list gets the localized "related apps" text
                // and 1.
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
            // DetailList is null if RenderView never ran or DestroyView already ran, so the
            // unsubscribe is guarded.
            if (DetailList != null)
            {
                DetailList.ItemClickEvent -= OnRelatedAppClick;
            }
            CommonFunctions.ComponentDispose(ScreenshotList);
            ScreenshotList = null;
            CommonFunctions.ComponentDispose(DetailList);
            DetailList = null;
            // The scroll view came from the caller, so it is only released here, never disposed.
            ScrollView = null;
        }
    }
}
