using Tizen.Tv.App.CoBA.Components;
using Tizen.TV.Service.AppsCommon;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.AppsTab
{
    /// <summary>
    /// The apps tab package's component classes, added when the CoBA host loads the package: the tab
    /// first, then its rows ("d/apps.tab.content", a category layer), their sections and tiles.
    /// </summary>
    public sealed class Factory : IComponentFactory
    {
        public bool GetComponents(ref ComponentVersionManager cvm)
        {
            AppsCommonLogger.Error("AppsTab GetComponents");
            cvm.Add(CompAppsTab.CLASS_ID, new ComponentAgent(CompAppsTab.Alloc, 0));
            cvm.Add("d/apps.tab.content", new ComponentAgent(CompATCategoryLayer.Alloc, 0));
            cvm.Add(CompATCategoryLayer.CLASS_ID, new ComponentAgent(CompATCategoryLayer.Alloc, 0));
            cvm.Add(CompATCategoryTile.CLASS_ID, new ComponentAgent(CompATCategoryTile.Alloc, 0));
            return true;
        }
    }
}
