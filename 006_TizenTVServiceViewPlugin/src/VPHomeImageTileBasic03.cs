using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Class for VPHomeImageTileBasic03 using in Home
    /// <br>Required Item : focused_icon, unfocused_icon</br>
    /// </summary>
    class VPHomeImageTileBasic03 : VPFlexibleViewBase
    {
        /// <summary>
        /// @brief The ClassID for ViewPluginImageTileBasic03
        /// </summary>
        public static readonly string CLASS_ID = "HomeImageTileBasic03";
        /// <summary>
        /// @brief Doxygen string of ViewPluginImageTileBasic03
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display HomeImageTileBasic03 in Home.\n" +
                                                "@Required Item : focused_icon\n";

        /// <summary>
        /// The component for ImageTileBasic
        /// </summary>
        protected ImageTileBasic imageTile = null;

        /// <summary>
        /// The layout for background
        /// </summary>
        protected Layout bgLayout = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">parent ViewPlugin</param>
        /// <param name="classId">class ID of this ViewPlugin</param>
        /// <param name="instanceId">instance ID of this ViewPlugin</param>
        public VPHomeImageTileBasic03(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }
        /// <summary>
        /// @brief Full screen's view initialization
        /// </summary>
        /// <param name="myView">View area of created object to draw</param>
        /// <param name="entity">entity object of Home-Page association project data</param>
        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            // Background Layout
            bgLayout = new Layout(LayoutTypes.LayoutFlex);
            // The background layout fills the parent view and centres the tile inside it.
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.Align = Aligns.Center;
            myView.Add(bgLayout);

            // ImageTile
            imageTile = new ImageTileBasic("C_ImageTileBasic_03")
            {
                Name = "ImageTileBasic03", // The for accessibility
            };

            // Overriding the focused-state Scale with 1 keeps the tile at its normal size when
            // focused.
            imageTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Tizen.NUI.Vector3(1, 1, 1));
            bgLayout.Add(imageTile);

            // imageTile must already exist, because UpdateView writes its image URL.
            UpdateView(entity);
        }

        /// <summary>
        /// @brief Factory method to create ViewPluginImageTileBasic03
        /// </summary>
        /// <param name="parent">Parent ViewPlugin object</param>
        /// <param name="instanceId">Instance ID of this object</param>
        /// <returns>New ViewPluginImageTileBasic03 object</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageTileBasic03(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// @brief Change to focus state
        /// </summary>
        /// <param name="notifyEvent">Whether to fire Event or not</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            base.OnFocused(notifyEvent);

            // The focused look comes from the component's own focus state.
            imageTile.SetFocus();

            FSLogger.DebugC("OnFocused - end %s1 - %s2", ClassID, InstanceID);
        }

        /// <summary>
        /// @brief Change to unfocus state
        /// </summary>
        /// <param name="selected">selected value equal true when item selected</param>
        /// <param name="notifyEvent">Whether to fire Event or not</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            base.OnUnfocused(selected, notifyEvent);

            imageTile.KillFocus();
        }

        /// <summary>
        /// @brief Update with new entity object
        /// </summary>
        /// <param name="entity">entity object with updated data</param>
        public override void Update(Entity entity)
        {
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            UIData uiData = GetUIData(entity);

            // Both icon paths are resolved, but only the unfocused one is used. The same image is
            // therefore shown in both states.
            rmInstance.GetLocalPath(entity, uiData.focused_icon, uiData.unfocused_icon, out string _, out string unfocus);

            // The URL is assigned only when it changes, so an update with the same icon does not
            // reload the image.
            if (imageTile.MainImageResourceURL != unfocus)
            {
                imageTile.MainImageResourceURL = unfocus;
            }

            // The return value is ignored. The call is made for its effect on viewSize.
            CalculateImageSize(unfocus);
        }

        /// <summary>
        /// @brief Calculate image size with parent height
        /// </summary>
        /// <param name="imagePath">image path</param>
        /// <returns>Size of the view, a square of the parent height when the parent height is known</returns>
        public override UnitSize CalculateImageSize(string imagePath)
        {
            // The view becomes a square as tall as the parent. For example, ParentHeight 240 gives
            // 240 x 240. While ParentHeight is 0 or less, the previous viewSize is kept.
            if (ParentHeight > 0)
            {
                viewSize = new UnitSize((int)ParentHeight, (int)ParentHeight);
            }

            return viewSize;
        }

        /// <summary>
        /// @brief Deallocate resources
        /// </summary>
        public override void Destroy()
        {
            // The tile is disposed before the layout that holds it, and both are disposed before
            // base.Destroy.
            EraseUtil.DisposeAndEraseComponent(ref imageTile);

            EraseUtil.DisposeAndEraseLayout(ref bgLayout);

            base.Destroy();
        }

        /// <summary>
        /// @brief Return the doxygen description about HomeImageTileBasic03.
        /// </summary>
        /// <returns>The string of doxygen</returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
