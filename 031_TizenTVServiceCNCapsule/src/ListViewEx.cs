/*
 * Wraps the FLUX horizontal and vertical list components so that each owns a ListBridge built for
 * one list type. CreateBridge must run before AddData or ResetData, because both dereference the
 * bridge field, which is null until then. Calling CreateBridge again replaces the bridge and its
 * data.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    public class ListHEx : ListH
    {
        public CommonDefine.ListType listType;
        private ListBridge bridge;

        public ListHEx(
            CommonDefine.ListType listType,
            string listViewType = "P_ListH_01") : base(listViewType)
        {
            Logger.Log("");
            this.listType = listType;
        }

        public void CreateBridge(List<object> dataList = null)
        {
            this.bridge = new ListBridge(dataList, this.listType);
            this.SetBridge(this.bridge);
        }

        public override bool OnKey(Key key)
        {
            bool handled = false;
            // Key handling is passed to the base list, but its result is discarded and the method
            // returns false.
            base.OnKey(key);
            return handled;
        }

        public void AddData(List<object> datas)
        {
            // Adds the whole batch to the bridge's single group.
            this.bridge.AddData(0, datas);
        }

        public void ResetData()
        {
            this.bridge.ResetData();
        }
    }

    public class ListVEx : ListV
    {
        public CommonDefine.ListType listType;
        private ListBridge bridge;

        public ListVEx(
            CommonDefine.ListType listType,
            string listViewType = "P_ListV_01") : base(listViewType)
        {
            Logger.Log("");
            this.listType = listType;
        }

        public override bool OnKey(Key key)
        {
            bool handled = false;
            base.OnKey(key);
            return handled;
        }

        public void CreateBridge(List<object> dataList = null)
        {
            this.bridge = new ListBridge(dataList, this.listType);
            this.SetBridge(this.bridge);
        }

        public void AddData(object data)
        {
            // Vertical lists add one item per call, unlike the batch add of ListHEx.
            this.bridge.AddData(data);
        }

        public void ResetData()
        {
            this.bridge.ResetData();
        }
    }
}
