/*
 * Builds a chat-style answer bubble (a logo icon above a framed area holding a text box and an
 * optional image row) and keeps shared QA view size constants. AnswerItemView builds its whole
 * child tree in the constructor. Callers then set Title or ResourceUrl, choose whether the image
 * shows with IsShowAnswerImage, and call UpdateLayout so the text width is recomputed. QAViewSize
 * hands out one lazily created instance. Its BUBBLE_UNIT_MAX_WIDTH caps the bubble, and its scroll
 * sizes switch between portrait and landscape values when UpdataQAViewSize runs.
 */
using Tizen.TV.FLUX.Component;
using Tizen.TV.FLUX;
using Tizen.TV.NUI.Component;
using Tizen.NUI;

namespace Tizen.TV.Service.CNCapsule
{
    public class AnswerItemView : Layout
    {
        /// <summary>
        /// Outer vertical column, padded 4 on the left, that stacks the icon over the bubble frame.
        /// </summary>
        private Layout AnswerBg;

        private ImageBox AnswerIconImage;

        /// <summary>
        /// Frame layout painted with the bubble background; both the text row and the image row sit
        /// inside it.
        /// </summary>
        private Layout AnswerView;

        private Layout AnswerTextBg;

        private Layout AnswerImageBg;

        private ImageBox AnswerImage;

        public TextBox AnswerText;

        public bool isShowReminder ;

        /// <summary>
        /// Writes the text straight into AnswerText; the bubble width is not recomputed until
        /// UpdateLayout is called.
        /// </summary>
        public string Title
        {
            get { return AnswerText.Text; }
            set
            {
                AnswerText.Text = value;
            }
        }
        /// <summary>
        /// Setting the image does not make it visible; the image row stays hidden until
        /// IsShowAnswerImage(true).
        /// </summary>
        public string ResourceUrl
        {
            get { return AnswerImage.ResourceUrl; }
            set
            {
                AnswerImage.ResourceUrl = value;
            }
        }
        /// <summary>
        /// All children exist once the constructor returns, so Title and ResourceUrl can be used
        /// right away.
        /// </summary>
        public AnswerItemView() : base(LayoutTypes.LinearLayout)
        {
            Logger.Log("");
            Initialize();
        }

        private void Initialize()
        {
            Logger.Log("");
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToContents;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            LayoutParam.Align = Aligns.LeadingTop;

            CreateAnswerItemView();
        }

        public void CreateAnswerItemView()
        {
            Logger.Log("");
            AnswerBg = new Layout(LayoutTypes.LinearLayout);
            AnswerBg.LayoutParam.ItemGap = 3;
            AnswerBg.LayoutParam.Padding.Left = 4;
            AnswerBg.LayoutParam.Rearrange = RearrangeRules.Vertical;
            AnswerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToContents;      
            AnswerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            AnswerBg.LayoutParam.Align = Aligns.LeadingTop;
            Add(AnswerBg);

            AnswerIconImage = new ImageBox
            {
                UnitSize = new UnitSize(8, 8),
                ResourceUrl = ResourceManager.BIXBY_ANSWER_LOGO,
            };
            AnswerBg.Add(AnswerIconImage); 

            AnswerView = new Layout(LayoutTypes.FrameLayout)
            {
                Name = "AnswerView",
                LayoutParam =
                {
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    WidthResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    Rearrange = RearrangeRules.Vertical,
                },
                BackgroundImage = ResourceManager.BIXBY_ANSWER_TEXT_BG,
            };
            AnswerBg.Add(AnswerView);

            AnswerTextBg = new Layout(LayoutTypes.LinearLayout)
            {
                Name = "AnswerTextBg",
                MinimumUnitSize = new UnitSize(10, 10),
                MaximumUnitSize = new UnitSize(QAViewSize.GetInstance().BUBBLE_UNIT_MAX_WIDTH, 0),
                LayoutParam =
                {
                    Rearrange = RearrangeRules.Vertical,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    Align = Aligns.LeadingTop,
                }
            };
            AnswerView.Add(AnswerTextBg);

            AnswerText = new TextBox("C_TextBoxMultiLine_01")
            {
                MinimumUnitSize = new UnitSize(10, 10),
                MaximumUnitSize = new UnitSize(QAViewSize.GetInstance().BUBBLE_UNIT_MAX_WIDTH, 0),
                PointSize =28,
                TextWeight = "QuavilorOneUI_400",
                ThemeTextColorChip = "CC_Basic1100",
                VerticalAlign = VerticalAlignment.Center,
                HorizontalAlign = HorizontalAlignment.Begin,
                OverflowOption = TextOverflowOption.Line,
                EnableMarkup = false,
                UnitPadding = new Extents(4, 4, 2, 2),
            };
            AnswerTextBg.Add(AnswerText);

            AnswerImageBg = new Layout(LayoutTypes.LinearLayout)
            {
                LayoutParam =
                {
                    Rearrange = RearrangeRules.Vertical,
                    HeightResizePolicy = ResizePolicyTypes.UseNaturalSize,
                    Align = Aligns.CenterHorizontal,
                    Padding = {Bottom = 2},
                },
                UnitSize = new UnitSize(QAViewSize.GetInstance().BUBBLE_UNIT_MAX_WIDTH, 42),
            };
            AnswerView.Add(AnswerImageBg);

            AnswerImage = new ImageBox()
            {
                UnitSize = new UnitSize(40, 40),
                ScaleType = ImageBox.ScaleTypes.FitCenterCrop,
            };
            AnswerImageBg.Add(AnswerImage);
            // Text-only answers are the default; the image row starts hidden.
            AnswerImageBg.Hide();
        }

