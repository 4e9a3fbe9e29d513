using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX.Component.Extension;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// The base of the landing page and the result page: a scroll view whose rows are pageData,
    /// with the shared loading and go-to-top rows and the row that had focus last.
    /// </summary>
    class PageViewBase : NScrollView
    {
        public List<NScrollViewData> pageData = new List<NScrollViewData>();
        protected NScrollViewData loadingData = new NScrollViewData(NScrollViewData.Types.Loading, "", null)
        {
            ScrollType = ScrollTypes.NoScroll,
            Focusable = false
        };
        protected NScrollViewData gototop = new NScrollViewData(NScrollViewData.Types.GotoTop, "", null)
        {
            ScrollType = ScrollTypes.NoScroll
        };
        public int lastFocusIndex = 0;

        public PageViewBase() : base("P_NScrollView_01")
        {
        }

        /// <summary>Focuses the row that had focus last, or the first row when setDefault is true.</summary>
        public virtual void SetFocus(bool setDefault = false)
        {
            SetFocusTo(0, setDefault ? 0 : lastFocusIndex);
        }

        /// <summary>The focused row grows to the given height (an animation where something is drawn).</summary>
        public void PlayFocusedItemMorphing(int unitHeight)
        {
            GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (GetLoadedItemView(groupIndex, itemIndex) is Tizen.TV.FLUX.Component.ComponentBase row)
            {
                row.UnitSizeHeight = unitHeight;
            }
        }

        public virtual void OnWindowResize()
        {
            UpdateLayout();
        }
    }
}
