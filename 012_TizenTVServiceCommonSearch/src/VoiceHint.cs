/*
 * Builds the voice-hint banner content: a top row with a logo image and a localized "try saying"
 * text, and a bottom row with up to three hint strings wrapped in quotes. TrySayingTextBox and
 * HintTextBox are single-line text boxes preset to a fixed 6-unit height. UpdateLayout picks item
 * gaps from the screen orientation, then shows or hides the second and third hints depending on
 * whether their summed widths fit within SCREEN_W. The constructor subscribes to the
 * language-change event to refresh the "try saying" text, and explicit Dispose removes that
 * subscription and frees every child.
 */
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using TextResources = SearchTextResources.TextResources;
using Tizen.TV.Service.Flux.SAF;

using static CommonDefine;

namespace Tizen.TV.Service.CommonSearch
{
    /// <summary>
    /// Gets its text at construction; VoiceHint replaces it when the language changes.
    /// </summary>
    class TrySayingTextBox : TextBox
    {
        public TrySayingTextBox(string name, string text) : base("C_TextBoxSingleLine_01")
        {
            Name = name;
            UnitSizeHeight = 6;
            HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            OverflowOption = 3;
            PointSize = Constant.T28;
            ThemeTextColorChip = "CC_Basic1100";
            TextWeight = "QuavilorOneUI_400";
            Text = text;

            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
        }
    }
    /// <summary>
    /// Created without text; VoiceHint fills it and adds it only for a non-empty hint.
    /// </summary>
    class HintTextBox : TextBox
    {
        public HintTextBox(string name) : base("C_TextBoxSingleLine_01")
        {
            Name = name;
            UnitSizeHeight = 6;
            HorizontalAlign = Tizen.NUI.HorizontalAlignment.Begin;
            VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
            MultiLine = false;
            OverflowOption = 3;
            PointSize = Constant.T28;
            ThemeColor["TextColor"].ColorPreset = "CP_Info3100";
            TextWeight = "QuavilorOneUI_400";
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
        }
    }

    class VoiceHint : Layout
    {
        private static readonly int TOP_PADDING = 2;
        private static readonly int ITEM_GAP = 8;
        private static readonly int HINT_TEXT_ITEM_GAP = 8;

        Layout bixbyLogoArea;
        Layout hintTextArea;
        ImageBox bixbyLogo;
        TextBox trySayingText;
        TextBox hintText1;
        TextBox hintText2;
        TextBox hintText3;

        /// <summary>
        /// Set from SCREEN_W on every UpdateLayout and compared with the summed widths of the hint
        /// boxes.
        /// </summary>
        int MaxHintTextAreaWidth;

