/*
 * Turns each raw item, a string dictionary with "text", "selected" and "icon" keys, into an
 * SSOModel in the first data group, then lets the base class finish the list. An entry of another
 * type, or one missing a key, throws.
 */
using System.Collections.Generic;
using Tizen.TV.CNCapsule;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CNCapsule
{
    class SSOView : HorizontalListView
    {
        public SSOView(Layout parentView) : base(parentView, CommonDefine.ListType.SSO)
        {
            Logger.Log("");
            SetListData();
        }

        protected override void SetListData()
        {
            Logger.Log("");
            for (int i = 0; i < items.Count; i++)
            {
                Dictionary<string, string> model = (Dictionary<string, string>)items[i];
                dataList[0].Add(new SSOModel(model["text"], model["selected"], model["icon"]));
            }
            base.SetListData();
        }

    }
}
