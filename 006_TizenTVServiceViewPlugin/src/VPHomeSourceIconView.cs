/*
 * Shows a source icon tile built on the icon preview base. Before base Create and Update run, it
 * sets ViewSize.Width from the entity's bottom extension width. On hover it redraws the image
 * tile's high-contrast inner line, raises the info tray above it, and records the hover in
 * bHovered before passing the event to the base handler.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using static Tizen.TV.Service.ViewPlugin.Common.ViewPluginUtil;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.ViewPlugin
{
    /// This ViewPlugin is used to display sourceIcon in EdenView. SourcePreview is the subclass of iconpreview.
    ///
    /// @Required Item : focused_icon, unfocused_icon
    /// @Optional Item : title, subtitle
    /// @Extension : icon_downscale, current_source, power_state, check_icon, power_off_icon, bottom_badge_icon
    /// @UpdateAttribute : title_bindstyle, subtitle_bindstyle
    internal class VPHomeSourceIconView : VPHomeIconPreviewBase
    {
        /// <summary>
        /// Alloc passes this value as the classId of every instance it creates.
        /// </summary>
        public static readonly string CLASS_ID = "SourcePreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display sourceIcon in EdenView. SourcePreview is the subclass of iconpreview.\n@Required Item : focused_icon, unfocused_icon\n@Optional Item : title, subtitle\n@Extension : icon_downscale, current_source, power_state, check_icon, power_off_icon, bottom_badge_icon\n@UpdateAttribute : title_bindstyle, subtitle_bindstyle";

        /// Constructor function of VPHomeSourceIconView.
        public VPHomeSourceIconView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
			ViewPluginUtil.DETAIL_CHECK_LOG();
            // Turns off the base class's rounded background plate for source icons.
            bBGPlateRound = false;
        }

        /// This function is used to alloc icon view plugin and set ClassID.
        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
			ViewPluginUtil.DETAIL_CHECK_LOG("Alloc : " + instanceId + " " + CLASS_ID);
            // The new modifier hides the base Alloc, so this factory creates a
            // VPHomeSourceIconView tagged with CLASS_ID.
            return new VPHomeSourceIconView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            // Runs before base.Create, so the base works with the ViewSize.Width derived from this
            // entity.
            UpdateWidthAttr(entity);
            base.Create(myView, entity);
        }

        public override void Update(Entity entity)
        {
            // Recomputes the width on each update before the base update, as Create does.
            UpdateWidthAttr(entity);
            base.Update(entity);
        }

        public override void OnHovered(object source, Tizen.NUI.BaseComponents.View.HoverEventArgs e)
        {
            FSLogger.Debug("OnHovered " + ClassID + " - " + InstanceID);
            // Only the first touch point, index 0, is examined.
            var state = e.Hover.GetState(0);
            FSLogger.Info("stateType : " + state.ToString());

            switch (state)
            {
                case Tizen.NUI.PointStateType.Down:
                case Tizen.NUI.PointStateType.Motion:
                    // Hiding and then showing resets the inner line on every Down or Motion event;
                    // the info tray is raised so it stays above the line.
                    imageTile?.HideHCInnerLine();
                    imageTile?.ShowHCInnerLine(true);
                    infotray?.RaiseToTop();
                    bHovered = true;
                    break;
                case Tizen.NUI.PointStateType.Leave:
                case Tizen.NUI.PointStateType.Interrupted:
                    imageTile?.HideHCInnerLine();
                    // On Leave or Interrupted the line is shown again with false only when high
                    // contrast is on and the icon fits; otherwise it stays hidden.
                    if (SystemProperty.Instance.HighContrast == true && isIconFit == true) {
                        imageTile?.ShowHCInnerLine(false);
                        infotray?.RaiseToTop();
                    }
                    bHovered = false;
                    break;
                default:
                    break;
            }
            // The base handler runs after bHovered has been updated.
            base.OnHovered(source, e);
        }

        /// <summary>
        /// Uses the bottom extension width only when it lies in [11, defaultUnfocusedWidth); a
        /// missing extension counts as width 0 and gets the default. For example, width 20 on an HD
        /// model gives (int)(20 * 1.28) = 25 and 20 otherwise, while width 5 uses
        /// defaultUnfocusedWidth.
        /// </summary>
        private void UpdateWidthAttr(Entity entity)
        {
            UIData uiData = this.GetUIData(entity);

            VPHomeIconPreviewBase.VPImageTileBottomExtension vPImageTileBottomExtension = this.GetBottomExtension(entity);
            if ((vPImageTileBottomExtension?.width ?? 0) >= 11 && (vPImageTileBottomExtension?.width ?? 0) < VPHomeIconPreviewBase.defaultUnfocusedWidth)
            {
                // The int cast truncates, so 25.6 becomes 25.
                ViewSize.Width = VPGUIDef.HD_MODEL ? (int)(vPImageTileBottomExtension.width * 1.28) : vPImageTileBottomExtension.width;
                FSLogger.Debug("%s1 : width = %d1 -> %d2", vPImageTileBottomExtension.width, ViewSize.Width, uiData.title);
            }
            else
            {
                ViewSize.Width = VPHomeIconPreviewBase.defaultUnfocusedWidth;
            }
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