        /// <summary>
        /// Fits the text row's width to the text. It divides pixel widths by 8 with integer
        /// truncation and assigns the result as unit widths, clamped between the minimum and
        /// maximum. For example, if the natural width is 300 px it becomes 37; within range that
        /// gives 37 + 4 = 41. If the maximum works out to 74, any wider text gets exactly 74, and
        /// the +4 is not added in that branch.
        /// </summary>
        private void UpdateSize()
        {
            if (AnswerText == null)
            {
                return;
            }
            // The text's natural size is read here, so it reflects whatever Title was last set.
            int naturalWidth = (int)AnswerText.NaturalSize.Width / 8;
            int naturalHeight = (int)AnswerText.NaturalSize.Height / 8;
            Logger.Log("MyTest", $"naturalWidth={naturalWidth}, naturalHeight={naturalHeight}, content={AnswerText.Text}");

            // Converts the unit limits to pixels first, then divides by 8, so both sides are
            // compared on the same scale as naturalWidth.
            int minWidth = DisplayMetrics.Instance.UnitToPixel(AnswerText.MinimumUnitSize.Width) / 8;
            int maxWidth = DisplayMetrics.Instance.UnitToPixel(AnswerText.MaximumUnitSize.Width) / 8;
            Logger.Log("minWidth " + minWidth.ToString() + "maxWidth " + maxWidth.ToString());

            if (naturalWidth < minWidth)
            {
                AnswerTextBg.UnitSizeWidth = minWidth + 4;
                AnswerText.UnitSizeWidth = minWidth + 4;
            }
            else if (naturalWidth > maxWidth)
            {
                AnswerTextBg.UnitSizeWidth = maxWidth;
                AnswerText.UnitSizeWidth = maxWidth;
            }
            else
            {
                AnswerTextBg.UnitSizeWidth = naturalWidth + 4;
                AnswerText.UnitSizeWidth = naturalWidth + 4;
            }
            // Both the container and the text box get the same width, so the bubble background
            // tracks the text.
            AnswerTextBg.UpdateLayout();
            AnswerText.UpdateLayout();
        }

        /// <summary>
        /// Shows or hides the image row and relays it out; does nothing if the row was never
        /// created.
        /// </summary>
        public void IsShowAnswerImage(bool isFlag)
        {
            if (AnswerImageBg != null)
            {
                if (isFlag)
                {
                    AnswerImageBg.Show();
                }
                else
                {
                    AnswerImageBg.Hide();
                }
                AnswerImageBg.UpdateLayout();
            }
        }

        /// <summary>
        /// Resizes the text first, then relays out from the innermost views to the outer column, so
        /// each parent measures children that are already updated.
        /// </summary>
        public void UpdateLayout()
        {
            Logger.Log("");
            UpdateSize();
            AnswerImage.UpdateLayout();
            AnswerImageBg.UpdateLayout();
            AnswerView.UpdateLayout();
            AnswerBg.UpdateLayout();
        }
    }

    class QAViewSize
    {
        private static QAViewSize m_Instance = null;
        /// <summary>
        /// Evaluated once when the type is first used; later orientation changes do not update it.
        /// </summary>
        public static readonly bool isLandscape = CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Landscape;
        /// <summary>
        /// Creates the instance on first call and returns that same object afterwards.
        /// </summary>
        public static QAViewSize GetInstance()
        {
            if (m_Instance == null)
            {
                m_Instance = new QAViewSize();
            }
            return m_Instance;
        }

        /// <summary>
        /// Overwrites only the scroll height, content size, scroll background size and bottom
        /// padding. The landscape branch restores the field defaults, and the other fields keep
        /// their values.
        /// </summary>
        public void UpdataQAViewSize()
        {
            if (CommonDefine.UI.ORIENTATION == CommonDefine.Orientation.Portrait)
            {
                SCROLL_HEIGHT = 103;
                CONTENT_VIEW_UNITSIZE = new UnitSize(110, 130);
                SCROLL_BG_UNITSIZE = new UnitSize(104, 103);
                BGVIEW_PADDING_BOTTOM = 75;

            }
            else
            {
                SCROLL_HEIGHT = 77;
                CONTENT_VIEW_UNITSIZE = new UnitSize(110, 104);
                SCROLL_BG_UNITSIZE = new UnitSize(104, 77);
                BGVIEW_PADDING_BOTTOM = 19;
            }
        }

        /// <summary>
        /// The initial values equal the landscape branch, so before UpdataQAViewSize runs the
        /// instance reports landscape sizes.
        /// </summary>
        public int SCROLL_HEIGHT = 77;

        public UnitSize CONTENT_VIEW_UNITSIZE = new UnitSize(110, 104);

        public UnitSize SCROLL_BG_UNITSIZE = new UnitSize(104, 77);

        public UnitSize SCROLL_AREA_UNITSIZE = new UnitSize(104, 77);

        public UnitSize STOPTTS_VIEW_UNITSIZE = new UnitSize(104, 11);

        /// <summary>
        /// Read by AnswerItemView as the maximum unit width of the text and image rows.
        /// </summary>
        public int BUBBLE_UNIT_MAX_WIDTH = 74;

        public int BGVIEW_PADDING_BOTTOM = 19;
    }
}
