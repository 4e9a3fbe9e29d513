/*
 * Shows a bookmark tile: an image view whose image box also holds a vertical stack with a bold
 * single-line title and, when present, a smaller multi-line subtitle. Create runs the base setup,
 * builds the stack and both text boxes, then binds the entity through UpdateView, which Update
 * also calls. UpdateTextLayout sizes the text to viewSize, which CalculateImageSize sets from
 * ParentHeight at a fixed 52:22 width-to-height ratio. Focus changes are passed on to both text
 * boxes, and Destroy disposes them before the base view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPHomeBookMarkView : VPHomeImageView
    {
        public static readonly string CLASS_ID = "BookmarkContent";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Bookmark in Contents Browser.";
        Layout textFlexV;
        TextBox title;
        TextBox subtitle;
        /// <summary>
        /// Height of the unfocused tile; with contentPreviewWidth it fixes the width-to-height
        /// ratio used by CalculateImageSize.
        /// </summary>
        private static readonly int imageBoxHeight= 22;
        private static readonly int contentPreviewWidth = 52;
        /// <summary>
        /// Fallback view size when ParentHeight is 0, and the ratio source when it is not.
        /// </summary>
        private static readonly UnitSize unfocusedSize = new UnitSize(contentPreviewWidth, imageBoxHeight);
        public VPHomeBookMarkView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, instanceId, CLASS_ID);
            return new VPHomeBookMarkView(parent, CLASS_ID, instanceId);
        }
        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.DebugC("Create: %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID);

            // Runs first because the text stack below is added to mainImageBox, which comes from
            // the base view.
            base.Create(myView, entity);

            using (var t1 = new CheckTime("Create BookMarkContentView"))
            {
                textFlexV = new Layout(LayoutTypes.LinearVertical);
                textFlexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
                textFlexV.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fill;
                textFlexV.Name = "textFlexV";
                textFlexV.LayoutParam.ItemGap = 1;
                textFlexV.LayoutParam.Align = Aligns.Center;
                this.mainImageBox.Add(textFlexV);

                // The title and subtitle are only built here; UpdateTextLayout is what adds them
                // to textFlexV.
                title = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "title",
                    HorizontalAlign = HorizontalAlignment.Center,
                    ThemeTextColorChip = "CC_Basic1100",
                    PointSize = Constant.T28,
                    UnitSizeHeight = 6,
                    UnitSizeWidth = contentPreviewWidth - 4,
                    TextWeight = "QuavilorOneUI_700",
                    OverflowOption = 4
                };

                // Touch and tap input are turned off on the text, for both boxes.
                title.InputEnabler["Touch"] = false;
                title.InputEnabler["Tap"] = false;
                title.UpdateLayout();

                subtitle = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "subtitle",
                    HorizontalAlign = HorizontalAlignment.Center,
                    ThemeTextColorChip = "CC_Basic1100",
                    PointSize = Constant.T16,
                    UnitSizeHeight = 8,
                    UnitSizeWidth = contentPreviewWidth - 4,
                    TextWeight = "QuavilorOneUI_500",
                    OverflowOption = 1,
                };
                subtitle.InputEnabler["Touch"] = false;
                subtitle.InputEnabler["Tap"] = false;
                subtitle.UpdateLayout();
                textFlexV.UpdateLayout();
            }
            // Binds the entity data now, so the tile shows text right after creation.
            UpdateView(entity);
        }

        void UpdateTextLayout()
        {
            // Both boxes are detached first so each rebuild adds them again in title-then-subtitle
            // order, and a subtitle that became empty drops out of the stack.
            subtitle.Unparent();
            title.Unparent();

            textFlexV.UnitSize = viewSize;
            // Text is kept 4 units narrower than the stack, as in Create.
            title.UnitSizeWidth = viewSize.Width - 4;
            title.PointSize = PortraitMode ? Constant.T24 : Constant.T28;
            subtitle.UnitSizeWidth = viewSize.Width - 4;
            // With no subtitle only the title is added, so the stack holds one line.
            if (string.IsNullOrEmpty(subtitle.Text))
            {
                textFlexV.Add(title);
                textFlexV.UpdateLayout();
            }
            else
            {
                textFlexV.Add(title);
                textFlexV.Add(subtitle);
                textFlexV.UpdateLayout();
            }
        }
        void UpdateView(Entity entity)
        {
            using (var t2 = new CheckTime("BindData BookMarkContentView"))
            {
                UIData uiData = GetUIData(entity);
                // Null fields become empty strings, which makes the subtitle check in
                // UpdateTextLayout treat a missing subtitle as empty.
                title.Text = uiData.title ?? string.Empty;
                subtitle.Text = uiData.subtitle ?? string.Empty;
                FSLogger.DebugC("title  = %s1, subtitle = %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, title.Text, subtitle.Text);
                UpdateTextLayout();
            }
        }

        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID);

            // Child text boxes and their layout are disposed before base.Destroy tears down the
            // image view that holds them.
            EraseUtil.DisposeAndEraseComponent(ref title);
            EraseUtil.DisposeAndEraseComponent(ref subtitle);
            EraseUtil.DisposeAndEraseLayout(ref textFlexV);

            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID);
            base.OnFocused(notifyEvent);
            // Both boxes get focus even when the subtitle is not in the stack.
            title.SetFocus();
            subtitle.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID);
            base.OnUnfocused(selected, notifyEvent);
            // Mirrors OnFocused by removing focus from both text boxes.
            title.KillFocus();
            subtitle.KillFocus();
        }

        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", 9999999L, 9999999L, 9999999L, 9999999L, 9999999L, ClassID, InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }

        public override UnitSize CalculateImageSize(string imagePath)
        {
            // A zero ParentHeight would scale the tile to zero size, so the fixed 52x22 size is
            // used.
            if (ParentHeight == 0)
            {
                viewSize = unfocusedSize;
            }
            else
            {
                // Scales width to keep the 52:22 ratio; with ParentHeight 44 the width is 52*44/22
                // = 104, giving 104x44.
                viewSize = new UnitSize(unfocusedSize.Width * ParentHeight / unfocusedSize.Height, ParentHeight);
            }
            return viewSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
