/*
 * Shows one horizontal row of recommended apps on the main screen and handles selection within it.
 * The constructor stores the list name and parent layout. RenderListView builds a ListHEx from the
 * inherited collection, binds it to the recommendation cache collection and adds it to the parent.
 * Both an "Execute" item click and a Return or KP_Enter key release end in DoClickAction. That
 * method fetches the item's model through the list's bridge, logs a KPI click event, then passes
 * the item to CommonOperation.ClickMyAppsItem.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using System.Linq;

namespace Tizen.TV.Service.CommonStore
{
    class MainRecommendationRowView : MainListBaseView
    {
        public MainRecommendationRowView(Layout parent, string listname)
        {
            AppsLogger.Log("RecommendationRow ListName = " + listname);
            ListName = listname;
            parentLayout = parent;
        }

        protected override void RenderListView(string title, int listIndex)
        {
            AppsLogger.Log("list title : " + title);

            // The list must exist before the key and click handlers below are attached, because
            // both handlers read listHView to resolve items.
            listHView = new ListHEx(CommonDefines.LinearType.eLinearMainRecommendationRow, "P_ListH_01");
            listHView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            listHView.UnitSizeHeight = OSDDefines.MAIN_RECOMMENDATION_ROW_LIST_H;
            listHView.Name = ListName;
            // Reads the inherited collection, which must be non-null here and at the item count
            // below; an empty collection leaves DataList null.
            listHView.DataList = CreateDataList(collection);
            listHView.CreateBridge(title, listIndex, ListName);
            listHView.BindCollection(RecommendationRowDataManager.Instance.RecommendationRowCacheDataCollection);
            listHView.KeyEvent += OnKeyPressed;
            listHView.ItemClickEvent += OnListItemClickEvent;
            parentLayout.Add(listHView);
            listHView.UpdateLayout();
            ListItemCount = collection.Count.ToString();
            AppsLogger.Log("ListItemCount : " + ListItemCount);

            AppsLogger.Log("end");
        }

        /// <summary>
        /// Returns null when the collection is empty. Otherwise it appends one group holding every
        /// item to the inherited dataList and returns it, so all items sit in group 0. Each element
        /// is cast to ListItemModel, so any other type throws.
        /// </summary>
        List<List<object>> CreateDataList(List<object> collection)
        {
            AppsLogger.Log("collection.Count = " + collection.Count);
            if (collection.Count <= 0)
            {
                return null;
            }
            List<object> items = new List<object>();
            foreach (ListItemModel model in collection)
            {
                items.Add(model);
            }
            dataList.Add(items);
            return dataList;
        }

        private void OnListItemClickEvent(object source, ListBase.ItemClickEventArgs e)
        {
            try
            {
                AppsLogger.Log("OnListItemClickEvent type : " + e.Type);
                // Other click types are ignored; exceptions from the click path are logged and
                // swallowed so they do not escape the event.
                if (e.Type == "Execute")
                {
                    AppsLogger.Log("GroupIndex: " + e.GroupIndex + ",ItemIndex: " + e.ItemIndex);
                    DoClickAction(e.GroupIndex, e.ItemIndex);
                } 
            }
            catch (Exception e1)
            {
                AppsLogger.Log("Exception : " + e1.ToString());
            } 
        }

        /// <summary>
        /// Consumes the event only on key release of Return or KP_Enter; presses and all other keys
        /// are reported as unconsumed.
        /// </summary>
        private bool OnKeyPressed(object source, View.KeyEventArgs e)
        {
            bool isEventConsumed = false;
            AppsLogger.Log("e.Key.KeyPressedName = " + e.Key.KeyPressedName);
            if (e.Key.State == Tizen.NUI.Key.StateType.Up)
            {
                if ((e.Key.KeyPressedName == "Return") ||
                   (e.Key.KeyPressedName.Equals("KP_Enter")))
                {
                    OnListItemPressed(source);
                    isEventConsumed = true;
                }
            }
            return isEventConsumed;
        }

        private void OnListItemPressed(object sender)
        {
            try
            {
                AppsLogger.Log("");
                // The item index is checked for -1 here; a negative group index is caught later by
                // DoClickAction.
                listHView.GetFocusedItemIndex(out int recommGroupindex, out int recommItemindex);
                AppsLogger.Log("Focused Index = " + recommItemindex);
                if (recommItemindex == -1)
                {
                    AppsLogger.Log("Focused Index == -1");
                    return;
                }
                DoClickAction(recommGroupindex, recommItemindex);
            }
            catch (Exception ex)
            {
                AppsLogger.Log("Exception = " + ex.Message);
            } 
        }

        void DoClickAction(int recommGroupindex,int recommItemindex)
        {
            AppsLogger.Log("recommGroupindex: " + recommGroupindex + ",recommItemindex:" +
                recommItemindex);
            // Guards against an unfocused or invalid position before the bridge lookup.
            if (recommGroupindex < 0 || recommItemindex < 0)
            {
                AppsLogger.Log("current itemIndex < 0, just return.");
                return;
            }
            var spinGridBridgeInst = listHView.GetBridge() as ListHBridge;
            // A missing bridge or a non-ListItemModel result both give null and stop the action.
            var modelData = spinGridBridgeInst?.GetData(recommGroupindex, recommItemindex) as ListItemModel;
            if (modelData == null)
            {
                AppsLogger.Log("model data is null, just return.");
                return;
            }
            AppsLogger.Log("popular list");
            LitJson.JsonData appLogJSon = new LitJson.JsonData();
            appLogJSon["appid"] = modelData.Id;
            // Logged positions are 1-based: item index 0 is recorded as "1".
            appLogJSon["appposition"] = (recommItemindex + 1).ToString();
            appLogJSon["categoryname"] = categoryItem.title;
            // Uses the inherited listIndex field, not the RenderListView parameter. With listIndex
            // 2, the logged category position is "3" when RecommendedAppsCollection has entries,
            // else "2".
            if (RecommendedAppsCollection.Instance.GetDataList().Count > 0)
            {
                appLogJSon["categoryposition"] = (listIndex + 1).ToString();
            }
            else
            {
                appLogJSon["categoryposition"] = listIndex.ToString();
            }
            AppsKPILogger.AddEventLog("APPLISTCLICK", appLogJSon);
            // The KPI event is logged before the click is handed on.
            CommonOperation.ClickMyAppsItem(listHView, modelData, recommGroupindex, recommItemindex);    
        }
    }
}