        /// <summary>
        /// Children are added top to bottom, logo row first and then the hint row; each row keeps a
        /// fixed 8-unit height.
        /// </summary>
        public VoiceHint(List<string> hintList) : base(LayoutTypes.Linear)
        {
            SearchLogger.Log("");

            Name = "VoiceHint";
            LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelativeToParent;
            LayoutParam.Align = Aligns.Center;
            LayoutParam.Padding.Top = TOP_PADDING;
            LayoutParam.ItemGap = ITEM_GAP;
            LayoutParam.ExpandWidthToUIArea = true;
            LayoutParam.Rearrange = RearrangeRules.None;

            bixbyLogoArea = new Layout(LayoutTypes.Linear)
            {
                Name = "bixbyLogoArea",
                UnitSizeHeight = 8
            };
            bixbyLogoArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            bixbyLogoArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            bixbyLogoArea.LayoutParam.ItemGap = 2;
            bixbyLogoArea.LayoutParam.Align = Aligns.Right;
            bixbyLogoArea.LayoutParam.Rearrange = RearrangeRules.FullFill;
            Add(bixbyLogoArea);

            bixbyLogo = new ImageBox("C_ImageBox_01")
            {
                Name = "bixbyLogo",
                UnitSizeWidth = 6,
                UnitSizeHeight = 6
            };
            bixbyLogo.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            bixbyLogo.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            bixbyLogo.ScaleType = ImageBox.ScaleTypes.Fit;
            bixbyLogo.UseOverlayColor = false;
            // The logo resource depends on IsLicenseModel.
            bixbyLogo.ResourceUrl = TVStatusGetter.Instance.IsLicenseModel() ? ResourceManager.SEARCH_VOICE_GUIDE_720P : ResourceManager.SEARCH_VOICE_GUIDE;
            bixbyLogoArea.Add(bixbyLogo);

            trySayingText = new TrySayingTextBox("trySayingText", TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING);
            // When the "try saying" text is resized, for example after a language change, the logo
            // row and the whole view are laid out again.
            trySayingText.Relayout += TrySayingText_Relayout;
            bixbyLogoArea.Add(trySayingText);
            // Removed in Dispose with the same callback, so the subscription ends with the view.
            EventMediator.On(Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);

            FunctionProvider.Instance.UpdateLayout(bixbyLogoArea);

            hintTextArea = new Layout(LayoutTypes.Linear)
            {
                Name = "hintTextAare",
                UnitSizeHeight = 8
            };
            hintTextArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;
            hintTextArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            hintTextArea.LayoutParam.ItemGap = HINT_TEXT_ITEM_GAP;
            hintTextArea.LayoutParam.Align = Aligns.Right;
            hintTextArea.LayoutParam.Rearrange = RearrangeRules.FullFill;
            Add(hintTextArea);

            hintText1 = new HintTextBox("hintText1");
            hintText2 = new HintTextBox("hintText2");
            hintText3 = new HintTextBox("hintText3");
            // Each hint is shown only if it is non-empty. For example, ["a", "", "c"] shows "a"
            // and "c", while the unused box stays created but unparented.
            if (hintList.Count > 0)
            {
                SearchLogger.Log("recommendtations[0] = " + hintList[0]);
                if (!string.IsNullOrEmpty(hintList[0]))
                {
                    hintText1.Text = "\"" + hintList[0] + "\"";
                    hintTextArea.Add(hintText1);
                }
                SearchLogger.Log("recommendtations[1] = " + hintList[1]);
                if (!string.IsNullOrEmpty(hintList[1]))
                {
                    hintText2.Text = "\"" + hintList[1] + "\"";
                    hintTextArea.Add(hintText2);
                    FunctionProvider.Instance.UpdateLayout(hintTextArea);
                }

                SearchLogger.Log("recommendtations[2] = " + hintList[2]);
                if (!string.IsNullOrEmpty(hintList[2]))
                {
                    hintText3.Text = "\"" + hintList[2] + "\"";
                    hintTextArea.Add(hintText3);
                    FunctionProvider.Instance.UpdateLayout(hintTextArea);
                }
                // A final layout pass on the hint row covers the case where only the first hint
                // was added.
                FunctionProvider.Instance.UpdateLayout(hintTextArea);
            }

            // Lays out the whole view once both rows are filled.
            FunctionProvider.Instance.UpdateLayout(this);
            SearchLogger.Log("UnitSizeWidth = " + UnitSizeWidth);
        }
        private void TrySayingText_Relayout(object sender, global::System.EventArgs e)
        {
            SearchLogger.Log("");
            FunctionProvider.Instance.UpdateLayout(bixbyLogoArea);
            FunctionProvider.Instance.UpdateLayout(this);
        }
        /// <summary>
        /// Explicit disposal unparents and disposes every child, including hint boxes that were
        /// never added.
        /// </summary>
        protected override void Dispose(Tizen.NUI.DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == Tizen.NUI.DisposeTypes.Explicit)
            {
                EventMediator.Remove(Event.COMMONSEARCH_CHANGE_LANGUAGE, OnLanguageChangeCB);
                bixbyLogo.Unparent();
                bixbyLogo.Dispose();
                trySayingText.Unparent();
                trySayingText.Dispose();
                bixbyLogoArea.Unparent();
                bixbyLogoArea.Dispose();

                hintText1.Unparent();
                hintText1.Dispose();
                hintText2.Unparent();
                hintText2.Dispose();
                hintText3.Unparent();
                hintText3.Dispose();

                hintTextArea.Unparent();
                hintTextArea.Dispose();
            }
            base.Dispose(type);
        }
        public override void UpdateLayout()
        {
            SearchLogger.Log("CommonDefine.SCREEN_W = " + CommonDefine.SCREEN_W);
            // Portrait screens (width less than height) shrink both gaps to 2; otherwise the gaps
            // are the 8-unit constants.
            if (CommonDefine.SCREEN_W < CommonDefine.SCREEN_H)
            {
                LayoutParam.ItemGap = 2;
                hintTextArea.LayoutParam.ItemGap = 2;
            }
            else
            {
                LayoutParam.ItemGap = ITEM_GAP;
                hintTextArea.LayoutParam.ItemGap = HINT_TEXT_ITEM_GAP;
            }
            MaxHintTextAreaWidth = CommonDefine.SCREEN_W;
            SearchLogger.Log("MaxHintTextAreaWidth = " + MaxHintTextAreaWidth);

            // Example: widths 40, 50 and 60 with gap 8 and SCREEN_W 160 give 40 + 16 + 50 = 106,
            // so hint 2 is shown. The hint 3 check uses 40 + 32 + 50 + 60 = 182, so hint 3 is
            // hidden. Because the second sum always includes the first, hint 3 is never shown
            // while hint 2 is hidden.
            if (hintText1.UnitSizeWidth + hintTextArea.LayoutParam.ItemGap*2 + hintText2.UnitSizeWidth<= MaxHintTextAreaWidth)
            {
                hintText2.Show();
            }
            else
                hintText2.Hide();
            if (hintText1.UnitSizeWidth + hintTextArea.LayoutParam.ItemGap * 4 + hintText2.UnitSizeWidth + hintText3.UnitSizeWidth <= MaxHintTextAreaWidth)
            {
                hintText3.Show();
            }
            else
                hintText3.Hide();

            // Visibility is settled before the base layout runs, so hidden boxes do not get laid
            // out as visible.
            base.UpdateLayout();
        }
        void OnLanguageChangeCB(object para)
        {
            SearchLogger.Log("");
            // The text is reloaded from resources in the new language, which also triggers the
            // Relayout handler.
            trySayingText.Text = TextResources.Resources.TV_SID_BIXBY_CANOV_TRY_SAYING;
        }
        protected override void OnHighContrastChanged(object sender, global::System.EventArgs e)
        {
            base.OnHighContrastChanged(sender, e);
            // The background is replaced only if one is already set.
            if (!string.IsNullOrEmpty(BackgroundImage))
            {
                BackgroundImage = ResourceManager.GetDefaultBannerImageResource();
            }
        }
    }
}
