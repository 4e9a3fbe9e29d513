/*
 * Keeps one shared dim layer at a time behind the single static instance. RenderDim disposes any
 * previous layer before building a new full-size one. The new layer goes on the given parent, or
 * on the popup parent when none is given. Init and DestroyDim both remove it.
 */
using LitJson;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A dimmed layer over the page, under a long-press menu or a popup; the pressed item stays
    /// uncovered at the position the caller gives.
    /// </summary>
    public class DimView
    {
        private static readonly DimView instance = new DimView();
        private Layout dimLayout = null;

        public static DimView Instance => instance;

        public void Init()
        {
            DestroyDim();
        }

        public void RenderDim(CommonDefines.DimType type, FluxView parent, JsonData dimInfo)
        {
            // A new dim always replaces the old one, so two layers never stack.
            DestroyDim();
            AppsLogger.Log("type = " + type + ", info = " + dimInfo?.ToJson());
            dimLayout = new Layout(LayoutTypes.Linear)
            {
                Name = "DimView",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
            };
            if (parent != null)
            {
                parent.Add(dimLayout);
            }
            else
            {
                // If the popup parent is also null, the layer is built but not attached;
                // DestroyDim still disposes it.
                CommonFunctions.GetPopupParent()?.Add(dimLayout);
            }
        }

        public void DestroyDim()
        {
            if (dimLayout != null)
            {
                CommonFunctions.ComponentDispose(dimLayout);
                // Clearing the field makes a repeated DestroyDim do nothing.
                dimLayout = null;
            }
        }
    }
}
