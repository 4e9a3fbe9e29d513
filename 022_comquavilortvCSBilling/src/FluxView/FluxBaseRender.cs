/*
 * Builds a shared screen frame: a title area above a content background area, plus a bottom-right
 * logo on its own window layer that starts hidden. The constructor stores the title and subtitle
 * types, then calls each Render method to create and style one element, and only then nests the
 * elements. The Add calls therefore need every field to be non-null first. Subclasses run after
 * this constructor and put their own content into contentBackgroundLayout. Explicit disposal also
 * removes the logo layer from the window, because that layer is not a child of this layout.
 */
using System;
using System.Xml.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class FluxBaseRender : BillingLayout
    {
        /// <summary>
        /// Public so that subclasses and other code can reach them; they are null only until the
        /// constructor's Render calls have run.
        /// </summary>
        public BillingTextBox title = null;
        public BillingTextBox subtitle1 = null;
        public BillingTextBox subtitle2 = null;
        public BillingLayout contentBackgroundLayout = null;

        /// <summary>
        /// Root of the separate logo layer, kept so other code can show it, since RenderKnoxLogo
        /// leaves it hidden; it returns null after an explicit Dispose.
        /// </summary>
        public RootLayout KnoxLayout
        {
            get
            {
                return knoxLayout;
            }
        }

        /// <summary>
        /// Read by RenderTitle and RenderSubTitle2 to pick font sizes, so both are assigned before
        /// any Render call runs.
        /// </summary>
        private readonly TitleType etype;
        private readonly SubTitleType eSubtype;
        private BillingLayout titleTPLayout = null;
        private BillingLayout titleLayout = null;

        private Layer knoxLayer = null;
        private RootLayout knoxLayout = null;
        private BillingLayout knoxLogoLayout = null;
        private BillingImageBox knoxLogo = null;

        public FluxBaseRender(LayoutTypes type, TitleType titleType = TitleType.TITLE_TYPE_ONE_LINE, SubTitleType subTitleType = SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE)
            : base(type)
        {
            BillingLogger.Info();

            etype = titleType;
            eSubtype = subTitleType;

            // Each Render method only creates and styles its element; nothing is nested until all
            // of them exist.
            RenderTitleLayout();
            RenderTitleTPLayout();
            RenderTitle();
            RenderSubTitle1();
            RenderSubTitle2();
            RenderContentBackGroundLayout();

            // The linear layout stacks children in the order they are added, so the 13-unit spacer
            // sits above the title, followed by the two subtitles.
            titleLayout.Add(titleTPLayout);
            titleLayout.Add(title);
            titleLayout.Add(subtitle1);
            titleLayout.Add(subtitle2);

            // The title area is added before the content background, so the content is placed
            // below the titles.
            Add(titleLayout);
            Add(contentBackgroundLayout);

            // Built last and not added to this layout; it lives on its own layer above the rest of
            // the window.
            RenderKnoxLogo();
        }

        protected void RenderTitleLayout()
        {
            titleLayout = new BillingLayout(LayoutTypes.LINEAR_LAYOUT)
            {
                Name = "titleLayout",
            };
            titleLayout.LayoutParam.Padding.Left = OSDDefines.GUIDE_LAYOUT_PADDING;
            titleLayout.LayoutParam.Padding.Right = OSDDefines.GUIDE_LAYOUT_PADDING;
            titleLayout.LayoutParam.Align = Aligns.TOP_CENTER;
            titleLayout.LayoutParam.ItemGap = 0;
            titleLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            // Height is fixed to the title area value, while width is bounded by the minimum of
            // 119 by 42 units and the maximum set below.
            titleLayout.UnitSizeHeight = OSDDefines.TITLE_AREA_BG_H;
            titleLayout.MinimumUnitSize = new UnitSize(119, 42);
            try
            {
                // The maximum width is one eighth of the panel width read from system config; a
                // width of 3840 gives 480.
                int panelResolutionSize = Tizen.TV.System.Config.system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_width");
                int maxWidthSize = panelResolutionSize / 8;

                BillingLogger.Info($"[panelResolutionSize: {panelResolutionSize}, titleLayout MaxWidthSize: {maxWidthSize}]");

                titleLayout.MaximumUnitSize = new UnitSize(maxWidthSize, OSDDefines.TITLE_AREA_MAX_H);
            }
            catch (Exception ex)
            {
                // Any failure to read the config falls back to a full SCREEN_W maximum width, so
                // the title area still gets a bound.
                BillingLogger.Err("ex= " + ex.Message);

                titleLayout.MaximumUnitSize = new UnitSize(OSDDefines.SCREEN_W, OSDDefines.TITLE_AREA_MAX_H);
            }
        }

        protected void RenderTitleTPLayout()
        {
            titleTPLayout = new BillingLayout(LayoutTypes.FLEX_LAYOUT)
            {
                Name = "titleTPLayout"
            };
            titleTPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            titleTPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            // Fixed 13-unit empty gap above the title text.
            titleTPLayout.UnitSizeHeight = 13;
        }

        protected void RenderTitle()
        {
            // A two-line title uses the smaller T52 size instead of T60, so more text fits in the
            // same fixed height.
            title = new BillingTextBox("C_TextBoxMultiLine_01")
            {
                Name = "Title",
                PointSize = ((this.etype == TitleType.TITLE_TYPE_ONE_LINE) ? Constant.T60 : Constant.T52),
                ThemeTextColorChip = "CC_Basic1100",
            };
            title.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            title.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            title.UnitSizeHeight = OSDDefines.COMMON_BG_TITLE_H;
            title.HorizontalAlign = HorizontalAlignment.Center;
            title.VerticalAlign = VerticalAlignment.Center;
            title.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE700;
            title.OverflowOption = 2;
        }

        protected void RenderSubTitle1()
        {
            subtitle1 = new BillingTextBox("C_TextBoxMultiLine_01")
            {
                Name = "SubTitle1",
                EnableMarkup = true,
                PointSize = Constant.T32,
                ThemeTextColorChip = "CC_Basic180",
            };
            subtitle1.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            subtitle1.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            subtitle1.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            subtitle1.OverflowOption = 3;
            subtitle1.HorizontalAlign = HorizontalAlignment.Center;
            subtitle1.VerticalAlign = VerticalAlignment.Top;
            // subtitle1 sizes itself to its text, and markup is enabled. When it relays out, the
            // title area is laid out again so the elements below it move to match.
            subtitle1.Relayout += new System.EventHandler(Subtitle1_Relayout);
            subtitle1.Opacity = 0.8f;
        }

        protected void RenderSubTitle2()
        {
            subtitle2 = new BillingTextBox("C_TextBoxMultiLine_01")
            {
                Name = "SubTitle2",
                PointSize = ((this.eSubtype == SubTitleType.SUB_TITLE_TYPE_SINGLE_LINE) ? Constant.T24 : Constant.T20),
                ThemeTextColorChip = "CC_Basic150",
            };
            subtitle2.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            subtitle2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            subtitle2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            subtitle2.OverflowOption = 3;
            subtitle2.HorizontalAlign = HorizontalAlignment.Center;
            subtitle2.VerticalAlign = VerticalAlignment.Top;
            subtitle2.Opacity = 0.5f;
        }

        protected void RenderContentBackGroundLayout()
        {
            contentBackgroundLayout = new BillingLayout(LayoutTypes.LINEAR_LAYOUT)
            {
                Name = "contentBackgroundLayout",
            };
            contentBackgroundLayout.LayoutParam.Align = Aligns.CENTER;
            contentBackgroundLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            // Fills whatever height the title area leaves; subclasses add their content here.
            contentBackgroundLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentBackgroundLayout.LayoutParam.ItemGap = 0;
        }

        protected void RenderKnoxLogo()
        {
            knoxLayer = new Layer
            {
                Name = "KnoxLayer"
            };
            // The layer is added to the window and raised above the others, so the logo draws over
            // all other content.
            Window.Instance.AddLayer(knoxLayer);
            knoxLayer.RaiseToTop();
            knoxLayout = new RootLayout(knoxLayer)
            {
                Name = "KnoxLayout"
            };
            knoxLogoLayout = new BillingLayout(LayoutTypes.LINEAR_LAYOUT)
            {
                Name = "KnoxLogoLayout",
                LayoutParam =
                {
                    ItemGap = 0
                }
            };
            knoxLogoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            knoxLogoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UNIT_SIZE;
            // The logo layout spans the whole UI area and aligns its child bottom-right, inset by
            // the two padding values.
            knoxLogoLayout.LayoutParam.ExpandWidthToUIArea = true;
            knoxLogoLayout.LayoutParam.Align = Aligns.BOTTOM_RIGHT;
            knoxLogoLayout.LayoutParam.Padding.Bottom = OSDDefines.KNOX_LOGO_LAYOUT_PADDING_BOTTOM;
            knoxLogoLayout.LayoutParam.Padding.Right = OSDDefines.KNOX_LOGO_LAYOUT_PADDING_RIGHT;

            knoxLayout.Add(knoxLogoLayout);

            knoxLogo = new BillingImageBox()
            {
                Name = "KnoxLogo",
                SizeScalePolicy = SizeScalePolicyType.FitWithAspectRatio,
                ScaleType = ImageBox.ScaleTypes.ScaleToFitByAspectRatio,
                UnitSize = new UnitSize(27, 5),
                UseOverlayColor = true,
                ResourceUrl = ResourceUtility.GetCommonResourcePath("i_icon_logo_securedbyknox", ResourceUtility.ResourceSizes.ImagePath1K)
            };
            knoxLogo.ThemeColor["OverlayColor"].ColorChip = "CC_Basic120";
            knoxLogoLayout.Add(knoxLogo);

            // Laid out once while being built and then hidden; nothing in this class shows it
            // again, so callers use KnoxLayout for that.
            knoxLayout.UpdateLayout();
            knoxLayout.Hide();
        }

        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info();

            // A second Dispose call returns at once, so nothing is released twice.
            if (this.Disposed)
            {
                return;
            }

            // Only explicit disposal tears down children and the logo layer; other dispose types
            // go straight to base.Dispose.
            if (type == DisposeTypes.Explicit)
            {
                DisposeAll();

                if (null != knoxLayer)
                {
                    if (null != knoxLayout)
                    {
                        // Teardown runs from the inside out. Each layout is detached from its
                        // parent before it is disposed, and the layer leaves the window last. Each
                        // field is nulled so the null checks skip it next time.
                        knoxLayer.Remove(knoxLayout);

                        if (null != knoxLogoLayout)
                        {
                            knoxLayout.Remove(knoxLogoLayout);
                            knoxLogoLayout.DisposeAll();
                            knoxLogoLayout.Dispose();
                            knoxLogoLayout = null;
                        }

                        knoxLayout.Dispose();
                        knoxLayout = null;
                    }

                    Window.Instance.RemoveLayer(knoxLayer);
                    knoxLayer.Dispose();
                    knoxLayer = null;
                }
            }

            // Reached on every non-early path, so the base class always runs its own disposal.
            base.Dispose(type);
        }


        private void Subtitle1_Relayout(object sender, EventArgs e)
        {
            BillingLogger.Info();

            titleLayout.UpdateLayout();
        }
    }
}
