/*
 * A reusable list row for a billing screen that shows either a centred message (no entries, or the
 * list fetch failed) or a coupon entry with a title, a content line, a due date and an optional
 * apply button. The constructor builds the whole widget tree once, and OnBindItemView refills it
 * from a view model each time the row is bound. While the row has focus, lastFocusObj records
 * whether the text tile or the apply button holds the inner focus. Focus gain shows the button and
 * restores that inner focus. Focus loss hides the button again, and arrow, back and Return keys
 * move focus between the two parts. Clicks and executes are reported through EventMediator under
 * named events, carrying either the view model or its UniqueId.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// One instance is rebound to many view models, so every visual state (texts, focusability,
    /// input flags, separator) must be set again on each bind rather than at construction.
    /// </summary>
    class PromotionCodesTile : BillingListTile<BillingPromotionCodesItemViewModel>
    {
        /// <summary>
        /// Assigned only when OnBindItemView gets a non-null model; a null bind keeps the previous
        /// model here.
        /// </summary>
        private BillingPromotionCodesItemViewModel viewModel;
        private BillingLayout noItemLayout;
        private BillingTextBox noItemText;
        private BillingLayout contentLayout;
        private BillingLayout contentMainLayout;
        private BillingLayout contentMainUPLayout;
        private BillingLayout contentButtonLayout;
        private BillingTextTileSingleLine textTile;
        private BillingTextBox dueDataText;
        private BillingDivider separateLine;
        private BillingButtonText applyButton;
        /// <summary>
        /// Child that gets focus when the row regains it; it only ever holds textTile or
        /// applyButton, and starts as textTile in RenderMainLayout.
        /// </summary>
        private Component lastFocusObj;

        /// <summary>
        /// One-shot flag: set by an apply click so that the next FocusLost keeps lastFocusObj on
        /// the button; every FocusLost clears it.
        /// </summary>
        private bool isKeepLastFocusWhenFocusLost;
        /// <summary>
        /// Both flags must be exactly "Y"; "y", "N" or null give false, and then ShowButtonLayout
        /// leaves the button hidden.
        /// </summary>
        private bool IsNeedShowApplyButton()
        {
            return viewModel.ApplyYN == "Y" && viewModel.SubscribeYN == "Y";
        }
        /// <summary>
        /// Lets the owner know whether the apply button, not the text tile, was the last focused
        /// part.
        /// </summary>
        public bool IsLastFocusOnButtonLayout => lastFocusObj == applyButton;
        /// <summary>
        /// Separator state used when the row is not focused; bindings overwrite it, and FocusLost
        /// restores it.
        /// </summary>
        private bool isNeedShowSeparateLine = true;    
        /// <summary>
        /// Widgets are rendered before the handlers are attached. On focus the row itself keeps
        /// scale 1 while only the text tile grows by 5%.
        /// </summary>
        public PromotionCodesTile()
        {
            BillingLogger.Start();
            RenderMainLayout();
            this.Focusable = true;
            this.FocusGained += Tile_FocusGained;
            this.FocusLost += Tile_FocusLost;
            this.KeyEvent += Tile_OnKeyEvent;
            this.DefaultFocusMotionEnabled = true;
            this.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1, 1, 1));
            textTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.05f, 1.05f, 1));
        }
        /// <summary>
        /// Clears every text so a reused row never shows the previous model's data; focusability
        /// and input flags are left to the bind branches.
        /// </summary>
        private void ResetTile()
        {
            noItemText.Text = "";
            textTile.MainText = "";
            textTile.SubText1 = "";
            dueDataText.Text = "";
        }
        /// <summary>
        /// Order matters: texts are cleared first, so a null model yields an empty row that keeps
        /// the previous focus settings. An item type other than the three handled leaves the focus
        /// and input settings from the last bind, but the separator is still refreshed. Example: a
        /// coupon bound with isNotLastItem false gets no separator line.
        /// </summary>
        public override void OnBindItemView(BillingPromotionCodesItemViewModel viewModel, bool isNotLastItem)
        {
            BillingLogger.Start();
            ResetTile();
            if (viewModel == null)
                return;

            this.viewModel = viewModel;

            // Message rows cannot take focus and ignore hover, touch and tap, so the apply button
            // can never appear on them.
            if (viewModel.ItemType == PROMOTION_ITEM_TYPE.NO_ITEM || viewModel.ItemType == PROMOTION_ITEM_TYPE.FETCH_LIST_FAILED)
            {
                BindNoItemText();
                isNeedShowSeparateLine = false;
                this.Focusable = false;
                textTile.InputEnabler["Hover"] = false;
                textTile.InputEnabler["Touch"] = false;
                textTile.InputEnabler["Tap"] = false;
            }
            else if (viewModel.ItemType == PROMOTION_ITEM_TYPE.COUPON_CODE)
            {
                BindCouponData();      
                // A separator is drawn under every coupon except the last one in the list.
                isNeedShowSeparateLine = isNotLastItem;
                this.Focusable = true;     
                textTile.InputEnabler["Hover"] = true;
                textTile.InputEnabler["Touch"] = true;
                textTile.InputEnabler["Tap"] = true;
            }

            UpdateSeparateLine(isNeedShowSeparateLine);
        }

        /// <summary>
        /// Picks the resource string by item type, then makes the message layout's background fully
        /// transparent (alpha 0).
        /// </summary>
        private void BindNoItemText()
        {
            BillingLogger.Start();
            if (viewModel == null)
                return;

            if (viewModel.ItemType == PROMOTION_ITEM_TYPE.NO_ITEM)
            {
                noItemText.Text = CommonReosurce.GetTextResource("TV_SID_PAYMENT_NO_COUPON_AVAIL");
            }
            else if (viewModel.ItemType == PROMOTION_ITEM_TYPE.FETCH_LIST_FAILED)
            {
                noItemText.Text = CommonReosurce.GetTextResource("COM_FAILED_FETCH_LIST");
            }

            noItemLayout.BackgroundColor = new Color(1, 1, 1, 0);
           
        }
        /// <summary>
        /// The title goes through ReverseOSD.ConvertBracketIfReverseOSD, but the content is shown
        /// unchanged. The due date is shown only when the string is longer than 8 characters.
        /// Otherwise, or when it is null, the text stays empty from ResetTile. When shown, the
        /// formatted date gets a leading "-".
        /// </summary>
        private void BindCouponData()
        {
            BillingLogger.Start();
            if (viewModel == null)
                return;
            textTile.MainText = ReverseOSD.ConvertBracketIfReverseOSD(viewModel.Title);
            textTile.SubText1 = (viewModel.Content);
            textTile.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane220";

            if (viewModel.DueDate != null && viewModel.DueDate.Length > 8)
            {
                dueDataText.Text = "-" + UIUtil.GetYMDFormatString(viewModel.DueDate);
  
            }
        }
        /// <summary>
        /// Both the message layout and the content layout get the row's full unit size; they
        /// overlap at position (0,0), and per bind only one of them has visible text.
        /// </summary>
        public override void UpdateLayout()
        {
            BillingLogger.Info($"UpdateLayout, Width: {UnitSizeWidth}, Height: {UnitSizeHeight}");

            noItemLayout.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);
            noItemLayout.UpdateLayout();

            contentLayout.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);            
            contentLayout.UpdateLayout();

            textTile.UpdateLayout();
        }
        /// <summary>
        /// The 1-unit spacer above the text tile and the 1-unit divider below it are shown or
        /// hidden as a pair. After that, contentMainLayout is laid out again so the change takes
        /// effect.
        /// </summary>
        private void UpdateSeparateLine(bool visiable)
        {
            BillingLogger.Start();
            if (visiable)
            {
                contentMainUPLayout.Show();
                separateLine.Show();
            }
            else
            {
                contentMainUPLayout.Hide();
                separateLine.Hide();
            }

            contentMainLayout.UpdateLayout();
        }
        /// <summary>
        /// The flag is set before KillFocus so that a focus loss triggered by the click keeps
        /// lastFocusObj on the button, and the row returns to it later. Also called from the Return
        /// key with null arguments.
        /// </summary>
        private void OnApplyButton_ClickedEvent(object sender, EventArgs e)
        {
            BillingLogger.Start();
            isKeepLastFocusWhenFocusLost = true;
            applyButton.KillFocus();
            lastFocusObj = applyButton;
            EventMediator.Trigger("PROMOTIONAL_CODES_TILE_BUTTON_CLICK_EVENT", viewModel);
        }

        /// <summary>
        /// Acts only on focusable rows (coupons). It first pulls focus back from the apply button,
        /// then reports the item's UniqueId.
        /// </summary>
        private void OnTextTileExecute(object sender, Component.ExecuteEventArgs e)
        {
            BillingLogger.Start();

            if (this.Focusable)
            {
                FocusFromApplyButtonToTextTile();               
                EventMediator.Trigger("PROMOTIONAL_CODES_TILE_MOUSE_CLICK_EVENT", viewModel.UniqueId);
            }
        }
        /// <summary>
        /// A KPI select event is logged before focus moves. lastFocusObj is updated so FocusGained
        /// and the key handler know the button is active.
        /// </summary>
        private void FocusFromTextTileToApplyButton()
        {
            BillingLogger.Start();
            BillingKPILog.Instance.SendEventLog(BLKPIEventCategory.KPI_UI_SELECT);
            textTile.KillFocus();                     
            applyButton.SetFocus();
            lastFocusObj = applyButton;                       
        }     
        /// <summary>
        /// Records the text tile as the active part before giving it focus.
        /// </summary>
        private void FocusFromApplyButtonToTextTile()
        {
            BillingLogger.Start();
            applyButton.KillFocus();
            lastFocusObj = textTile;
            textTile.SetFocus();
        }
        /// <summary>
        /// Only key-down events are handled. Right moves to the visible button when the text tile
        /// is active. Left or XF86Back returns to the text tile when the button is active. Return
        /// on the button acts as a click. The detent_key_device branches behave the same as the
        /// others apart from logging. Returning true consumes the key, and false leaves it to the
        /// default focus motion enabled in the constructor.
        /// </summary>
        private bool Tile_OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}, deveice name: {e.Key.DeviceName}");
            if (e.Key.State == Key.StateType.Down)
            {
                if (ReverseOSD.IsRightKey(e.Key.KeyPressedName))
                {
                    if (e.Key.DeviceName == "detent_key_device")
                    {
                        if (applyButton.Visibility == true && lastFocusObj == textTile)
                        {
                            FocusFromTextTileToApplyButton();
                            return true;
                        }
                    }
                    else
                    {
                        if (applyButton.Visibility == true && lastFocusObj == textTile)
                        {
                            FocusFromTextTileToApplyButton();
                            return true;
                        }
                    }
                }
                else if (ReverseOSD.IsLeftKey(e.Key.KeyPressedName) || e.Key.KeyPressedName == "XF86Back")
                {
                    if (e.Key.DeviceName == "detent_key_device")
                    {
                        if (lastFocusObj == applyButton)
                        {
                            FocusFromApplyButtonToTextTile();
                            return true;
                        }
                    }
                    else
                    {
                        BillingLogger.Info("Button Left || XF86Back");
                        if (lastFocusObj == applyButton)
                        {
                            FocusFromApplyButtonToTextTile();
                            return true;
                        }
                    }
                }
                else if (e.Key.KeyPressedName == "Return" && lastFocusObj == applyButton)
                {
                    OnApplyButton_ClickedEvent(null, null);
                    return true;
                }
            }


            return false;
        }       
        /// <summary>
        /// Does nothing if the button is already visible or the model's flags forbid it. Otherwise
        /// it shows the button, relays its layout and lowers that layout to the bottom of its
        /// siblings.
        /// </summary>
        private void ShowButtonLayout()
        {
            BillingLogger.Start();
            if (applyButton.Visibility == true || IsNeedShowApplyButton() == false)
            {
                return;
            }
            applyButton.Show();
            contentButtonLayout.UpdateLayout();
            contentButtonLayout.LowerToBottom();

        }
        /// <summary>
        /// The hidden button is also made unfocusable, so default focus motion cannot land on it.
        /// </summary>
        private void HideButtonLayout()
        {
            BillingLogger.Start();
            if (applyButton.Visibility == false)
            {
                return;
            }
            applyButton.Hide();
            applyButton.Focusable = false;
            contentButtonLayout.UpdateLayout();
        }
        /// <summary>
        /// Order: show the button if allowed, hide the separator, raise the row among its siblings,
        /// then hand focus to whichever part was active last.
        /// </summary>
        public override void Tile_FocusGained(object sender, EventArgs e)
        {
            BillingLogger.Info($"lastFocusComponent={lastFocusObj}");
            ShowButtonLayout();
            UpdateSeparateLine(false);
            RaiseToTop();          
            lastFocusObj.SetFocus();
        }
        /// <summary>
        /// Both parts drop focus. Unless an apply click set the flag, the next focus gain starts on
        /// the text tile. The button is then hidden and the separator restored to the value from
        /// the last bind.
        /// </summary>
        public override void Tile_FocusLost(object sender, EventArgs e)
        {
            BillingLogger.Info($"lastFocusComponent={lastFocusObj}");
            textTile.KillFocus();            
            applyButton.KillFocus();
            if(isKeepLastFocusWhenFocusLost == false)
            {
                lastFocusObj = textTile;
            }
            isKeepLastFocusWhenFocusLost = false;
            HideButtonLayout();            
            UpdateSeparateLine(isNeedShowSeparateLine);
        }

        /// <summary>
        /// Build order is required. The button layout adds applyButton, and the content layout adds
        /// textTile, separateLine and contentButtonLayout, so those must exist first. Both
        /// top-level layouts sit at (0,0). The row's width is a fraction of its parent, and its
        /// height is fixed at PROMOTION_ITEM_H.
        /// </summary>
        private void RenderMainLayout()
        {
            BillingLogger.Start();

            RenderNoItemText();
            RenderNoItemLayout();
            this.Add(noItemLayout);

            RenderTextTile();
            RenderSeparateLine();
            RenderApplyButton();
            RenderContentButtonLayout();
            RenderContentLayout();
            this.Add(contentLayout);

            this.Focusable = true;
            LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            UnitSizeHeight = OSDDefines.PROMOTION_ITEM_H;
            MinimumUnitSize = new UnitSize(1, 1);

            lastFocusObj = textTile;
          
            
        }        
        /// <summary>
        /// Each Render method returns early if its widget already exists, so a repeated call does
        /// not create duplicates.
        /// </summary>
        private void RenderNoItemText()
        {
            BillingLogger.Start();
            if (noItemText != null)
            {
                return;
            }

            noItemText = new BillingTextBox("C_TextBoxSingleLine_01");
            noItemText.EnableMarkup = true;
            noItemText.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            noItemText.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            noItemText.HorizontalAlign = HorizontalAlignment.Center;
            noItemText.VerticalAlign = VerticalAlignment.Center;
            noItemText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE500;
            noItemText.PointSize = Tizen.TV.FLUX.Component.Constant.T28;
            noItemText.ThemeTextColorPreset = "CP_Info150";
        }
        private void RenderNoItemLayout()
        {
            BillingLogger.Start();
            if (noItemLayout != null)
            {
                return;
            }
            
            noItemLayout = new BillingLayout(Tizen.TV.FLUX.Component.LayoutTypes.Linear);
            noItemLayout.UnitPosition = new UnitPosition(0, 0);
            noItemLayout.LayoutParam.Align = Tizen.TV.FLUX.Component.Aligns.Center;
            noItemLayout.Add(noItemText);
        }     

        /// <summary>
        /// The text tile itself is not focusable by default motion; focus reaches it only through
        /// SetFocus calls in this class. Main and sub texts share the width with weights 50 and 35.
        /// Each element lookup is checked for null, so a template without that element is skipped.
        /// </summary>
        private void RenderTextTile()
        {
            BillingLogger.Start();
            if (textTile != null)
            {
                return;
            }

            textTile = new BillingTextTileSingleLine("C_TextTileSingleLine_02");
            textTile.Focusable = false;
            textTile.DefaultFocusMotionEnabled = false;
            textTile.ImageBoxVisibility = false;
            textTile.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.FillToParent;
            textTile.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            textTile.Execute += OnTextTileExecute;


            Layout checkBoxLayout = textTile.GetElement("CheckBoxLayout") as Layout;
            if (checkBoxLayout != null)
            {
                checkBoxLayout.LayoutParam.Padding.Left = OSDDefines.TEXT_TILE_LEFT_OR_RIGHT_PADDING;
                checkBoxLayout.LayoutParam.Padding.Right = OSDDefines.TEXT_TILE_LEFT_OR_RIGHT_PADDING;
            }

            TextBox mainTextBox = textTile.GetElement("MainText") as TextBox;
            if (mainTextBox != null)
            {
                mainTextBox.LayoutParam.Weight = 50;
                mainTextBox.EnableMarkup = true;
            }

            TextBox subTextBox1 = textTile.GetElement("SubText1") as TextBox;
            if (subTextBox1 != null)
            {
                subTextBox1.LayoutParam.Weight = 35;
                subTextBox1.OverflowOption = 4;
            }


            // The due-date text is built here because it lives inside the text tile's
            // ComponentArea rather than in the row's own layouts.
            dueDataText = new BillingTextBox("C_TextBoxSingleLine_01");
            dueDataText.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            dueDataText.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            dueDataText.UnitSize = new UnitSize(21, 6);
            dueDataText.HorizontalAlign = HorizontalAlignment.End;
            dueDataText.VerticalAlign = VerticalAlignment.Center;
            dueDataText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
            dueDataText.PointSize = Tizen.TV.FLUX.Component.Constant.T28;
            dueDataText.ThemeTextColorPreset = "CP_Info1100";
            dueDataText.OverflowOption = 4;
            // The component area is given the same 21x6 unit size as the due-date box it holds.
            textTile.ComponentAreaUnitSize = new UnitSize(21, 6);
            if (textTile.GetElement("ComponentArea") is Component memoComponent)
            {
                // Propagating state lets the due-date text follow the text tile's states, such as
                // focused.
                memoComponent.EnablePropagateState = true;
                memoComponent.Add(dueDataText);
            }


            textTile.UpdateLayout();
        }
        private void RenderSeparateLine()
        {
            BillingLogger.Start();
            if (separateLine != null)
            {
                return;
            }
            // A horizontal divider one unit high spanning a fraction of the width.
            separateLine = new BillingDivider("DividerH");
            separateLine.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            separateLine.UnitSizeHeight = 1;
            separateLine.MinimumUnitSize = new UnitSize(1, 1);
        }
        private void RenderApplyButton()
        {
            BillingLogger.Start();
            if (applyButton != null)
            {
                return;
            }

            // Created hidden and unfocusable; only ShowButtonLayout makes it visible, and only for
            // models whose flags allow it.
            applyButton = new BillingButtonText("C_ButtonBasicText_01");
            applyButton.Focusable = false;
            applyButton.Name = "applyButton";
            applyButton.Text = CommonReosurce.GetTextResource("COM_IDS_TXT_HOLIDAY_APPLY");
            applyButton.LayoutParam.WidthResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fraction;
            applyButton.LayoutParam.HeightResizePolicy = Tizen.TV.FLUX.Component.ResizePolicyTypes.Fixed;
            applyButton.UnitSizeHeight = OSDDefines.COMMON_TILE_BUTTON_H;
            applyButton.ClickedEvent += OnApplyButton_ClickedEvent;
            applyButton.Hide();
        }
        private void RenderContentButtonLayout()
        {
            BillingLogger.Start();
            if (contentButtonLayout != null)
                return;

            // Holds the apply button at the end of the row with weight 35. Clipping is disabled so
            // the button is not cut at the layout's edges.
            contentButtonLayout = new BillingLayout(LayoutTypes.Linear);
            contentButtonLayout.UnitPosition = new UnitPosition(0, 0);
            contentButtonLayout.LayoutParam.Align = Aligns.End;
            contentButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fraction;
            contentButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            contentButtonLayout.LayoutParam.Weight = 35;
            contentButtonLayout.MinimumUnitSize = new UnitSize(29, 9);
            contentButtonLayout.ClippingMode = ClippingModeType.Disabled;

            contentButtonLayout.Add(applyButton);
        }
        private void RenderContentLayout()
        {
            BillingLogger.Start();
            if (contentLayout != null)
                return;

            // A flex layout with stack rearrangement and 2-unit padding and gaps. The main part
            // (weight 114) sits before the button part (weight 35).
            contentLayout = new BillingLayout(LayoutTypes.Flex);
            contentLayout.UnitPosition = new UnitPosition(0, 0);
            contentLayout.LayoutParam.Align = Aligns.Center;
            contentLayout.LayoutParam.Rearrange = RearrangeRules.RearrangeStack;
            contentLayout.LayoutParam.Padding.Left = 2;
            contentLayout.LayoutParam.Padding.Right = 2;
            contentLayout.LayoutParam.ItemGap = 2;

            contentMainLayout = new BillingLayout(LayoutTypes.Linear);
            contentMainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fraction;
            contentMainLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            contentMainLayout.LayoutParam.Weight = 114;
            contentMainLayout.MinimumUnitSize = new UnitSize(70, 12);
            contentMainLayout.LayoutParam.Align = Aligns.Center;
            contentMainLayout.LayoutParam.Padding.Top = 0;
            contentMainLayout.LayoutParam.ItemGap = 0;

            // A 1-unit spacer toggled together with the 1-unit divider below the text tile.
            contentMainUPLayout = new BillingLayout(LayoutTypes.Linear);
            contentMainUPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fraction;
            contentMainUPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;

            contentMainUPLayout.UnitSizeHeight = 1;
            contentMainUPLayout.LayoutParam.Align = Aligns.Bottom;

            contentLayout.Add(contentMainLayout);
            contentLayout.Add(contentButtonLayout);

            // Child order sets the vertical stack: spacer, text tile, divider.
            contentMainLayout.Add(contentMainUPLayout);
            contentMainLayout.Add(textTile);
            contentMainLayout.Add(separateLine);


            
        }


        /// <summary>
        /// The Disposed check makes a second call a no-op. The row's own handlers are detached for
        /// any dispose type. Child handlers are detached and both layout trees removed and disposed
        /// only for explicit disposal, before the base class runs.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info("Dispose");
            if (this.Disposed)
                return;

            this.FocusGained -= Tile_FocusGained;
            this.FocusLost -= Tile_FocusLost;
            this.KeyEvent -= Tile_OnKeyEvent;

            if (type == DisposeTypes.Explicit)
            {
                if(applyButton != null)
                {
                    applyButton.ClickedEvent -= OnApplyButton_ClickedEvent;
                }

                if(textTile != null)
                    textTile.Execute -= OnTextTileExecute;

                if (contentLayout != null)
                {
                    this.Remove(contentLayout);
                    contentLayout.DisposeAll();
                    contentLayout = null;
                }                
                if (noItemLayout != null)
                {
                    this.Remove(noItemLayout);
                    noItemLayout.DisposeAll();
                    noItemLayout = null;
                }
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Builds the speech text by appending main text, sub text and due date in that order,
        /// starting from an empty string; fields cleared by ResetTile add empty strings.
        /// </summary>
        public override string Tile_Tts()
        {
            BillingLogger.Start();
            string result = TtsUtil.ConcatTtsText("", textTile.MainText);
            result = TtsUtil.ConcatTtsText(result, textTile.SubText1);
            result = TtsUtil.ConcatTtsText(result, dueDataText.Text);
            return result;
        }
    }
}
