/*
 * Turns each raw item, a string dictionary with "text", "text1" and "icon" keys, into a
 * SourceModel in the first data group, then lets the base class finish the list. An entry of
 * another type, or one missing a key, throws.
 */
using System.Collections.Generic;
using Tizen.TV.CNCapsule;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    internal class SourceView : HorizontalListView
    {
        public SourceView(Layout parentView) : base(parentView, CommonDefine.ListType.SOURCE)
        {
            Logger.Log("");
            SetListData();
        }

        protected override void SetListData()
        {
            for (int i = 0; i < items.Count; i++)
            {
                Dictionary<string, string> model = (Dictionary<string, string>)items[i];
                dataList[0].Add(new SourceModel(model["text"], model["text1"], model["icon"]));
            }
            base.SetListData();
        }
    }
}
