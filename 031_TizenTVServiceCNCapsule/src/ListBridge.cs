/*
 * Adapts one flat list of model objects to a FLUX list as a single group. The list type, fixed at
 * construction, chooses the item size, the template and the binding. The list asks for counts and
 * sizes, creates views in OnCreateItemView, fills them from SSO, source, reset or IoT models in
 * OnBindItemView, and disposes them in OnDestroyItemView. Each mutator changes mDatas before
 * raising its Notify call, so the list reads the new count when it reacts.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    public class ListBridge : Bridge
    {
        /// <summary>
        /// Backing list for the only group. Item indexes from the view index it directly, and
        /// GetData() hands out this same reference.
        /// </summary>
        private List<object> mDatas;

        public CommonDefine.ListType listType { get; set; }

        public ListBridge(List<object> objects, CommonDefine.ListType listType)
        {
            Logger.Log("objects count = " + (objects?.Count ?? 0));
            this.listType = listType;
            // A null list becomes an empty one, so counts return 0 and the add methods work
            // instead of throwing.
            mDatas = objects ?? new List<object>();
            Logger.Log("listType = " + listType);
        }

        public override UnitSize GetItemSize(int groupIndex, int itemIndex,
            string state)
        {
            // These sizes match the UnitSize given to each template in OnCreateItemView: 60x16 for
            // IoT and 60x10 for every other type.
            return listType == CommonDefine.ListType.IOT ? new UnitSize(60, 16) : new UnitSize(60, 10);
        }

        public void AddData(object data)
        {
            this.mDatas.Add(data);
            this.NotifyDataAdded(0, 1);
        }

        /// <summary>
        /// groupIndex is not used: the items are appended to the single list, and a null datas
        /// throws.
        /// </summary>
        public void AddData(int groupIndex, List<object> datas)
        {
            this.mDatas.AddRange(datas);
            this.NotifyDataAdded(0, datas.Count);
        }

        public object GetData(int index)
        { 
            return this.mDatas[index];
        }

        public List<object> GetData()
        {
            // Returns the live list, not a copy. Changes made through it raise no notification, so
            // callers follow them with ResetData().
            return this.mDatas;
        }

        public void RemoveData(int groupIndex, int fromIndex, int removeNum)
        {
            // Out-of-range requests are ignored silently. With 5 items, fromIndex 2 and removeNum
            // 3 removes items 2 to 4, while fromIndex 3 and removeNum 3 gives 6 > 5 and returns.
            if (fromIndex < 0 || fromIndex + removeNum > this.GetItemCount(groupIndex))
                return;
            this.mDatas.RemoveRange(fromIndex, removeNum);
            this.NotifyDataRemoved(groupIndex, fromIndex, removeNum);
        }

        public void UpdateData(int groupIndex, int index, object data)
        {
            if (index < 0 || index >= this.GetItemCount(groupIndex))
                return;
            this.mDatas[index] = data;
            this.NotifyDataChanged(0, index, 1);
        }

        public void ResetData()
        {
            // Keeps the current list and only tells the view to rebuild, for use after the list
            // was changed through GetData().
            this.NotifyDataReset();
        }

        public void ResetData(List<object> datas)
        {
            // Takes the caller's list by reference, so later changes to it show up here without
            // any notification.
            this.mDatas = datas;
            this.NotifyDataReset();
        }

        public override int GetGroupCount()
        {
            // All items live in one group, so groupIndex arguments never change which items are
            // read.
            return 1;
        }

        public override int GetItemCount(int groupIndex)
        {
            return this.mDatas.Count;
        }

        public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
        {
            // The as-cast yields null for an element that is not a BaseModel. The SSO, SOURCE and
            // RESET branches then skip binding because their type tests fail, while IoT passes the
            // null on.
            BaseModel baseModel = this.mDatas[itemIndex] as BaseModel;
            Logger.Log("itemIndex = " + itemIndex.ToString());
            switch (listType)
            {
                case CommonDefine.ListType.SSO:
                    if (itemView is ListItemView textTileItemView1 && baseModel is SSOModel ssoModel)
                    {
                        textTileItemView1.TextView.MainText = ssoModel.Title;
                        textTileItemView1.TextView.MainImageResourceURL = ssoModel.IconPath;
                        if(textTileItemView1.TextView.GetElement("MainText") != null)
                        {
                            // The title text gets its own fixed width of 40 units instead of the
                            // template's sizing.
                            textTileItemView1.TextView.GetElement("MainText").LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseOwn;
                            ((FluxView)textTileItemView1.TextView.GetElement("MainText")).UnitSizeWidth = 40;
                        }

                        // A checked item shows the check icon in a 3x3 component area. An
                        // unchecked one clears that image, so a view bound again does not keep an
                        // old check mark.
                        if (ssoModel.IsChecked)
                        {
                            textTileItemView1.TextView.ComponentAreaUnitSize = new UnitSize(3,3);
                            if (textTileItemView1.TextView.GetElement("ComponentArea") != null)  // 체크되면 체크 배경이미지 넣음
                            {
                                ((Tizen.NUI.BaseComponents.View)textTileItemView1.TextView.GetElement("ComponentArea")).BackgroundImage = ResourceManager.CHECK_ICON;
                            }
                        }
                        else if (textTileItemView1.TextView.GetElement("ComponentArea") != null)
                        {
                            ((Tizen.NUI.BaseComponents.View)textTileItemView1.TextView.GetElement("ComponentArea")).BackgroundImage = "";
                        }
                        textTileItemView1.TextView.UpdateLayout();
                    }
                    break;
                case CommonDefine.ListType.SOURCE:
                    if (itemView is ListItemView textTileItemView)
                    {
                        if (baseModel is SourceModel sourceModel)
                        {
                            textTileItemView.TextView.MainText = sourceModel.Title;
                            textTileItemView.TextView.SubText1 = sourceModel.SubTitle;
                            textTileItemView.TextView.MainImageResourceURL = sourceModel.IconPath;
                            if (textTileItemView.TextView.GetElement("SubText1") is TextBox subText1)
                            {
                                //데이터 길이에 따라 말줄임 오버플로우 설정
                                subText1.OverflowOption = 4;
                            }
                        }

                        textTileItemView.TextView.UpdateLayout();
                    }
                    break;
                case CommonDefine.ListType.RESET:
                    if (itemView is ListItemView textTileItemView2)
                    {
                        if (baseModel is ResetModel resetModel)
                        {
                            textTileItemView2.TextView.MainText = resetModel.Title;
                            //데이터 길이에 따라 말줄임 오버플로우 설정
                            if (textTileItemView2.TextView.GetElement("MainText") != null)
                            {
                                textTileItemView2.TextView.GetElement("MainText").LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParent;
                            }
                        }

                        textTileItemView2.TextView.UpdateLayout();
                    }
                    break;
                case CommonDefine.ListType.IOT:
                    if (itemView is IOTItemView iotitemView)
                        iotitemView.LoadItem(baseModel);
                    break;
            }
        }

        public override Component OnCreateItemView(string viewType)
        {
            Logger.Log("viewType = " + listType.ToString());
            Component component = null;
            // viewType is not used, because the template comes from listType alone. SSO and SOURCE
            // share one template, and any other type value returns null.
            switch (listType)
            {
                case CommonDefine.ListType.SSO:
                case CommonDefine.ListType.SOURCE:
                    component = new ListItemView("C_TextTileSingleLine_02")
                    {
                        UnitSize = new UnitSize(60, 10),
                        BackgroundImage = ResourceManager.UTTERANCE_BG_N
                    };
                    break;
                case CommonDefine.ListType.RESET:
                    component = new ListItemView("C_TextTileSingleLine_01")
                    {
                        UnitSize = new UnitSize(60, 10),
                        BackgroundImage = ResourceManager.UTTERANCE_BG_N
                    };
                    break;
                case CommonDefine.ListType.IOT:
                    component = new IOTItemView()
                    {
                        UnitSize = new UnitSize(60, 16),
                        BackgroundImage = ResourceManager.UTTERANCE_BG_N
                    };
                    break;
            }

            return component;
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            return false;
        }

        public override void OnDestroyItemView(Component itemView)
        {
            // A null view is ignored. Any other view is disposed, so it must not be used after the
            // list releases it.
            if (itemView == null)
                return;
            itemView.Dispose();
        }
    }
}
