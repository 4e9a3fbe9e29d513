/*
 * Builds a fixed 35 by 19 system card. Create lets the base set up mainImageBox, then nests a flex
 * layout with a 10 by 10 icon above a single-line title, and fills both through UpdateView. Update
 * only reruns UpdateView and does not call base.Update. Focus changes swap the icon's overlay
 * color chip and move focus on the title. Destroy disposes the children before the base, and both
 * property setters hide their component when given an empty value.
 */
using Tizen.TV.FLUX;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// This ViewPlugin is used to display system card in .
    /// @Required Item : focused_icon, title
    internal class VPHomeSystemCardView : VPHomeImageView
    {
        public static readonly string CLASS_ID = "HomeMenuView";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display system card in .\n@Required Item : focused_icon, title";

        /// <summary>
        /// These are null until Create and are reset by Destroy. The property setters check for
        /// null, but OnFocused and OnUnfocused do not, so those rely on running between Create and
        /// Destroy.
        /// </summary>
        Tizen.TV.FLUX.Component.Layout iconTextLayout = null;
        Tizen.TV.FLUX.Component.TextBox title = null;
        Tizen.TV.FLUX.Component.ImageBox icon = null;

        /// <summary>
        /// One size serves as viewSize, as the layout size and as the CalculateImageSize result.
        /// </summary>
        UnitSize cardSize = new UnitSize(35, 19);

        public VPHomeSystemCardView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
			ViewPluginUtil.DETAIL_CHECK_LOG();
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
			ViewPluginUtil.DETAIL_CHECK_LOG("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPHomeSystemCardView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// A null or empty value hides the icon and leaves its old URL in place. Otherwise the URL
        /// is assigned only when it changed, and the icon is shown. Nothing happens while icon is
        /// null.
        /// </summary>
        private string IconResourceUrl
        {
            get
            {
                return icon?.ResourceUrl;
            }
            set
            {
                if (icon != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        icon.Hide();
                        return;
                    }
                    if (icon.ResourceUrl != value)
                    {
                        icon.ResourceUrl = value;
                    }
                    icon.Show();
                }
            }
        }

        /// <summary>
        /// Uses IsNullOrWhiteSpace, so a title of "  " hides the text box, while the icon setter
        /// checks only for null or empty.
        /// </summary>
        private string TitleText
        {
            get
            {
                return title?.Text;
            }
            set
            {
                if (title != null)
                {
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        title.Hide();
                        return;
                    }
                    if (title.Text != value)
                    {
                        title.Text = value;
                    }
                    title.Show();
                }
            }
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            // base.Create runs first, because the code below styles mainImageBox and adds children
            // to it.
            base.Create(myView, entity);

            // Replaces the viewSize set by the base with cardSize, so UpdateView sizes the view,
            // the box and the layout at 35 by 19.
            this.viewSize = this.cardSize;

            mainImageBox.ThemeBackgroundColorPreset = "CP_Plane110";

            iconTextLayout = new Tizen.TV.FLUX.Component.Layout(Tizen.TV.FLUX.Component.LayoutTypes.Flex);
            iconTextLayout.UnitSize = this.cardSize;
            iconTextLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.CenterTop;
            iconTextLayout.LayoutParam.ItemGap = 0;
            iconTextLayout.LayoutParam.Padding.Top = 2;
            mainImageBox.Add(iconTextLayout);

            icon = new Tizen.TV.FLUX.Component.ImageBox();
            icon.UnitSize = new Tizen.TV.FLUX.UnitSize(10, 10);
            icon.DirectImageUpload = true;
            // Touch and tap input are turned off on the icon and, below, on the title.
            icon.InputEnabler["Touch"] = false;
            icon.InputEnabler["Tap"] = false;
            iconTextLayout.Add(icon);

            title = new Tizen.TV.FLUX.Component.TextBox("C_TextBoxSingleLine_01");
            title.UnitSize = new Tizen.TV.FLUX.UnitSize(31, 5);
            title.ThemeTextColorPreset = "CP_Info1100";
            title.TextWeight = "QuavilorOneUI_600";
            title.PointSize = Tizen.TV.FLUX.Component.Constant.T24;
            // Long titles fade out at the edge instead of wrapping.
            title.OverflowOption = Tizen.TV.FLUX.Component.TextOverflowOption.Fade;
            title.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
            title.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            title.InputEnabler["Touch"] = false;
            title.InputEnabler["Tap"] = false;
            iconTextLayout.Add(title);

            // Called last because UpdateView writes to icon, title and iconTextLayout.
            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            // Children are disposed before their layout, and all of them before base.Destroy.
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref icon);
            EraseUtil.DisposeAndErase(ref iconTextLayout);
            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            // Focused uses chip CC_Basic2100 and unfocused uses CC_Basic1100.
            icon.ThemeOverlayColorChip = "CC_Basic2100";
            title.Selected = false;
            title.SetFocus();
            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID);
            icon.ThemeOverlayColorChip = "CC_Basic1100";
            // Selected follows the caller's flag on unfocus and is cleared on focus.
            title.Selected = selected;
            title.KillFocus();
            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            // Only the card's own components are refreshed; base.Update is not called.
            UpdateView(entity);
        }

        /// <summary>
        /// Returns cardSize for every imagePath.
        /// </summary>
        public override UnitSize CalculateImageSize(string imagePath)
        {
            return cardSize;
        }

        private void UpdateView(Entity entity)
        {
            UIData uiData = this.GetUIData(entity);

            // Both local paths are resolved, but only focusedBGURL is used, as the icon image.
            rmInstance.GetLocalPath(entity, uiData.focused_icon, uiData.unfocused_icon, out focusedBGURL, out unfocusedBGURL);

            // viewSize is applied again on every update to the flux view, the main box and the
            // layout.
            this.MyFluxView.UnitSize = this.viewSize;
            this.mainImageBox.UnitSize = this.viewSize;

            IconResourceUrl = focusedBGURL;
            TitleText = uiData.title;

            iconTextLayout.UnitSize = this.viewSize;
            iconTextLayout.UpdateLayout();

            mainImageBox.UpdateLayout();
        }

        public override UnitSize UnfocusedUnitSize()
        {
            // Returns the flux view's current size, which UpdateView has set to viewSize.
            return base.MyFluxView.UnitSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
