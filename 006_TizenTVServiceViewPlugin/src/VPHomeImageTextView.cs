/*
 * Places a two-line text tile with an optional progress bar over the image preview that the base
 * view builds, and shows or fades the title and subtitle as focus changes. Create builds the
 * layout, the tile inside mainImageBox and two opacity animations, then calls UpdateView; Update
 * calls UpdateView as well. UpdateView reads the title, the subtitle, their display modes and the
 * progress data from the entity, so Create must run before any focus change or update. The modes
 * HighlightedOnly (the default), AlwaysOn and AccessibilityOnly decide, in UpdateText,
 * TextTileVisibility, OnFocused and OnUnfocused, whether each line is written, shown and faded.
 * The progress bar follows focus: OnFocused shows it when progress applies, and OnUnfocused hides
 * it unless the item was selected.
 */
using System;
using System.Globalization;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

using FSLogger = Tizen.TV.Service.CoBA.Common.FSLogger;
using Layout = Tizen.TV.FLUX.Component.Layout;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Class for VPHomeImageTextView using in Home
    /// </summary>
    class VPHomeImageTextView : VPHomeImageView
    {
        /// <summary>
        /// @brief The ClassID for VPHomeImageTextView
        /// </summary>
        public static readonly string CLASS_ID = "ImageTextPreview";

        /// <summary>
        /// @brief Doxygen string of VPHomeImageTextView
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is base of ImageTilePreview";

        /// <summary>
        /// The component for text tile
        /// </summary>
        protected TextTileDoubleLine textTile = null;

        /// <summary>
        /// The layout for text tile
        /// </summary>
        protected Layout textTileLayout = null;

        /// <summary>
        /// animation for MainText property
        /// </summary>
        protected FluxAnimation titleAni;

        /// <summary>
        /// animation for SubText property
        /// </summary>
        protected FluxAnimation subtitleAni;

        /// <summary>
        /// The boolean value of show progress
        /// </summary>
        private bool showProgress = false;

        /// <summary>
        /// The page item holding the Title
        /// </summary>
        protected string imageTitle = null;

        /// <summary>
        /// The page item holdng the Subtitle
        /// </summary>
        protected string imageSubtitle = null;

        /// <summary>
        /// Display From Time
        /// </summary>
        private uint displayFrom = 0;

        /// <summary>
        /// Display Current Time
        /// </summary>
        private uint displayCurrent = 0;

        /// <summary>
        /// Display Until Time
        /// </summary>
        private uint displayUntil = 0;

        /// <summary>
        /// Display Attribute of Title
        /// </summary>
        private string titleShowAttribute = "HighlightedOnly";

        /// <summary>
        /// Display Attribute of Subtitle
        /// </summary>
        private string subtitleShowAttribute = "HighlightedOnly";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">parent ViewPlugin</param>
        /// <param name="classId">class ID of this ViewPlugin</param>
        /// <param name="instanceId">instance ID of this ViewPlugin</param>
        public VPHomeImageTextView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.DebugC("");
        }
        /// <summary>
        /// @brief Factory method to create VPHomeImageTextView
        /// </summary>
        /// <param name="parent">Parent ViewPlugin object</param>
        /// <param name="instanceId">Instance ID of this object</param>
        /// <returns>New VPHomeImageTextView object</returns>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.DebugC("Alloc : %s1 %s2", instanceId, CLASS_ID);
            return new VPHomeImageTextView(parent, CLASS_ID, instanceId);
        }
        /// <summary>
        /// @brief Full screen's view initialization
        /// </summary>
        /// <param name="myView">View area of created object to draw</param>
        /// <param name="entity">entity object of Home-Page association project data</param>
        public override void Create(FluxView myView, Entity entity)
        {
            using (var c = new CheckTime("Create"))
            {
                // The base Create must run first, because the steps below read mainImageBox and
                // viewSize, which this class never assigns.
                base.Create(myView, entity);

                c.Check("textTile creation start");

                // The flex layout fills the image box and aligns the tile to the bottom-left, so
                // the text sits along the lower edge of the image. UpdateView compares its
                // UnitSize with viewSize again to follow size changes.
                textTileLayout = new Layout(LayoutTypes.LayoutFlex)
                {
                    UnitSize = viewSize
                };

                textTileLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                textTileLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                textTileLayout.LayoutParam.Align = Aligns.BottomLeft;

                // The layout goes into mainImageBox rather than myView, so the text tile is drawn
                // within the image area.
                mainImageBox.Add(textTileLayout);

                // The check box is hidden and the tile is not focusable; in OnFocused, focus is
                // given to the MainText and SubText1 boxes rather than to the tile.
                textTile = new TextTileDoubleLine("C_TextTileDoubleLine_01", showCheckBox: true)
                {
                    UnitSizeHeight = 12,
                    UnitSizeWidth = viewSize.Width,
                    CheckBoxVisibility = false,
                    Focusable = false,
                    ThemeBackgroundColorChip = "CC_BG260",
                };

                // The width fills the parent layout, while the height stays at the 12 units set
                // above.
                textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;

                // Elements are looked up by name and cast with as, so a missing or differently
                // typed element is skipped rather than throwing.
                TextBox mainText = textTile.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.ThemeTextColorChip = "CC_Basic1100";
                    mainText.AutoScrollLoopDelay = 1.0f;

                    mainText.PointSize = Constant.T24;
                    mainText.ThemeTextColorPreset = "CP_Info1100A";
                    // The title line takes 5 of the tile's 12 height units; the sub text layout
                    // below takes 4.
                    mainText.UnitSizeHeight = 5;
                    mainText.OverflowOption = 4;
                }

                TextBox subText = textTile.GetElement("SubText1") as TextBox;
                if (subText != null)
                {
                    subText.ThemeTextColorPreset = "CP_Info1100A";
                    subText.ThemeTextColorChip = "CC_Basic1100";
                    subText.AutoScrollLoopDelay = 1.0f;
                    subText.PointSize = Constant.T20;
                    subText.OverflowOption = 2;
                }

                Layout subTextLayout = textTile.GetElement("SubTextLayout") as Layout;
                if (subTextLayout != null)
                {
                    subTextLayout.UnitSizeHeight = 4;
                }

                textTileLayout.Add(textTile);

                // The inner tile is laid out before its parent layout, the same order that
                // UpdateView uses.
                textTile.UpdateLayout();
                textTileLayout.UpdateLayout();

                c.Check("textTile creation end");

                // Both animations take 333 as their duration, jump to their final values when
                // stopped, and ease along a cubic Bezier curve with control points (0.3, 0) and
                // (0, 1). They animate only Opacity, in the focus handlers.
                this.titleAni = new FluxAnimation(333)
                {
                    EndAction = Animation.EndActions.StopFinal,
                    DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0f, 1f))
                };
                // The subtitle has its own animation, so its fade can be cleared and replayed
                // separately from the title's.
                this.subtitleAni = new FluxAnimation(333)
                {
                    EndAction = Animation.EndActions.StopFinal,
                    DefaultAlphaFunction = new AlphaFunction(new Vector2(0.3f, 0f), new Vector2(0f, 1f))
                };

                c.Check("UpdateView start");

                // Until UpdateView runs, imageTitle and imageSubtitle are null and both display
                // modes hold their HighlightedOnly defaults.
                UpdateView(entity);
            }
        }

        /// <summary>
        /// @brief Deallocate resources
        /// </summary>
        public override void Destroy()
        {
            FSLogger.DebugC("Destroy %s1 - %s2", ClassID, InstanceID);

            using (new CheckTime("Dispose:VPHomeImageTextView"))
            {
                // remove component in Event,
                FSEventManager.Send(o =>
                {
                    // The animations, the tile and the layout are disposed inside the callback
                    // given to FSEventManager.Send rather than inline. Each helper takes its field
                    // by ref.
                    using (new CheckTime("DisposeItem(EM)"))
                    {
                        // Animations go first, then the tile whose text boxes they target, then
                        // the layout that contains the tile.
                        EraseUtil.DisposeAndEraseAni(ref titleAni);
                        EraseUtil.DisposeAndEraseAni(ref subtitleAni);
                        EraseUtil.DisposeAndEraseComponent(ref textTile);
                        EraseUtil.DisposeAndEraseLayout(ref textTileLayout);
                    }
                });

                // base.Destroy runs once FSEventManager.Send returns.
                base.Destroy();
            }
        }

        /// <summary>
        /// @brief Change to focus state
        /// </summary>
        /// <param name="notifyEvent">Whether to fire Event or not</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.DebugC("OnFocused %s1 - %s2", ClassID, InstanceID);

            base.OnFocused(notifyEvent);

            // Both animations are cleared before new AnimateTo targets are added, so each focus
            // change plays only its own fades.
            titleAni.Clear();
            subtitleAni.Clear();

            // When the title and subtitle are both empty, nothing is shown or faded; only the
            // progress bar below is still updated.
            if (NeedDealWithTitle())
            {
                // Visibility is set before the fades start, so a tile hidden while unfocused is
                // shown before its text fades in.
                TextTileVisibility();

                if (titleShowAttribute != "AccessibilityOnly")
                {
                    var mainText = textTile?.GetElement("MainText") as TextBox;
                    if (mainText != null)
                    {
                        // With no visible subtitle (AccessibilityOnly, or a SubText1 that
                        // UpdateText left empty), the title is bottom-aligned. Otherwise it is
                        // vertically centered.
                        if (subtitleShowAttribute == "AccessibilityOnly" || string.IsNullOrWhiteSpace(textTile.SubText1))
                        {
                            mainText.VerticalAlign = VerticalAlignment.Bottom;
                        }
                        else
                        {
                            mainText.VerticalAlign = VerticalAlignment.Center;
                        }

                        mainText.SetFocus();

                        // Fades the title to full opacity; OnUnfocused fades it back to 0 unless
                        // its mode is AlwaysOn.
                        titleAni.AnimateTo(mainText, "Opacity", 1);
                        titleAni.Play();
                    }
                }

                // The subtitle follows its own mode: any mode other than AccessibilityOnly is
                // focused and faded in, even when SubText1 is empty.
                if (subtitleShowAttribute != "AccessibilityOnly")
                {
                    var subText = textTile?.GetElement("SubText1") as TextBox;
                    if (subText != null)
                    {
                        subText.SetFocus();

                        subtitleAni.AnimateTo(subText, "Opacity", 1);
                        subtitleAni.Play();
                    }
                }
            }

            if (textTile != null)
            {
                // The showProgress value stored by the last UpdateProgress decides whether the bar
                // appears on focus.
                textTile.ProgressBarVisibility = showProgress;
                textTile.UpdateLayout();
            }
        }

        /// <summary>
        /// Visibility of Text Tile
        /// </summary>
        private void TextTileVisibility()
        {
            // Focused, the tile is shown if either line is not AccessibilityOnly; unfocused, it is
            // shown only if either line is AlwaysOn. Example: title AlwaysOn with subtitle
            // HighlightedOnly keeps the tile visible after focus leaves.
            if (this.Focused)
            {
                if (NeedDealWithTitle())
                {
                    // Hide if Title0 and Title1 are AccessibilityOnly
                    if (titleShowAttribute != "AccessibilityOnly" || subtitleShowAttribute != "AccessibilityOnly")
                    {
                        // When focused with both lines AccessibilityOnly, or with both texts
                        // empty, the tile's visibility is left as it was rather than changed here.
                        textTile?.Show();
                    }
                }
            }
            else
            {
                if (NeedDealWithTitle())
                {
                    // Show only when Title0 or Title1 are AlwaysOn
                    if (titleShowAttribute == "AlwaysOn" || subtitleShowAttribute == "AlwaysOn")
                    {
                        textTile?.Show();
                    }
                    else
                    {
                        // Any mode other than AlwaysOn on both lines hides the tile when
                        // unfocused.
                        textTile?.Hide();
                    }
                }
                else
                {
                    // Hide TextTile if both title and subtitle are empty
                    textTile?.Hide();
                }
            }
        }

        /// <summary>
        /// @brief Change to unfocus state
        /// </summary>
        /// <param name="selected">selected value equal true when item selected</param>
        /// <param name="notifyEvent">Whether to fire Event or not</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.DebugC("OnUnfocused %s1 - %s2", ClassID, InstanceID);

            base.OnUnfocused(selected, notifyEvent);

            // Visibility is recomputed whether or not the item was selected; the bar hiding and
            // the fade-outs below apply only when it was not.
            TextTileVisibility();

            // A selected item keeps its progress bar and text opacity; only a plain loss of focus
            // hides the bar and fades the lines.
            if (!selected)
            {
                if (textTile != null)
                {
                    textTile.ProgressBarVisibility = false;
                }

                if (NeedDealWithTitle())
                {
                    titleAni.Clear();
                    subtitleAni.Clear();

                    // AlwaysOn lines keep their opacity and focus; other modes lose focus and fade
                    // to 0.
                    if (titleShowAttribute != "AlwaysOn")
                    {
                        var mainText = textTile?.GetElement("MainText") as TextBox;
                        if (mainText != null)
                        {
                            mainText.KillFocus();

                            titleAni.AnimateTo(mainText, "Opacity", 0);
                            titleAni.Play();
                        }
                    }

                    if (subtitleShowAttribute != "AlwaysOn")
                    {
                        var subText = textTile?.GetElement("SubText1") as TextBox;
                        if (subText != null)
                        {
                            subText.KillFocus();

                            subtitleAni.AnimateTo(subText, "Opacity", 0);
                            subtitleAni.Play();
                        }
                    }
                }
            }

            textTile?.UpdateLayout();
        }

        /// <summary>
        /// @brief Update with new entity object
        /// </summary>
        /// <param name="entity">entity object with updated data</param>
        public override void Update(Entity entity)
        {
            FSLogger.DebugC("Update %s1 - %s2", ClassID, InstanceID);

            // The base update runs first, in the same order as in Create.
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// @brief Return the doxygen description about VPHomeImageTextView.
        /// </summary>
        /// <returns>The string of doxygen</returns>
        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Update View
        /// </summary>
        /// <param name="entity">display page entity</param>
        private void UpdateView(Entity entity)
        {
            // The UI data is used directly, while the extension may be null. With no extension,
            // both modes fall back to HighlightedOnly and UpdateProgress hides the bar.
            UIData uiData = GetUIData(entity);

            HomeExtension uiExtension = GetHomeExtension(entity);

            // A null title or subtitle becomes an empty string, so NeedDealWithTitle and
            // UpdateText see empty text rather than null.
            this.imageTitle = uiData.title ?? string.Empty;
            this.imageSubtitle = uiData.subtitle ?? string.Empty;

            // A null or whitespace-only mode falls back to HighlightedOnly. Any other string is
            // kept as given and compared case-sensitively; a string matching none of the three
            // names behaves like HighlightedOnly in every check.
            this.titleShowAttribute = string.IsNullOrWhiteSpace(uiExtension?.title_display_mode) ? "HighlightedOnly" : uiExtension.title_display_mode;
            this.subtitleShowAttribute = string.IsNullOrWhiteSpace(uiExtension?.subtitle_display_mode) ? "HighlightedOnly" : uiExtension.subtitle_display_mode;

            // UpdateText also recomputes tile visibility from the modes just read.
            UpdateText();

            UpdateProgress(uiExtension);

            // The tile is resized only when viewSize differs from the layout's last size; its
            // width follows viewSize, but its height stays at 12 units.
            if (textTileLayout.UnitSize != viewSize)
            {
                textTileLayout.UnitSize = viewSize;
                textTile.UnitSizeWidth = viewSize.Width;
            }

            textTile.UpdateLayout();
            textTileLayout.UpdateLayout();
        }

        /// <summary>
        /// Update Text
        /// </summary>
        private void UpdateText()
        {
            // A whitespace-only title, or any title in AccessibilityOnly mode, is written as an
            // empty MainText. imageTitle keeps the original text, so NeedDealWithTitle can still
            // return true.
            if (!string.IsNullOrWhiteSpace(this.imageTitle) && titleShowAttribute != "AccessibilityOnly")
            {
                textTile.MainText = this.imageTitle;
            }
            else
            {
                textTile.MainText = "";
            }

            // The subtitle follows the same rule; an empty SubText1 is what makes OnFocused
            // bottom-align the title.
            if (!string.IsNullOrWhiteSpace(this.imageSubtitle) && subtitleShowAttribute != "AccessibilityOnly")
            {
                textTile.SubText1 = this.imageSubtitle;
            }
            else
            {
                textTile.SubText1 = "";
            }

            TextTileVisibility();
        }

        /// <summary>
        /// Update Progress bar
        /// </summary>
        /// <param name="extension">extension data</param>
        private void UpdateProgress(HomeExtension extension)
        {
            // The bar is considered only when is_progress is exactly "1" and both display_from and
            // display_until are non-empty; display_current is optional.
            showProgress = string.Equals(extension?.is_progress, "1") &&
                           string.IsNullOrEmpty(extension?.display_from) == false &&
                           string.IsNullOrEmpty(extension?.display_until) == false;

            uint progress = 0;

            if (showProgress)
            {
                try
                {
                    // uint.Parse throws for non-numeric text, a negative value, a non-zero
                    // fraction or a value above uint.MaxValue; the catch below logs the exception
                    // and the three raw strings.
                    this.displayFrom = uint.Parse(extension.display_from, NumberStyles.Any, CultureInfo.InvariantCulture);
                    this.displayUntil = uint.Parse(extension.display_until, NumberStyles.Any, CultureInfo.InvariantCulture);
                    // When display_current is empty, displayCurrent keeps its value from an
                    // earlier update, or 0 on the first one.
                    if (string.IsNullOrEmpty(extension?.display_current) == false)
                    {
                        this.displayCurrent = uint.Parse(extension.display_current, NumberStyles.Any, CultureInfo.InvariantCulture);
                    }
                }
                catch (Exception ex)
                {
                    // After a failure, fields parsed before the exception keep their new values
                    // and the rest keep their earlier ones; the range check below then decides the
                    // bar.
                    FSLogger.Error(ex);
                    FSLogger.ErrorC("from-current-until = %s1-%s2-%s3",
                                     extension?.display_from,
                                     extension?.display_current,
                                     extension?.display_until);
                }

                // Percentage of the time elapsed. Example: from 100, current 130, until 200 gives
                // (30 / 100) * 100 = 30. An empty range, or a current time outside the range,
                // hides the bar.
                bool inRange = displayUntil > displayFrom && displayCurrent >= displayFrom && displayCurrent <= displayUntil;
                // The subtractions happen only when inRange holds, so the unsigned differences
                // cannot wrap. The double result is truncated: from 0, current 2, until 3 gives
                // 66.67, which becomes 66.
                progress = inRange ? (uint)(((displayCurrent - displayFrom) * 1.0d / (displayUntil - displayFrom)) * 100) : 0;
                // When current equals until, the percentage is exactly 100, the upper end this
                // check allows.
                if (inRange && progress >= 0 && progress <= 100)
                {
                    showProgress = true;

                    FSLogger.DebugC("Show progress for from-current-until = %d1-%d2-%d3, %d4%",
                                     displayFrom,
                                     displayCurrent,
                                     displayUntil,
                                     progress);
                }
                else
                {
                    showProgress = false;

                    FSLogger.ErrorC("Hide progress for from-current-until = %d1-%d2-%d3, %d4%",
                                     displayFrom,
                                     displayCurrent,
                                     displayUntil,
                                     progress);
                }
            }
            else
            {
                showProgress = false;

                FSLogger.DebugC("Hide progress 'is_progress' is NOT TRUE.");
            }

            // The range and value are set only when the bar will be used; otherwise the bar keeps
            // the values from an earlier update.
            if (showProgress)
            {
                textTile.ProgressBarVisibility = true;
                textTile.ProgressBarMinValue = 0;
                textTile.ProgressBarMaxValue = 100;
                textTile.ProgressBarCurrentValue = (int)progress;
            }

            // This line sets the final visibility and overrides the true set above. The bar shows
            // now only if the view is focused; otherwise OnFocused shows it later from
            // showProgress.
            textTile.ProgressBarVisibility = showProgress && this.Focused;
        }

        /// <summary>
        /// Check if we need to deal with Title and/or Subtitle
        /// </summary>
        /// <returns>true if yes, otherwise false</returns>
        protected virtual bool NeedDealWithTitle()
        {
            // Uses IsNullOrEmpty, so whitespace-only text counts as present here.
            // TextTileVisibility, OnFocused and OnUnfocused all gate their show and fade decisions
            // on this virtual check.
            if (string.IsNullOrEmpty(imageTitle) && string.IsNullOrEmpty(imageSubtitle))
            {
                return false;
            }

            return true;
        }
    }
}
