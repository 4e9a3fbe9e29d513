/*
 * Builds and manages a "provided by" header strip: a horizontal background layout added to a
 * caller-supplied parent, holding a text label followed by a fixed-size logo image. One shared
 * instance keeps the four views in fields. CreateHeaderLogoBg must run first, because
 * ShowHeaderLogo returns early while the background is null and only then builds the label and
 * logo. The background's top padding depends on whether the partial or the full result view is
 * shown, and PartialToFull switches it to the full value. DestroyHeaderLogo unparents and disposes
 * every view and clears the fields, so the create and show cycle can run again.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonSearch
{
    class ProviderLogo
    {
        /// <summary>
        /// Shared instance used by callers. The constructor is also public, and any other instance
        /// would keep its own separate set of views.
        /// </summary>
        public static readonly ProviderLogo Instance = new ProviderLogo();

        private Layout parentLayout = null;

        private Layout providedBg = null;

        private Layout headerLogoLayout = null;
        private TextBox headerLogoText = null;
        private ImageBox headerLogo = null;
        public static readonly int PARTIAL_TOP_PADDING = 43;
        public static readonly int PARTIAL_NO_RESULT_TOP_PADDING = 51;
        /// <summary>
        /// Half of the space left after taking two logo-item heights from the entry view area
        /// height. For example, an area of 100 and an item height of 20 give (100 - 40) / 2 = 30.
        /// Integer division drops an odd remainder.
        /// </summary>
        private static readonly int FULL_TOP_PADDING = (CommonDefine.ENTRY_VIEW_AREA_UNIT_H - CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H * 2) / 2;
        private static readonly int RIGHT_PADDING = 10;

        public ProviderLogo()
        {
        }

        /// <summary>
        /// Stores the parent and attaches the background. The background starts with the
        /// partial-view top padding until ShowHeaderLogo or PartialToFull changes it.
        /// </summary>
        public void CreateHeaderLogoBg(Layout parent)
        {
            parentLayout = parent;

            //create bg layout
            providedBg = new Layout(LayoutTypes.Linear)
            {
                Name = "providedBg",
            };
            providedBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            providedBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            providedBg.LayoutParam.Align = Aligns.CenterRight;
            providedBg.LayoutParam.Padding.Top = PARTIAL_TOP_PADDING;
            providedBg.LayoutParam.Padding.Right = RIGHT_PADDING;
            // Lays the label and logo side by side, with no gap, in the order CreateHeaderLogo
            // adds them.
            providedBg.LayoutParam.Rearrange = RearrangeRules.Horizontal;
            providedBg.LayoutParam.ItemGap = 0;
            providedBg.SetColorMode(ColorMode.UseOwnColor);

            parentLayout.Add(providedBg);
        }

        /// <summary>
        /// Each view is unparented before it is disposed, and its field is set to null. As a
        /// result, a second call does nothing, and the null checks in CreateHeaderLogo rebuild the
        /// views on the next show after CreateHeaderLogoBg.
        /// </summary>
        public void DestroyHeaderLogo()
        {
            SearchLogger.Log("-----start");

            if (headerLogo != null)
            {
                headerLogo.Unparent();
                headerLogo.Dispose();
                headerLogo = null;
            }

            if (headerLogoLayout != null)
            {
                headerLogoLayout.Unparent();
                headerLogoLayout.Dispose();
                headerLogoLayout = null;
            }

            if (headerLogoText != null)
            {
                headerLogoText.Unparent();
                headerLogoText.Dispose();
                headerLogoText = null;
            }

            if (providedBg != null)
            {
                providedBg.Unparent();
                providedBg.Dispose();
                providedBg = null;
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Each view is created only while its field is null, so repeated shows reuse the same
        /// views. The label is added before the logo holder so that it comes first in the row.
        /// Needs providedBg to be non-null, which ShowHeaderLogo checks before calling.
        /// </summary>
        private void CreateHeaderLogo()
        {
            SearchLogger.Log("-----start");

            if (headerLogoText == null)
            {
                headerLogoText = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "headerLogoText",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_TEXT_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    MultiLine = false,
                    PointSize = Constant.T16,
                    TextWeight = "QuavilorOneUI_400",
                    ThemeTextColorChip = "CC_Basic150",
                    OverflowOption = 2,
                    Text = SearchTextResources.TextResources.Resources.TV_SID_UB_CAMAY_PROVIDED_BY,
                };
                providedBg.Add(headerLogoText);
            }

            // The image and its holder layout are created together under this one check, so
            // headerLogo is only rebuilt when headerLogoLayout is also null.
            if (headerLogoLayout == null)
            {
                headerLogoLayout = new Layout(LayoutTypes.Basic)
                {
                    Name = "headerLogoLayout",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H
                };
                headerLogoLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FixedInUnits;
                headerLogoLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FixedInUnits;
                headerLogoLayout.LayoutParam.Align = Aligns.CenterLeft;
                providedBg.Add(headerLogoLayout);

                // Uses the 720p logo icon when the TV status reports a license model, and the
                // regular icon otherwise.
                headerLogo = new ImageBox("C_ImageBox_01")
                {
                    Name = "headerLogo",
                    UnitSizeWidth = CommonDefine.ENTRY_VIEW_HEADER_LOGO_IMAGE_UNIT_W,
                    UnitSizeHeight = CommonDefine.ENTRY_VIEW_HEADER_LOGO_ITEM_UNIT_H,
                    ScaleType = ImageBox.ScaleTypes.Stretch,
                    UseOverlayColor = false,
                    ResourceUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.ICON_SEARCH_QUAVILOR_LOGO_720P : ResourceManager.ICON_SEARCH_QUAVILOR_LOGO
                };
                headerLogoLayout.Add(headerLogo);
            }
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// The toppading argument only applies while the partial result view is shown. Otherwise
        /// FULL_TOP_PADDING is used and the argument is ignored.
        /// </summary>
        public void ShowHeaderLogo(int toppading)
        {
            SearchLogger.Log("-----start");

            if (providedBg == null)
            {
                SearchLogger.Log("providedBg is null");
                return;
            }

            CreateHeaderLogo();

            //refresh logo top padding for partial result view
            if (StateMachine.SearchResultViewState.shownViewType == StateMachine.Shown_View_Type.PARTIAL_SEARCH_RESULT_VIEW_TYPE)
            {
                providedBg.LayoutParam.Padding.Top = toppading;
            }
            else
            {
                providedBg.LayoutParam.Padding.Top = FULL_TOP_PADDING;
            }

            // The layout is updated after the padding is set and before Show, so the new padding
            // is applied.
            FunctionProvider.Instance.UpdateLayout(providedBg, "");
            providedBg.Show();
            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Only hides the background. The views stay alive for a later ShowHeaderLogo.
        /// </summary>
        public void HideHeaderLogo()
        {
            SearchLogger.Log("-----start");

            if (providedBg != null)
            {
                providedBg.Hide();
            }

            SearchLogger.Log("-----end");
        }

        /// <summary>
        /// Has no null check, so it must only be called after CreateHeaderLogoBg and before
        /// DestroyHeaderLogo.
        /// </summary>
        public void PartialToFull()
        {
            providedBg.LayoutParam.Padding.Top = FULL_TOP_PADDING;
            FunctionProvider.Instance.UpdateLayout(providedBg, "");
        }
    }
}
