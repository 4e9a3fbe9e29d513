/*
 * Builds and manages a group title made of a main text line and an optional subtitle line, stacked
 * in a root layout that sizes itself to fit them. The constructor builds the text boxes once.
 * UpdateText then applies the title, the subtitle and the style data, and the focus handlers
 * switch the title between its focused and unfocused looks. After every change, UpdateLayout
 * copies the root layout's measured size onto this component. The title show mode and the
 * media-category flag are both fixed at construction and shared by the text and focus methods.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Title component whose main line can be hidden while focused ("UnfocusedOnly" mode) and whose
    /// look changes when the selected page tile is the media category.
    /// </summary>
    public class CustomGroupTitle : Component
    {
        public delegate bool DelegateLayerFocus();

        private Layout rootLayout = null;
        private TextBox mainText = null;
        private TextBox subText = null;
        private string titleShowAttribute = null;
        private bool registInputDeviceEvent = false;

        private DelegateLayerFocus getLayerFocus = null;

        private bool focused = false;
        private bool isMediaCategory = false;

        /// <summary>
        /// Only the exact string "UnfocusedOnly" changes behaviour, so any other value keeps the
        /// main text always visible. When usingSubText is false, subText stays null and every
        /// subtitle operation below is skipped.
        /// </summary>
        public CustomGroupTitle(DelegateLayerFocus getLayerFocus, bool usingSubText, string titleShowAttribute = "AlwaysOn")
        {
            this.titleShowAttribute = titleShowAttribute;
            this.getLayerFocus = getLayerFocus;

            rootLayout = new Layout
            {
            };
            // Zero gap and FIT_TO_CHILDREN on both axes make the root size equal the stacked text
            // heights, which UpdateLayout then mirrors onto this component.
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Align = Aligns.START;
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            Add(rootLayout);

            mainText = new TextBox("C_TextBoxSingleLine_01")
            {
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Center,
                PointSize = Constant.T28,
                ThemeTextColorChip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP,
                TextWeight = "QuavilorOneUI_500",
                UnitSizeHeight = 6,
                OverflowOption = TextBox.TextBoxOverflowOption.Clipping
            };
            mainText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
            rootLayout.Add(mainText);

            if(usingSubText)
            {
                subText = new TextBox("C_TextBoxSingleLine_01")
                {
                    HorizontalAlign = HorizontalAlignment.Begin,
                    VerticalAlign = VerticalAlignment.Center,
                    PointSize = Constant.T20,
                    ThemeTextColorChip = VPGUIConfig.DEFAULT_SUBTITLE_COLOR_CHIP,
                    TextWeight = "QuavilorOneUI_400",
                    UnitSizeHeight = 4,
                    OverflowOption = TextBox.TextBoxOverflowOption.Clipping
                };
                subText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED;
                rootLayout.Add(subText);
            }
            if (titleShowAttribute == "UnfocusedOnly")
            {
                // Subscribing is guarded by the flag so OnDestroy unsubscribes only when a
                // subscription exists.
                if (!registInputDeviceEvent)
                {
                    Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged += InputDeviceChanged;
                    registInputDeviceEvent = true;
                }
            }
            InputDeviceChanged();

            UpdateLayout();

            // The media-category check runs once, after the first layout, so a later change of the
            // selected tile does not affect this title.
            if (!string.IsNullOrEmpty(CurrentStateManager.SelectedPageTile?.ID) && CurrentStateManager.SelectedPageTile.ID.Equals("d/media.category"))
            {
                isMediaCategory = true;
            }
        }

        private void InputDeviceChanged()
        {
        }

        /// <summary>
        /// Text is reassigned only when it differs, but the style values are applied on every call.
        /// styleData and its TitleData must be non-null, and SubtitleData too when a subtitle
        /// exists. For the media category, the title ignores the style colour and weight and uses
        /// the unfocused colour chip with weight 500, which matches OnFocusLost.
        /// </summary>
        public void UpdateText(string title, string subtitle, LayerViewStyleData styleData)
        {
            if (mainText.Text != title)
            {
                mainText.Text = title;
            }
            if (subText != null)
            {
                if (subText.Text != subtitle)
                {
                    subText.Text = subtitle;
                }

                subText.PointSize = styleData.SubtitleData.PointSize;
                subText.UnitSizeHeight = styleData.SubtitleData.Height;
                subText.TextWeight = styleData.SubtitleData.TextWeight;
                subText.ThemeColor["TextColor"].ColorChip = styleData.SubtitleData.ColorChip;
            }

            mainText.ThemeColor["TextColor"].ColorChip = isMediaCategory ? VPGUIConfig.DEFAULT_TITLE_UNFOCUSED_COLOR_CHIP : styleData.TitleData.ColorChip;
            mainText.PointSize = styleData.TitleData.PointSize;
            mainText.UnitSizeHeight = styleData.TitleData.Height;
            mainText.TextWeight = isMediaCategory ? "QuavilorOneUI_500" : styleData.TitleData.TextWeight;

            UpdateLayout();
        }

        /// <summary>
        /// Only explicit disposal runs OnDestroy, and the Disposed guard keeps a second call from
        /// unsubscribing or disposing the children again.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (Disposed)
            {
                return;
            }
            if (type == DisposeTypes.Explicit)
            {
                OnDestroy();
            }
            base.Dispose(type);
        }

        public void OnDestroy()
        {
            getLayerFocus = null;

            if (registInputDeviceEvent)
            {
                Singleton<FSInputDeviceManager>.GetInstance().InputDeviceChanged -= InputDeviceChanged;
                registInputDeviceEvent = false;
            }

            // Erasing through ref clears each field after disposal, and subText may already be
            // null.
            EraseUtil.DisposeAndErase(ref rootLayout);
            EraseUtil.DisposeAndErase(ref mainText);
            EraseUtil.DisposeAndErase(ref subText);
        }

        /// <summary>
        /// The root layout is measured first so that the sizes copied to this component are
        /// current.
        /// </summary>
        public override void UpdateLayout()
        {
            rootLayout.UpdateLayout();
            UnitSizeWidth = rootLayout.UnitSizeWidth;
            UnitSizeHeight = rootLayout.UnitSizeHeight;
        }

        /// <summary>
        /// If no focus delegate is present, for example after OnDestroy, the ?? true treats the
        /// layer as focused. The look changes only when the layer reports focus, but UpdateLayout
        /// always runs.
        /// </summary>
        public override void OnFocusGained()
        {
            focused = true;
            if (getLayerFocus?.Invoke() ?? true)
            {
                if (titleShowAttribute == "UnfocusedOnly")
                {
                    mainText.Hide();
                }

                if (isMediaCategory)
                {
                    // Focused media-category title: focused colour chip and weight 700, instead of
                    // the unfocused chip and weight 500.
                    mainText.ThemeTextColorChip = VPGUIConfig.DEFAULT_TITLE_COLOR_CHIP;
                    mainText.TextWeight = "QuavilorOneUI_700";
                }

                subText?.SetFocus();
            }
            UpdateLayout();
        }

        public override void OnFocusLost()
        {
            focused = false;
            // The hidden main text comes back only when the input device manager reports
            // remote-key input, so otherwise it stays hidden after focus leaves.
            if (titleShowAttribute == "UnfocusedOnly" && Singleton<FSInputDeviceManager>.GetInstance().CheckInputDeviceRemoteKey())
            {
                mainText.Show();
            }

            if (isMediaCategory)
            {
                mainText.ThemeTextColorChip = VPGUIConfig.DEFAULT_TITLE_UNFOCUSED_COLOR_CHIP;
                mainText.TextWeight = "QuavilorOneUI_500";
            }

            subText?.KillFocus();
            UpdateLayout();
        }

        public TextBox MainText
        {
            get { return mainText; }
        }

        public TextBox SubText
        {
            get { return subText; }
        }
    }
}
