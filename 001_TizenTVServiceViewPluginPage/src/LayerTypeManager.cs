using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Knows which layer view draws each layer type, reads a layer tile's type from its style and
    /// makes the view for a type (Singleton&lt;LayerTypeManager&gt;).
    /// </summary>
    public class LayerTypeManager
    {
        private readonly Dictionary<string, Func<MultiLayerViewModel, Description, LayerView>> allocators =
            new Dictionary<string, Func<MultiLayerViewModel, Description, LayerView>>();

        public LayerTypeManager()
        {
            Register(VPGUIConfig.DEFAULT_LAYER_TYPE, EditModeNListLayerView.Alloc);
            Register("dynamiclist", EditModeNListLayerView.Alloc);
            Register("dynamicscaledlist", EditModeNListLayerView.Alloc);
            Register(AppEditNListLayerView.TYPE, AppEditNListLayerView.Alloc);
            Register(TabNListLayerView.TYPE, TabNListLayerView.Alloc);
            Register(AccountNListLayerView.TYPE, AccountNListLayerView.Alloc);
            Register(TopNBannerLayerView.TYPE, TopNBannerLayerView.Alloc);
            Register(TopFullBannerLayerView.TYPE, TopFullBannerLayerView.Alloc);
            Register(TopImmersiveBannerLayerView.TYPE, TopImmersiveBannerLayerView.Alloc);
            Register(GameTopImmersiveBannerLayerView.TYPE, GameTopImmersiveBannerLayerView.Alloc);
            Register(GameBannerNListLayerView.TYPE, GameBannerNListLayerView.Alloc);
            Register(ThumbnailBannerLayerView.TYPE, ThumbnailBannerLayerView.Alloc);
            Register(SettingNListLayerView.TYPE, SettingNListLayerView.Alloc);
            Register(PartialUINListLayerView.TYPE, PartialUINListLayerView.Alloc);
            Register(PartialUISystemNListLayerView.TYPE, PartialUISystemNListLayerView.Alloc);
            Register("systemeditlist", (vm, description) => new SystemEditNListLayerView(vm));
            Register("systemcommonlist", (vm, description) => new CommonNListLayerView(vm));
        }

        private void Register(string type, Func<MultiLayerViewModel, Description, LayerView> alloc)
        {
            allocators[type] = alloc;
        }

        /// <summary>
        /// The layer type of a layer tile: the type its style (preset or own JSON) names, or the
        /// default list when no view draws that type.
        /// </summary>
        public string GetLayerType(Tile tile)
        {
            if (tile == null)
            {
                return VPGUIConfig.DEFAULT_LAYER_TYPE;
            }

            LayerViewStyleData styleData = new LayerViewStyleData();
            styleData.Update(tile);
            string type = styleData.LayerType;
            if (string.IsNullOrEmpty(type) || !allocators.ContainsKey(type))
            {
                FSLogger.DebugC("%s1: layer type %s2 -> %s3", s1: tile.ID, s2: type, s3: VPGUIConfig.DEFAULT_LAYER_TYPE);
                return VPGUIConfig.DEFAULT_LAYER_TYPE;
            }
            return type;
        }

        /// <summary>
        /// A new layer view of the type on the view model; null for a type no view draws.
        /// </summary>
        public LayerView Create(string type, MultiLayerViewModel vm)
        {
            if (type == null || !allocators.TryGetValue(type, out var alloc))
            {
                FSLogger.ErrorC("No layer view for type %s1", s1: type);
                return null;
            }
            return alloc(vm, null);
        }
    }
}
