/*
 * Holds shared region and city selection state, where -1 means nothing is selected. Also defines a
 * list component with fixed preset sizing.
 */
using UI = Tizen.TV.UIFW.UIConfig;
using NUI = Tizen.NUI.BaseComponents;

using NuiPopup = Tizen.TV.FLUX.Component.PopupBottom;
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using CSServiceProvider.Common;

namespace CSServiceProvider.SrcView
{
    public class RegionAndCityList
    {
        public RegionAndCityList()
        {
            // The -1 values mark both selections as empty. The Clear calls run on collections that
            // field initializers have just created, so they stay empty.
            nRegSelectIndex = -1;
            nCitySelectIndex = -1;
            vRegionName.Clear();
            map.Clear();
        }

        static public RegionAndCityList Instance { get; } = new RegionAndCityList();

        public int nRegSelectIndex;
        public int nCitySelectIndex;


        private System.Collections.Generic.List<int> vRegionName = new System.Collections.Generic.List<int>();
        private System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<SingleLineTextItemData>> map =
            new System.Collections.Generic.Dictionary<int, System.Collections.Generic.List<SingleLineTextItemData>>();
    }

    public class CSSPList : ListV
    {
        /// <summary>
        /// UnitSize and MaximumUnitSize are both set to size, so the list cannot grow beyond it but
        /// can shrink to minsize.
        /// </summary>
        public CSSPList(UnitSize size, UnitSize minsize, string preset = "P_ListV_01") : base(preset)
        {
            UnitSize = size;
            MaximumUnitSize = size;
            MinimumUnitSize = minsize;
        }

        /// <summary>
        /// The empty override replaces the base focus-gained behaviour, because base is not called.
        /// </summary>
        public override void OnFocusGained()
        {
        }

        void OnListEvent(object sender, ListEventArgs e)
        {
        }

        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            CSServiceProvider.Common.SPLog.Info();
            base.Dispose(type);
        }
    }
}
