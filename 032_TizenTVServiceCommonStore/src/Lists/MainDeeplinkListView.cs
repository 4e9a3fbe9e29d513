/*
 * Builds a main-page row whose items open content in their app. RenderListView puts the inherited
 * collection into one group of dataList, hands it to a ListHBridge with the deeplink linear type,
 * and listens for item clicks. A click on an installed app launches it at the item's ContentId.
 * Otherwise the click routes to that app's detail page.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A main-page row of deep links: each item opens its app at the item's content.
    /// </summary>
    class MainDeeplinkListView : MainListBaseView
    {
        public MainDeeplinkListView(string listname) : base()
        {
            // Starts from an empty dataList, so the one group added in RenderListView is group 0.
            this.dataList.Clear();
            this.ListName = listname;
        }

        protected override void RenderListView(string title, int listIndex)
        {
            this.listHView = new ListHEx(CommonDefines.LinearType.eLinearMainDeeplink, "P_ListH_01");
            this.listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            this.listHView.UnitSizeHeight = OSDDefines.MAIN_APP_LIST_H;
            this.listHView.Name = this.ListName;

            var items = new List<object>();
            // A null collection gives an empty group, so the row renders with an item count of
            // "0".
            if (collection != null)
            {
                items.AddRange(collection);
            }
            this.dataList.Add(items);
            this.listHView.SetBridge(new ListHBridge(this.dataList, CommonDefines.LinearType.eLinearMainDeeplink, title, listIndex, this.ListName));
            this.ListItemCount = items.Count.ToString();
            this.listHView.ItemClickEvent += OnDeeplinkItemClick;
            parentLayout.Add(listHView);
            this.listHView.UpdateLayout();
        }

        private void OnDeeplinkItemClick(object sender, ItemClickEventArgs e)
        {
            // Only the Execute click type acts; every other type is ignored.
            if (e.Type != "Execute")
            {
                return;
            }
            // If the item is not a ListItemModel, or the position is outside the bridge's data,
            // the result is null and the click is dropped.
            var model = (listHView.GetBridge() as ListHBridge)?.GetData(e.GroupIndex, e.ItemIndex) as ListItemModel;
            if (model == null)
            {
                return;
            }
            // An installed app opens directly at the item's content; an app that is not installed
            // goes to its detail page instead.
            if (WasWrapper.IsInstalledApp(model.Id))
            {
                LaunchWrapper.LaunchApp(model.Id, model.ContentId);
            }
            else
            {
                var info = new Tizen.TV.Service.Flux.SAF.ViewInfo();
                info.navigateViewInfo.ViewID = "DetailView";
                info.navigateViewInfo.Parameter = new AppsViewInfo { AppID = model.Id };
                Tizen.TV.Service.Flux.SAF.Router.GetInstance().Navigate("DetailView", info);
            }
        }
    }
}
