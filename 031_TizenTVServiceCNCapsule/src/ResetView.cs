/*
 * Fills the reset list from raw items, turning each entry's "text" value into a ResetModel in the
 * first data group before the base class finishes the list. Each entry must be a string dictionary
 * with a "text" key, or the cast or lookup throws.
 */
using System.Collections.Generic;
using Tizen.TV.CNCapsule;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    class ResetView : HorizontalListView
    {
        public ResetView(Layout parentView) : base(parentView, CommonDefine.ListType.RESET)
        {
            Logger.Log("");
            SetListData();
        }

        protected override void SetListData()
        {
            for (int i = 0; i < items.Count; i++)
            {
                Dictionary<string, string> model = (Dictionary<string, string>)items[i];
                dataList[0].Add(new ResetModel(model["text"]));
            }
            base.SetListData();
        }
    }
}
