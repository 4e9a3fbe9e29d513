/*
 * Shows the apps-tab preview guide: a vertical, centred Layout holding a multi-line title TextBox
 * above a ButtonBasicText. Create builds and adds the layout, then fills it through UpdateView,
 * and Update repeats that fill on later entity changes. UpdateView reads title and subtitle from
 * the current element's UIJson, with an absent key giving empty text, and lays the guide out
 * again. Destroy disposes both children before the layout that holds them, then calls the base.
 */
using System;
using System.Text.Json.Nodes;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Preview guide at the top of the apps tab: its title (the sign-in invitation) over a button
    /// showing the subtitle. Selecting it is handled by the apps tab (set-up or sign-in).
    /// </summary>
    class VPATPreviewGuide : VPATTileView
    {
        public static readonly string CLASS_ID = "VPATPreviewGuide";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display VPATPreviewGuide in AppsTab.";

        /// <summary>
        /// Built in Create; guideTitle and guideButton become children of guideLayout.
        /// </summary>
        private Layout guideLayout;
        private TextBox guideTitle;
        private ButtonBasicText guideButton;

        protected override UnitSize TileSize
            => new UnitSize(VPATCommonDefine.APPS_PREVIEW_GUIDE_WIDTH, VPATCommonDefine.APPS_PREVIEW_GUIDE_HEIGHT);

        public VPATPreviewGuide(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            VPATLogger.Info("instanceId : " + instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            base.Create(myView, entity);

            guideLayout = new Layout(LayoutTypes.LinearVertical)
            {
                Name = "AppsTab_PreviewGuide",
                UnitSize = TileSize,
                ThemeBackgroundColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_PLANE_110,
            };
            // Centres the title and button inside the guide.
            guideLayout.LayoutParam.Align = Aligns.MiddleCenter;
            guideTitle = new TextBox("C_TextBoxMultiLine_01")
            {
                Name = "AppsTab_PreviewGuide_Title",
                PointSize = Constant.T28,
                TextWeight = VPATCommonDefine.FONT_TYPE_600,
            };
            guideTitle.ThemeColor["TextColor"].ColorPreset = VPATCommonDefine.TEXT_COLOR_PRESET_INFO_1100;
            guideButton = new ButtonBasicText("C_ButtonBasicText_01") { Name = "AppsTab_PreviewGuide_Button" };
            guideLayout.Add(guideTitle);
            guideLayout.Add(guideButton);

            myView.Add(guideLayout);
            UpdateView(entity);
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            VPATLogger.Info("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPATPreviewGuide(parent, CLASS_ID, instanceId);
        }

        public override void Update(Entity entity)
        {
            // A null entity changes nothing, base.Update included.
            if (entity == null)
            {
                return;
            }
            base.Update(entity);
            UpdateView(entity);
        }

        void UpdateView(Entity entity)
        {
            try
            {
                // A null or non-object UIJson throws here; the catch logs it and both texts stay
                // as they were.
                var uiJson = JsonNode.Parse(entity?.CurrentElement?.UIJson).AsObject();
                // Both texts are always assigned, so a JSON with only a title leaves the button
                // text empty rather than keeping the old one.
                guideTitle.Text = uiJson["title"]?.ToFullString() ?? "";
                guideButton.Text = uiJson["subtitle"]?.ToFullString() ?? "";
                // The size is set again before the relayout, so the view keeps the guide's fixed
                // size.
                MyFluxView.UnitSize = TileSize;
                guideLayout.UpdateLayout();
            }
            catch (Exception ex)
            {
                VPATLogger.Error("Exception = " + ex.Message);
            }
        }

        public override void Destroy()
        {
            // Children go first, then their layout, then base.Destroy.
            EraseUtil.DisposeAndEraseComponent(ref guideTitle);
            EraseUtil.DisposeAndEraseComponent(ref guideButton);
            EraseUtil.DisposeAndEraseLayout(ref guideLayout);
            base.Destroy();
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
