/*
 * Draws a launcher tile on top of the base image view. An icon and an optional subtitle sit in one
 * layout aligned middle-left, and a title sits in a second, same-sized layout aligned bottom-left.
 * Create builds both layouts and their widgets, then calls UpdateView, which Update also calls
 * after base.Update. UpdateView resolves the icon file, decides between the small and normal
 * sizing, rebuilds the title when the view size has changed, and applies the texts. The property
 * setters hide a widget on an empty value and show it otherwise.
 */
using System.IO;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI.VideoWindowControl;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using FSEntity = Tizen.TV.Service.CoBA.BPI.Entity;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPLauncherIconTitleView: VPHomeImageView
    {
        public static readonly string CLASS_ID = "IconTitleLauncher";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display preview for liveTV Launcher Icon."
                + "\n@Required Item : focused_icon, Unfosuced_icon, title, subtitle";

        private Layout iconSubtitleLayout = null;
        private Layout titleLayout = null;
        private TextBox title = null;
        private TextBox subtitle = null;
        private ImageBox icon = null;

        private bool smallIcon = false;

        private string focusedImage = null;
        /// <summary>
        /// A null icon makes the setter a no-op and the getter return null. An empty path hides the
        /// icon. The URL is only reassigned when it differs from the current one.
        /// </summary>
        private string IconResourceUrl { get { return icon?.ResourceUrl; } set {  if (icon != null) {  if (string.IsNullOrEmpty(value)) icon.Hide(); else { if (icon.ResourceUrl != value) icon.ResourceUrl = value; icon.Show(); } }  } }
        /// <summary>
        /// Whitespace-only text hides the title instead of showing a blank box. Unlike
        /// IconResourceUrl, the getter and setter dereference title directly, so both need title to
        /// exist.
        /// </summary>
        private string TitleText { get => title.Text; set { if (string.IsNullOrWhiteSpace(value)) title.Hide(); else { if (title.Text != value) title.Text = value; title.Show(); } } }
        /// <summary>
        /// Besides the text, this shifts the padding of both layouts. With a subtitle, the top
        /// padding is 0 and the title's bottom padding is 3. Without one, both paddings are 1, or 0
        /// for small tiles. Both layouts must already exist, so this only works after Create has
        /// built them.
        /// </summary>
        private string SubtitleText { get => subtitle.Text; set { if (string.IsNullOrWhiteSpace(value)) { subtitle.Hide(); iconSubtitleLayout.LayoutParam.Padding.Top = smallIcon ?0 :1; titleLayout.LayoutParam.Padding.Bottom = smallIcon ? 0 : 1; } else { if (subtitle.Text != value) subtitle.Text = value; subtitle.Show(); iconSubtitleLayout.LayoutParam.Padding.Top = 0; titleLayout.LayoutParam.Padding.Bottom = 3; } } }

        public VPLauncherIconTitleView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
            this.NoBG = true;
            this.defaultImageRatio = 1;
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPLauncherIconTitleView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, FSEntity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", ClassID, InstanceID);
            SetSquarcle(true);
            base.Create(myView, entity);

            // Tiles under 10 units high use small sizing. For example, a height of 8 gives a 5x5
            // icon, a 6x3 title at point size 12, and no subtitle. This is computed after
            // base.Create, using viewSize as it stands then.
            smallIcon = viewSize.Height < 10;

            // Both layouts span the whole viewSize and are centered on the tile, so they overlap.
            // Only their Align settings separate the icon row from the bottom title.
            iconSubtitleLayout = new Layout(LayoutTypes.LayoutRelative)
            {
            UnitSize = viewSize,
            ParentOrigin = ParentOrigin.Center,
            PivotPoint = PivotPoint.Center,
            PositionUsesPivotPoint = true
             };

            iconSubtitleLayout.LayoutParam.Align = Aligns.Middle | Aligns.Left;
            iconSubtitleLayout.LayoutParam.ItemGap = 1;
            iconSubtitleLayout.LayoutParam.Padding.Top = smallIcon ? 0 : 1;

            iconSubtitleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            iconSubtitleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;

            mainImageBox.Add(iconSubtitleLayout);

            // Uses the "CC_Home_Device" chip when the theme defines it, otherwise "CC_Point440".
            mainImageBox.ThemeBackgroundColorChip = (ColorChipTable.Instance.ExistColorChip("CC_Home_Device") ? "CC_Home_Device" : "CC_Point440");

            icon = new ImageBox()
            {
                UnitSize = smallIcon ?new UnitSize(5, 5) : new UnitSize(8, 8),
                DirectImageUpload = true
            };

            // Touch and tap input are switched off on this widget, as on the title and subtitle.
            icon.InputEnabler["Touch"] = false;
            icon.InputEnabler["Tap"] = false;

            iconSubtitleLayout.Add(icon);

            titleLayout = new Layout(LayoutTypes.LayoutRelative)
            {
            UnitSize = viewSize,
            ParentOrigin = ParentOrigin.Center,
            PivotPoint = PivotPoint.Center,
            PositionUsesPivotPoint = true
             };

            titleLayout.LayoutParam.Align = Aligns.Bottom | Aligns.Left;
            titleLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UnitSize;
            titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UnitSize;
            titleLayout.LayoutParam.Padding.Bottom = smallIcon ? 0 : 1;

            mainImageBox.Add(titleLayout);

            // Must come after titleLayout is built, because CreateTitle adds the title into it.
            CreateTitle();

            subtitle = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(11, 4),
                ThemeTextColorChip = "CC_Basic180",
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T16,
                HorizontalAlign = HorizontalAlignment.Center,
                VerticalAlign = VerticalAlignment.Center,
                OverflowOption = TextBox.TextBoxOverflowTypes.WrapOut
            };

            subtitle.InputEnabler["Touch"] = false;
            subtitle.InputEnabler["Tap"] = false;

            // Stays hidden until the SubtitleText setter receives non-blank text.
            subtitle.Hide();

            iconSubtitleLayout.Add(subtitle);

            // Runs last because the property setters it triggers dereference every widget and
            // layout created above.
            UpdateView(entity);
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);

            // Child widgets are disposed before their layouts, and all of them before
            // base.Destroy.
            EraseUtil.DisposeAndErase(ref subtitle);
            EraseUtil.DisposeAndErase(ref title);
            EraseUtil.DisposeAndErase(ref icon);
            EraseUtil.DisposeAndErase(ref titleLayout);
            EraseUtil.DisposeAndErase(ref iconSubtitleLayout);

            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            // Restores WrapOut, which OnUnfocused may have switched to Non after a selection.
            title.OverflowOption = TextBox.TextBoxOverflowTypes.WrapOut;
            subtitle.OverflowOption = TextBox.TextBoxOverflowTypes.WrapOut;

            title.SetFocus();
            subtitle.SetFocus();

            base.OnFocused(notifyEvent);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            // Overflow and auto-scroll are only turned off when unfocusing because of a selection.
            // A plain unfocus keeps the current overflow mode.
            if(selected)
            {
                title.OverflowOption = TextBox.TextBoxOverflowTypes.Non;
                title.EnableAutoScroll = false;
                subtitle.OverflowOption = TextBox.TextBoxOverflowTypes.Non;
                subtitle.EnableAutoScroll = false;
            }

            title.KillFocus();
            subtitle.KillFocus();

            base.OnUnfocused(selected, notifyEvent);
        }

        public override void Update(FSEntity entity)
        {
			FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);

            base.Update(entity);

            UpdateView(entity);
        }

        /// <summary>
        /// Does nothing while title exists. UpdateView disposes title first when it needs a rebuild
        /// with a different size and point size.
        /// </summary>
        private void CreateTitle()
        {
            if (title == null)
            {
                title = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = smallIcon ? new UnitSize(6, 3) : new UnitSize(11, 4),
                    ThemeTextColorChip = "CC_Basic1100",
                    TextWeight = "QuavilorOneUI_700",
                    PointSize = smallIcon ?12 : Constant.T20,
                    HorizontalAlign = HorizontalAlignment.Center,
                    VerticalAlign = VerticalAlignment.Center,
                    OverflowOption = TextBox.TextBoxOverflowTypes.WrapOut
                };
                title.InputEnabler["Touch"] = false;
                title.InputEnabler["Tap"] = false;

                titleLayout.Add(title);
            }
        }
        private void UpdateView(FSEntity entity)
        {
            UIData data = GetUIData(entity);
            var home = GetHomeExtension(entity);
            // The path from data.focused_icon is resolved first. It is replaced below only when
            // the home extension asks for a check.
            rmInstance.GetLocalPath(entity, data.focused_icon, out focusedImage);

            // When need_icon_check is set and the resolved file is missing, default_focused_icon
            // is resolved instead.
            if(home != null && home.need_icon_check == true)
            {
                if (File.Exists(focusedImage) == false)
                    rmInstance.GetLocalPath(entity, home.default_focused_icon, out focusedImage);
                FSLogger.InfoC("focused=%s1", data.focused_icon);
                FSLogger.InfoC("default_focused=%s1", home.default_focused_icon);
            }

            // Recomputed on every update because viewSize can change between calls.
            smallIcon = viewSize.Height < 10;
            
            IconResourceUrl = focusedImage;

            FSLogger.DebugC("viewSize = %d1x%d2", viewSize.Width, viewSize.Height);

            // The layout's stored size no longer matching viewSize signals a resize. The title is
            // then recreated, because its size and point size are fixed at construction, while the
            // icon is resized in place.
            if(iconSubtitleLayout.UnitSize != viewSize)
            {
                EraseUtil.DisposeAndErase(ref title);

                iconSubtitleLayout.UnitSize = viewSize;
                titleLayout.UnitSize = viewSize;

                CreateTitle();
                if (smallIcon)
                {
                    icon.UnitSize = new UnitSize(5, 5);
                }
                else
                {
                    icon.UnitSize = new UnitSize(8, 8);
                }
                title.UpdateLayout();
            }

            TitleText = data.title;
            // Small tiles never show a subtitle. Passing null hides it and sets both paddings to
            // 0.
            SubtitleText = smallIcon ? null : data.subtitle;

            iconSubtitleLayout.UpdateLayout();
            titleLayout.UpdateLayout();
        }

        /// <summary>
        /// The unfocused size is simply the flux view's own unit size.
        /// </summary>
        public override UnitSize UnfocusedUnitSize() => MyFluxView.UnitSize;
        public override string Doxygen() => DOXYGEN;
    }
}
