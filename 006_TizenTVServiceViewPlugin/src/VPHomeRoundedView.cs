/*
 * Home view that shows one rounded-corner image filling the plugin area, sized from the entity's
 * unfocused icon. Create builds the image box after base creation, adds it to the flux view and
 * runs UpdateView. Update repeats UpdateView after base.Update. UpdateView resolves local paths
 * for both icons and derives the view size from the unfocused image. On signage devices it also
 * dims the image when the extension asks for it. Destroy disposes the image box before the base
 * teardown.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display RoundedView in EdneView
    /// @Required Item : focused_icon. Unfosuced_icon
    ///
    /// </summary>
    /// @ingroup HomePage
    /// @ingroup EdenView
    internal class VPHomeRoundedView : VPFlexibleViewBase
    {
        public static readonly string CLASS_ID = "VPHomeRoundedView";

        public static readonly string DOXYGEN = "This ViewPlugin is used to display RoundedView in EdneView\n" +
                                                "@Required Item : focused_icon. Unfosuced_icon\n" +
                                                "";

        protected ImageBox mainImageBox = null;

        /// <summary>
        /// Local paths filled by rmInstance.GetLocalPath in UpdateView. The unfocused path drives
        /// the size calculation.
        /// </summary>
        protected string unfocusedBGURL = null;
        protected string focusedBGURL = null;

        public VPHomeRoundedView(ViewPluginBase parent, string classId, string instanceId) :
            base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);
            // The focus line effect is switched off after base.Create, so this value replaces
            // whatever the base set.
            this.FocusLine = FocusLineEffect.NONE;

            mainImageBox = new ImageBox();
            mainImageBox.DirectImageUpload = true;
            // The image box fills its parent in both directions, so it follows the flux view size
            // that UpdateView sets.
            mainImageBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            mainImageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            mainImageBox.InputEnabler["Touch"] = false;
            mainImageBox.InputEnabler["Tap"] = false;

            // Uses the 8-unit edge corner radius, with rounded corners and a corner stroke
            // enabled.
            mainImageBox.UnitCornerRadiusSizeType = UnitCornerRadiusSizeTypes.EDGE_8;

            mainImageBox.RoundCornerEnabled = true;
            mainImageBox.RoundCornerStrokeEnabled = true;
            mainImageBox.UpdateLayout();
            // The box is added to the view before UpdateView runs, and UpdateView then sizes it.
            myView.Add(this.mainImageBox);

            UpdateView(entity);
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeRoundedView(parent, CLASS_ID, instanceId);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            base.OnFocused(notifyEvent);
        }

        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            UIData uiData = GetUIData(entity);
            
            rmInstance.GetLocalPath(entity, uiData.focused_icon, uiData.unfocused_icon, out focusedBGURL, out unfocusedBGURL);
            // CalculateImageSize sets viewSize from the unfocused image. That same size is then
            // given to both the flux view and the image box, so the two stay equal.
            CalculateImageSize(unfocusedBGURL);
            this.MyFluxView.UnitSize = viewSize;
            this.mainImageBox.UnitSize = viewSize;

            if(FSSystemProperty.IsSignage)
            {
                HomeExtension extensionItem = GetHomeExtension(entity);
                // Applies only on signage. A dim value of true gives opacity 0.4, while false or a
                // missing extension gives 1.0. On other devices the opacity is left as it is.
                this.mainImageBox.Opacity = extensionItem?.dim == true ? 0.4f : 1.0f;
            }

            mainImageBox.UpdateLayout();
        }

        public override void Destroy()
        {
            // The image box is disposed and its reference cleared before base.Destroy runs.
            EraseUtil.DisposeAndEraseComponent(ref this.mainImageBox);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
