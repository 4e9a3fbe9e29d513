/*
 * Builds a right-aligned row holding the question text in a bubble next to a masked user icon. The
 * constructor builds the whole tree, so Title and UpdateLayout can be used right after
 * construction. UpdateLayout first computes a bubble width from the text's natural size, clamped
 * between the text's minimum and maximum widths. It then relays out the row, the text and the
 * icon. Call it after changing Title, since setting Title alone does not run that width
 * calculation.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.CNCapsule;
using Tizen.TV.Service;

namespace Tizen.TV.Service.CNCapsule
{
    public class QuestionItemView : Layout
    {
        private Layout QuestionBg = null;
        private Layout QuestionTextBg = null;
        private TextBox QuestionText = null;
        private ImageBox QuestionImage = null;

        public string Title
        {
            get { return QuestionText.Text; }
            set { QuestionText.Text = value; }
        }

        public QuestionItemView() : base(LayoutTypes.HorizontalLayout)
        {
            Logger.Log("");
            this.Initialize();
        }

        void Initialize()
        {
            Logger.Log("");
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.ResizeToParent;
            this.LayoutParam.HeightResizePolicy = ResizePolicyTypes.ResizeToChildren;
            this.LayoutParam.Align = Aligns.Right;
            CreateQuestionItemView();
        }

        public void CreateQuestionItemView()
        {
            //QuestionBg
            Logger.Log("");
            QuestionBg = new Layout(LayoutTypes.HorizontalLayout);
            // The row lays out text and icon left to right, 3 units apart, with 4 units of right
            // padding.
            QuestionBg.LayoutParam.Padding.Right = 4;
            QuestionBg.LayoutParam.ItemGap = 3;
            QuestionBg.LayoutParam.Rearrange = RearrangeRules.LeftToRight;
            QuestionBg.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.ResizeToParent;
            QuestionBg.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.ResizeToChildren;
            QuestionBg.LayoutParam.Align = Aligns.Right;
            this.Add(QuestionBg);

            //QuestionTextBg
            QuestionTextBg = new Layout(LayoutTypes.FrameLayout);
            QuestionTextBg.LayoutParam.ItemGap = 0;
            QuestionTextBg.MinimumUnitSize = new UnitSize(10, 10);
            // The frame is capped at the shared maximum bubble width, the same limit UpdateSize
            // clamps the text to.
            QuestionTextBg.MaximumUnitSize = new UnitSize(QAViewSize.GetInstance().BUBBLE_UNIT_MAX_WIDTH, 0);
            QuestionTextBg.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.ResizeToChildren;
            QuestionTextBg.LayoutParam.Align = Aligns.TopLeft;
            QuestionBg.Add(QuestionTextBg);

            //QuestionText
            QuestionText = new TextBox("C_TextBoxMultiLine_01")
            {
                MinimumUnitSize = new UnitSize(10, 10),
                MaximumUnitSize = new UnitSize(QAViewSize.GetInstance().BUBBLE_UNIT_MAX_WIDTH, 0),
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = 28,
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = 3,
                ThemeTextColorChip = "CC_Basic1100",
                UnitPadding = new Extents(4, 4, 2, 2),
                BackgroundImage = ResourceManager.BIXBY_QUESTION_TEXT_BG
            };
            QuestionTextBg.Add(QuestionText);

            //QuesionImage
            QuestionImage = new ImageBox();
            QuestionImage.UnitSize = new UnitSize(8, 8);
            QuestionImage.ResourceUrl = GetUserIcon();
            QuestionImage.AlphaMaskUrl = ResourceManager.BIXBY_QUESTION_LOGO_MASK;
            QuestionImage.CropToMask = false;
            QuestionBg.Add(QuestionImage);
        }

        string GetUserIcon()
        {
            string url = SSOUtil.GetSSOIcon();
            Logger.Log("url " + url);
            // Falls back to the bundled question logo when the SSO icon URL is empty.
            if (url == "")
                url = ResourceManager.BIXBY_QUESTION_LOGO;
            return url;
        }

        void UpdateSize()
        {
            if (QuestionText == null)
                return;
            // The natural size and the min and max limits are all divided by 8, so they are
            // compared on the same scale before being written back as unit widths.
            int naturalWidth = (int)QuestionText.NaturalSize.Width / 8;
            int naturalHeight = (int)QuestionText.NaturalSize.Height / 8;
            Logger.Log("MyTest", $"naturalWidth={naturalWidth}, naturalHeight={naturalHeight}, content={QuestionText.Text}");
            int minWidth = DisplayMetrics.Instance.UnitToPixel(QuestionText.MinimumUnitSize.Width) / 8;
            int maxWidth = DisplayMetrics.Instance.UnitToPixel(QuestionText.MaximumUnitSize.Width) / 8;
            Logger.Log("minWidth " + minWidth + "maxWidth " + maxWidth);
            // Worked example: with minWidth 12 and maxWidth 60, a natural width of 200 px gives
            // 25, so the width is 25 + 4 = 29. A width of 40 px gives 5 < 12, so the width is 16.
            // A width of 600 px gives 75 > 60, so the width is exactly 60 without the extra 4.
            if (naturalWidth < minWidth)
            {
                // The text and its frame get the same width so that they stay aligned.
                QuestionTextBg.UnitSizeWidth = minWidth + 4;
                QuestionText.UnitSizeWidth = minWidth + 4;

            }
            else if (naturalWidth > maxWidth)
            {
                QuestionTextBg.UnitSizeWidth = maxWidth;
                QuestionText.UnitSizeWidth = maxWidth;
            }
            else
            {
                QuestionTextBg.UnitSizeWidth = naturalWidth + 4;
                QuestionText.UnitSizeWidth = naturalWidth + 4;
            }
            QuestionText.UpdateLayout();
            QuestionTextBg.UpdateLayout();
        }

        public void UpdateLayout()
        {
            // The width is fixed first so that the following relayouts use it.
            UpdateSize();
            QuestionBg.UpdateLayout();
            QuestionText.UpdateLayout();
            QuestionImage.UpdateLayout();
        }
    }
}
