/*
 * Renders one row of a card management list. The row is either a centred "no available" message or
 * a card entry, made of a text tile with a card icon, a divider and a side column holding a delete
 * button and an optional ZIP code button. OnBindItemView chooses between these two layouts for
 * each model and decides whether the divider shows. The focus handlers show the buttons and raise
 * the row only while it holds focus. The text tile and both buttons are built non-focusable, so
 * focus inside the row is tracked by hand in lastFocusObj; key handling moves it between them, and
 * button clicks are reported through EventMediator with the button's name.
 */
using System;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.Core.Utils;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace com.quavilor.tv.CSBilling.FluxView;

/// <summary>
/// The children are created once and rebound to a new CardManagementItemModel on each
/// OnBindItemView call, so every per-item value must be reset or reassigned there.
/// </summary>
internal class CardManagementListTile : BillingListTile<CardManagementItemModel>
{
    /// <summary>
    /// Attached to the button column in RenderContentButtonLayout, and detached and disposed only
    /// on explicit disposal.
    /// </summary>
    private TapGestureDetector tapGestureDetector;
    /// <summary>
    /// Sent as the payload of the tile button click event so listeners can tell which of the two
    /// buttons was pressed.
    /// </summary>
    public readonly string ZIPCODE_BUTTON_NAME = "CardManagementTile_ZIPCodeButton";
    public readonly string DELETE_BUTTON_NAME = "CardManagementTile_DeleteButton";
    /// <summary>
    /// Set only by OnBindItemView with a non-null model. Layout, focus and property accessors read
    /// it without a null check, so a model must be bound before those run.
    /// </summary>
    private CardManagementItemModel model;

    /// <summary>
    /// True only when the device reports country code "US" and the bound card has a non-empty zip
    /// code. ShowButtonLayout uses it to decide whether the ZIP code button appears.
    /// </summary>
    private bool IsNeedShowZipCodeButton()
    {
        return "US" == TVStatusGetter.Instance.GetCountrycode() && model.ZipCode != "";
    }

    private BillingLayout noItemLayout;
    private BillingTextBox noItemText;

    private BillingLayout contentLayout;
    private BillingLayout contentLPLayout;
    private BillingLayout contentMainLayout;
    private BillingLayout contentMainUPLayout;
    private BillingLayout contentButtonLayout;

    private BillingTextTileSingleLine textTile;
    private BillingImageBox cardImage;
    private BillingButtonText deleteButton;
    private BillingButtonText zipCodeButton;
    private BillingDivider separateLine;

    /// <summary>
    /// ResetTile clears this on every bind and only card rows fill it from the model, so a
    /// no-result row keeps an empty id.
    /// </summary>
    public string CardId { get; private set; } = "";

    /// <summary>
    /// The child that should hold focus inside the tile: the text tile, the ZIP code button or the
    /// delete button. It starts as the text tile, FocusGained restores focus to it, and the key
    /// handler branches on it to pick where arrow keys move.
    /// </summary>
    private Component lastFocusObj;
    /// <summary>
    /// Set by a button click so the next FocusLost keeps lastFocusObj on that button instead of
    /// resetting it to the text tile. FocusLost clears it again.
    /// </summary>
    private bool isKeepLastFocusWhenFocusLost;
    public bool IsLastFocusOnButtonLayout => lastFocusObj == zipCodeButton || lastFocusObj == deleteButton;

    /// <summary>
    /// Selects the focused or unfocused card icon variant; it is true between FocusGained and
    /// FocusLost.
    /// </summary>
    private bool useFocusedPaymentIcon;

    /// <summary>
    /// Whether the divider under the text tile shows while the tile is unfocused. It is false for
    /// the no-result row and for the last item.
    /// </summary>
    private bool isNeedShowSeparateLine = true;

    /// <summary>
    /// Reads and writes the bound model directly, so assigning a new zip code changes what
    /// IsNeedShowZipCodeButton returns the next time the buttons are shown.
    /// </summary>
    public string ZipCode
    {
        get => model.ZipCode;
        set => model.ZipCode = value;
    }

    /// <summary>
    /// Builds the view tree before hooking the events, because the handlers touch textTile and the
    /// buttons. The tile itself keeps scale 1 when focused while the inner text tile grows to 1.05,
    /// so only the card part zooms.
    /// </summary>
    public CardManagementListTile()
    {
        BillingLogger.Start("");
        RenderMainLayout();
        Focusable = true;
        KeyEvent += Tile_OnKeyEvent;
        FocusGained += Tile_FocusGained;
        FocusLost += Tile_FocusLost;
        DefaultFocusMotionEnabled = true;
        UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1, 1, 1));
        textTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1.05f, 1.05f, 1));
    }

    /// <summary>
    /// Clears the per-item text and id, so a reused tile shows nothing stale when the next model is
    /// null or a no-result row.
    /// </summary>
    private void ResetTile()
    {
        useFocusedPaymentIcon = false;
        CardId = string.Empty;
        textTile.MainText = string.Empty;
        textTile.SubText1 = string.Empty;
    }

    /// <summary>
    /// Resets first, then returns early on a null model, which leaves the previous model field and
    /// layout visibility in place. A NORESULT item makes the tile non-focusable and drops its
    /// divider. Any other item makes the tile focusable and shows the divider unless it is the last
    /// one; for example, isNotLastItem false hides it on the final row.
    /// </summary>
    public override void OnBindItemView(CardManagementItemModel model, bool isNotLastItem)
    {
        BillingLogger.Start("");

        ResetTile();
        if (model == null)
        {
            return;
        }

        this.model = model;

        if (model.ItemType == CARD_LIST_ITEM_TYPE.NORESULT)
        {
            BindNoItemText();
            contentLayout.Hide();
            noItemLayout.Show();
            isNeedShowSeparateLine = false;
            Focusable = false;
        }
        else
        {
            BindItemData();
            noItemText.Text = string.Empty;
            noItemLayout.Hide();
            contentLayout.Show();
            isNeedShowSeparateLine = isNotLastItem;
            Focusable = true;
        }

        UpdateSeparateLine(isNeedShowSeparateLine);
    }

    /// <summary>
    /// Inserts the localized card label into the {0} placeholder of the no-available text and gives
    /// the layout a fully transparent background.
    /// </summary>
    private void BindNoItemText()
    {
        BillingLogger.Start("");
        if (model == null)
        {
            return;
        }

        var cardStr = CommonReosurce.GetTextResource("COM_SID_CREDIT_DEBIT_CARD", null);
        noItemText.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_MIX_CAMAY_NO_AVAILABLE_DOT").Replace("{0}", cardStr);
        noItemLayout.BackgroundColor = new Color(0, 0, 0, 0);
    }

    /// <summary>
    /// Copies the card name and the formatted last four digits into the text tile, then loads the
    /// icon for the card type. The icon uses useFocusedPaymentIcon, which ResetTile has just set to
    /// false, so a freshly bound row shows the unfocused icon.
    /// </summary>
    private void BindItemData()
    {
        BillingLogger.Start("");
        if (model == null)
        {
            BillingLogger.Err("item == null");
            return;
        }

        CardId = model.CardId;
        textTile.MainText = model.CardName;
        textTile.SubText1 = PaymentMethodUtil.FormatLast4CCDigitDisplay(model.CardAccountLast4Number);
        textTile.ThemeColor["PlaneColorInternal"].ColorPreset = "CP_Plane220";
        UpdateCardImage(model.CardType, useFocusedPaymentIcon);
    }

    /// <summary>
    /// Gives both alternative layouts the tile's full unit size, since only one of them is shown at
    /// a time. It then reloads the icon so the component area is resized again from the image's
    /// natural width.
    /// </summary>
    public override void UpdateLayout()
    {
        BillingLogger.Info($"UpdateLayout, Width: {UnitSizeWidth}, Height: {UnitSizeHeight}");

        noItemLayout.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);
        noItemLayout.UpdateLayout();

        contentLayout.UnitSize = new UnitSize(UnitSizeWidth, UnitSizeHeight);
        contentLayout.UpdateLayout();
        UpdateCardImage(model.CardType, useFocusedPaymentIcon);
    }

    /// <summary>
    /// The one-unit row above the text tile and the divider below it are shown and hidden together.
    /// contentMainLayout is laid out again so the change takes effect.
    /// </summary>
    private void UpdateSeparateLine(bool visiable)
    {
        BillingLogger.Start("");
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
    /// Sets the keep flag, kills the button's focus and records the button as lastFocusObj before
    /// triggering the event. When the tile then loses focus, FocusLost keeps lastFocusObj on this
    /// button and the next FocusGained returns focus to it.
    /// </summary>
    private void OnZipCodeButton_ClickedEvent(object sender, EventArgs e)
    {
        BillingLogger.Start("");
        isKeepLastFocusWhenFocusLost = true;
        zipCodeButton.KillFocus();
        lastFocusObj = zipCodeButton;
        EventMediator.Trigger(
            "CARD_MANAGEMENT_TILE_BUTTON_CLICK_EVENT",
            ZIPCODE_BUTTON_NAME);
    }

    /// <summary>
    /// Same sequence as the ZIP code handler; the delete button becomes the remembered focus, and
    /// the payload is DELETE_BUTTON_NAME.
    /// </summary>
    private void OnDeleteButton_ClickedEvent(object sender, EventArgs e)
    {
        BillingLogger.Start("");
        isKeepLastFocusWhenFocusLost = true;
        deleteButton.KillFocus();
        lastFocusObj = deleteButton;
        EventMediator.Trigger(
            "CARD_MANAGEMENT_TILE_BUTTON_CLICK_EVENT",
            DELETE_BUTTON_NAME);
    }

    /// <summary>
    /// Non-focusable no-result rows ignore execution. For a card row, focus moves back to the text
    /// tile and is announced before the event carries the model's UniqueId.
    /// </summary>
    private void OnTextTileExecute(object sender, Component.ExecuteEventArgs e)
    {
        BillingLogger.Info($"Focusable: {Focusable}");
        if (Focusable)
        {
            FocusFromButtonLayoutToTextTile();
            EventMediator.Trigger(
                "CARD_MANAGEMENT_TILE_MOUSE_CLICK_EVENT",
                model.UniqueId);
        }
    }

    /// <summary>
    /// Kills focus on whichever child held it, then prefers the ZIP code button when visible and
    /// otherwise takes the delete button, which ShowButtonLayout always shows while the tile is
    /// focused.
    /// </summary>
    private void FocusFromTextTileToButtonLayout()
    {
        BillingLogger.Start("");

        lastFocusObj.KillFocus();
        if (zipCodeButton.Visibility)
        {
            zipCodeButton.SetFocus();
            lastFocusObj = zipCodeButton;
        }
        else
        {
            deleteButton.SetFocus();
            lastFocusObj = deleteButton;
        }
    }

    /// <summary>
    /// After focus moves, the text from Tile_Tts is played, so returning from a button announces
    /// the card name and digits again.
    /// </summary>
    private void FocusFromButtonLayoutToTextTile()
    {
        BillingLogger.Info($"lastFocusObj={lastFocusObj}");
        lastFocusObj.KillFocus();
        lastFocusObj = textTile;
        textTile.SetFocus();
        TtsWrapper.Instance.Play(Tile_Tts(), false);
    }

    private void FocusFromZipCodeButtonToDeleteButton()
    {
        BillingLogger.Start("");

        zipCodeButton.KillFocus();
        deleteButton.SetFocus();
        lastFocusObj = deleteButton;
    }

    private void FocusFromDeleteButtonToZipCodeButton()
    {
        BillingLogger.Start("");

        deleteButton.KillFocus();
        zipCodeButton.SetFocus();
        lastFocusObj = zipCodeButton;
    }

    /// <summary>
    /// Acts only on key-down events and returns true when the key is consumed; key-up and unlisted
    /// keys return false.
    /// </summary>
    private bool Tile_OnKeyEvent(object sender, View.KeyEventArgs e)
    {
        BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}, deveice name: {e.Key.DeviceName}");

        if (e.Key.State == Key.StateType.Down)
        {
            // Right is always consumed. Which child takes focus depends on the input device and on
            // lastFocusObj.
            if (ReverseOSD.IsRightKey(e.Key.KeyPressedName))
            {
                // On detent_key_device, Right steps from the ZIP code button to delete; from any
                // other child it goes through FocusFromTextTileToButtonLayout.
                if (e.Key.DeviceName == "detent_key_device")
                {
                    if (lastFocusObj == zipCodeButton)
                    {
                        FocusFromZipCodeButtonToDeleteButton();
                        return true;
                    }

                    FocusFromTextTileToButtonLayout();
                    return true;
                }

                // From other devices, Right does nothing once a button holds focus and otherwise
                // moves from the text tile to the button column.
                if (lastFocusObj == zipCodeButton || lastFocusObj == deleteButton)
                {
                    return true;
                }

                FocusFromTextTileToButtonLayout();
                return true;
            }

            // Left and the back key share this branch. With the text tile focused, neither device
            // path returns true, so the key falls through to return false.
            if ((ReverseOSD.IsLeftKey(e.Key.KeyPressedName) || e.Key.KeyPressedName == "XF86Back"))
            {
                // On detent_key_device, delete steps back to ZIP code when that button is visible
                // and otherwise to the text tile, and ZIP code steps to the text tile.
                if (e.Key.DeviceName == "detent_key_device")
                {
                    if (lastFocusObj == deleteButton)
                    {
                        if (zipCodeButton.Visibility)
                        {
                            FocusFromDeleteButtonToZipCodeButton();
                            return true;
                        }

                        FocusFromButtonLayoutToTextTile();
                        return true;
                    }

                    if (lastFocusObj == zipCodeButton)
                    {
                        FocusFromButtonLayoutToTextTile();
                        return true;
                    }
                }
                else
                {
                    BillingLogger.Info("Button Left || XF86Back");
                    // From other devices, either button returns focus straight to the text tile.
                    if (lastFocusObj == zipCodeButton || lastFocusObj == deleteButton)
                    {
                        FocusFromButtonLayoutToTextTile();
                        return true;
                    }
                }
            }
            else if (e.Key.KeyPressedName == "Up")
            {
                if (lastFocusObj == deleteButton && zipCodeButton.Visibility)
                {
                    FocusFromDeleteButtonToZipCodeButton();
                    return true;
                }
            }
            else if (e.Key.KeyPressedName == "Down")
            {
                // Down moves only from ZIP code to delete; from any other child it is not
                // consumed.
                if (lastFocusObj == zipCodeButton)
                {
                    FocusFromZipCodeButtonToDeleteButton();
                    return true;
                }
            }
            else if (e.Key.KeyPressedName == "Return")
            {
                if (lastFocusObj == zipCodeButton)
                {
                    OnZipCodeButton_ClickedEvent(null, null);
                }
                else if (lastFocusObj == deleteButton)
                {
                    OnDeleteButton_ClickedEvent(null, null);
                }

                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Shows delete unconditionally and ZIP code only when IsNeedShowZipCodeButton holds, then lays
    /// out the column and lowers it to the bottom of its siblings' drawing order.
    /// </summary>
    private void ShowButtonLayout()
    {
        BillingLogger.Start("");
        deleteButton.Show();
        if (IsNeedShowZipCodeButton())
        {
            zipCodeButton.Show();
        }

        contentButtonLayout.UpdateLayout();
        contentButtonLayout.LowerToBottom();
    }

    /// <summary>
    /// Hides both buttons regardless of the ZIP code rule, so the next ShowButtonLayout decides
    /// their visibility afresh.
    /// </summary>
    private void HideButtonLayout()
    {
        BillingLogger.Info(" ");
        deleteButton.Hide();
        zipCodeButton.Hide();
        contentButtonLayout.UpdateLayout();
    }

    /// <summary>
    /// Switches to the focused icon, shows the buttons, hides the divider and raises the tile above
    /// its siblings. It then passes focus to lastFocusObj, which is the text tile unless a button
    /// click kept a button.
    /// </summary>
    public override void Tile_FocusGained(object sender, EventArgs e)
    {
        BillingLogger.Info($"lastFocusComponent={lastFocusObj}");
        useFocusedPaymentIcon = true;
        UpdateCardImage(model.CardType, useFocusedPaymentIcon);
        ShowButtonLayout();
        UpdateSeparateLine(false);
        RaiseToTop();
        lastFocusObj.SetFocus();
    }

    /// <summary>
    /// Kills focus on all three children. Unless a button click has just set
    /// isKeepLastFocusWhenFocusLost, it resets lastFocusObj to the text tile so the next focus
    /// starts on the card. The flag is cleared here in every case, so it lasts for only one focus
    /// loss.
    /// </summary>
    public override void Tile_FocusLost(object sender, EventArgs e)
    {
        BillingLogger.Info($"lastFocusComponent: {lastFocusObj}");
        useFocusedPaymentIcon = false;
        UpdateCardImage(model.CardType, useFocusedPaymentIcon);
        textTile.KillFocus();
        zipCodeButton.KillFocus();
        deleteButton.KillFocus();

        if (!isKeepLastFocusWhenFocusLost)
        {
            lastFocusObj = textTile;
        }
        isKeepLastFocusWhenFocusLost = false;
        HideButtonLayout();
        UpdateSeparateLine(isNeedShowSeparateLine);
    }

    /// <summary>
    /// Builds children before their parents: the text tile, divider and buttons must exist before
    /// RenderContentButtonLayout and RenderContentLayout add them. lastFocusObj is set last, once
    /// textTile exists.
    /// </summary>
    private void RenderMainLayout()
    {
        BillingLogger.Info(" ");
        RenderNoItemText();
        RenderNoItemLayout();
        Add(noItemLayout);

        RenderTextTile();
        RenderSeparateLine();
        RenderDeleteButton();
        RenderZipCodeButton();
        RenderContentButtonLayout();

        RenderContentLayout();
        Add(contentLayout);

        Focusable = true;
        LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_UNIT;
        UnitSizeHeight = OSDDefines.CARD_MANAGEMENT_ITEM_H;
        MinimumUnitSize = new UnitSize(1, 1);
        lastFocusObj = textTile;
    }

    /// <summary>
    /// Like every Render method here, returns at once if its view already exists, so repeated calls
    /// create no duplicates.
    /// </summary>
    private void RenderNoItemText()
    {
        BillingLogger.Start("");
        if (noItemText != null)
        {
            return;
        }

        noItemText = new BillingTextBox("C_TextBoxSingleLine_01");
        noItemText.Name = "NoItemText";
        noItemText.EnableMarkup = true;
        noItemText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        noItemText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        noItemText.HorizontalAlign = HorizontalAlignment.Center;
        noItemText.VerticalAlign = VerticalAlignment.Center;
        noItemText.TextWeight = OSDDefines.TEXT_FONTFAMILY_ONE400;
        noItemText.PointSize = Constant.T28;
        noItemText.ThemeTextColorPreset = "CP_Info150";
    }

    private void RenderNoItemLayout()
    {
        BillingLogger.Start("");
        if (noItemLayout != null)
        {
            return;
        }

        noItemLayout = new BillingLayout(LayoutTypes.LINEAR);
        noItemLayout.Name = "NoItemLayout";
        noItemLayout.UnitPosition = new UnitPosition(0, 0);
        noItemLayout.LayoutParam.Align = Aligns.Center;
        noItemLayout.Add(noItemText);
    }

    /// <summary>
    /// Hides the template's own main image and places a separate cardImage in the component area;
    /// UpdateCardImage later sets that area's size from the icon. The text tile is non-focusable,
    /// so the tile drives its focus state by hand through SetFocus and KillFocus.
    /// </summary>
    private void RenderTextTile()
    {
        BillingLogger.Start("");
        if (textTile != null)
        {
            return;
        }

        textTile = new BillingTextTileSingleLine("C_TextTileSingleLine_03");
        textTile.Name = "TextTile";
        textTile.Focusable = false;
        textTile.DefaultFocusMotionEnabled = false;
        textTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_CONTENT;
        textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        textTile.Execute += OnTextTileExecute;

        if (textTile.GetElement("CheckBoxLayout") is Layout checkBoxLayout)
        {
            checkBoxLayout.LayoutParam.Padding.Left = OSDDefines.TEXT_TILE_LEFT_OR_RIGHT_PADDING;
            checkBoxLayout.LayoutParam.Padding.Right = OSDDefines.TEXT_TILE_LEFT_OR_RIGHT_PADDING;
        }

        if (textTile.GetElement("MainImage") is ImageBox mainImage)
        {
            BillingLogger.Info("cardIcon");
            mainImage.Hide();
        }

        cardImage = new BillingImageBox();
        cardImage.Name = "CardImage";
        cardImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        cardImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        textTile.ComponentAreaUnitSize = new UnitSize(3, 3);
        if (textTile.GetElement("ComponentArea") is Component component)
        {
            component.Add(cardImage);
        }

        textTile.UpdateLayout();
    }

    private void RenderSeparateLine()
    {
        BillingLogger.Start("");
        if (separateLine != null)
        {
            return;
        }

        separateLine = new BillingDivider("DividerH");
        separateLine.Name = "Divider";
        separateLine.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        separateLine.UnitSizeHeight = 1;
        separateLine.MinimumUnitSize = new UnitSize(1, 1);
    }

    /// <summary>
    /// Created hidden and non-focusable. It becomes visible only while the tile has focus, and
    /// focus reaches it only through the tile's own key handling and SetFocus calls.
    /// </summary>
    private void RenderDeleteButton()
    {
        BillingLogger.Start("");
        if (deleteButton != null)
        {
            return;
        }

        deleteButton = new BillingButtonText("C_ButtonBasicText_01");
        deleteButton.Focusable = false;
        deleteButton.Name = "DeleteButton";
        deleteButton.Text = CommonReosurce.GetTextResource("TV_SID_BILLING_CAAPR_DEL_CARD");
        deleteButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        deleteButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_UNIT;
        deleteButton.UnitSizeHeight = OSDDefines.COMMON_TILE_BUTTON_H;
        deleteButton.ClickedEvent += OnDeleteButton_ClickedEvent;
        deleteButton.Hide();
    }

    /// <summary>
    /// Built the same way as the delete button; ShowButtonLayout shows it only when the zip code
    /// rule holds.
    /// </summary>
    private void RenderZipCodeButton()
    {
        BillingLogger.Start("");
        if (zipCodeButton != null)
        {
            return;
        }

        zipCodeButton = new BillingButtonText("C_ButtonBasicText_01");
        zipCodeButton.Focusable = false;
        zipCodeButton.Name = "ZIPCodeButton";
        zipCodeButton.Text = CommonReosurce.GetTextResource("SID_ZIP_CODE_KR_KOR");
        zipCodeButton.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        zipCodeButton.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_UNIT;
        zipCodeButton.UnitSizeHeight = OSDDefines.COMMON_TILE_BUTTON_H;
        zipCodeButton.ClickedEvent += OnZipCodeButton_ClickedEvent;
        zipCodeButton.Hide();
    }

    /// <summary>
    /// Holds the ZIP code and delete buttons in that order. Its width is 39 units and may shrink to
    /// 29. Its touch handler consumes touch releases while the buttons are hidden.
    /// </summary>
    private void RenderContentButtonLayout()
    {
        BillingLogger.Start("");
        if (contentButtonLayout != null)
        {
            return;
        }

        contentButtonLayout = new BillingLayout(LayoutTypes.LINEAR);
        contentButtonLayout.Name = "ContentButtonLayout";
        contentButtonLayout.UnitPosition = new UnitPosition(0, 0);
        contentButtonLayout.LayoutParam.Align = Aligns.VCenter;
        contentButtonLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        contentButtonLayout.UnitSizeWidth = 39;
        contentButtonLayout.MinimumUnitSize = new UnitSize(29, 20);
        contentButtonLayout.MaximumUnitSize = new UnitSize(39, 20);
        contentButtonLayout.ClippingMode = ClippingModeType.Disabled;
        contentButtonLayout.TouchEvent += ButtonLayout_OnTouchEvent;

        contentButtonLayout.Add(zipCodeButton);
        contentButtonLayout.Add(deleteButton);

        tapGestureDetector = new TapGestureDetector();
        tapGestureDetector.Attach(contentButtonLayout);
    }

    /// <summary>
    /// contentLayout holds three parts in order. The first is contentLPLayout, 35 to 39 units wide
    /// and omissible with OMISSON_ORDER priority. The second is the main column, 70 to 114 units
    /// wide, and the third is the button column. The main column holds the one-unit top row, the
    /// text tile and the divider.
    /// </summary>
    private void RenderContentLayout()
    {
        BillingLogger.Start("");
        if (contentLayout != null)
        {
            return;
        }

        contentLayout = new BillingLayout(LayoutTypes.FLEX);
        contentLayout.Name = "ContentLayout";
        contentLayout.UnitPosition = new UnitPosition(0, 0);
        contentLayout.LayoutParam.Align = Aligns.FillToParent;
        contentLayout.LayoutParam.Rearrange = RearrangeRules.NONE;
        contentLayout.LayoutParam.Padding.Left = 2;
        contentLayout.LayoutParam.Padding.Right = 2;
        contentLayout.LayoutParam.ItemGap = 2;

        contentLPLayout = new BillingLayout(LayoutTypes.FLEX);
        contentLPLayout.Name = "ContentLPLayout";
        contentLPLayout.UnitSize = new UnitSize(39, 20);
        contentLPLayout.MinimumUnitSize = new UnitSize(35, 20);
        contentLPLayout.MaximumUnitSize = new UnitSize(39, 20);
        contentLPLayout.LayoutParam.Omission = OmissionRules.ON;
        contentLPLayout.LayoutParam.Priority = OSDDefines.OMISSON_ORDER;

        contentMainLayout = new BillingLayout(LayoutTypes.LINEAR);
        contentMainLayout.Name = "ContentMainLayout";
        contentMainLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        contentMainLayout.UnitSizeWidth = 114;
        contentMainLayout.MinimumUnitSize = new UnitSize(70, 20);
        contentMainLayout.MaximumUnitSize = new UnitSize(114, 20);
        contentMainLayout.LayoutParam.Align = Aligns.FillToParent;
        contentMainLayout.LayoutParam.Padding.Top = 0;
        contentMainLayout.LayoutParam.ItemGap = 0;

        contentMainUPLayout = new BillingLayout(LayoutTypes.LINEAR);
        contentMainUPLayout.Name = "ContentMainUPLayout";
        contentMainUPLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
        contentMainUPLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIXED_UNIT;
        contentMainUPLayout.UnitSizeHeight = 1;
        contentMainUPLayout.LayoutParam.Align = Aligns.Center;

        contentLayout.Add(contentLPLayout);
        contentLayout.Add(contentMainLayout);
        contentLayout.Add(contentButtonLayout);

        contentMainLayout.Add(contentMainUPLayout);
        contentMainLayout.Add(textTile);
        contentMainLayout.Add(separateLine);
    }

    /// <summary>
    /// Returns early if already disposed. Otherwise it unhooks the tile's own events for any
    /// dispose type, but releases child handlers, the gesture detector, the card image and the
    /// child layouts only on explicit disposal.
    /// </summary>
    protected override void Dispose(DisposeTypes type)
    {
        BillingLogger.Info("Dispose");
        if (Disposed)
        {
            return;
        }

        KeyEvent -= Tile_OnKeyEvent;
        FocusGained -= Tile_FocusGained;
        FocusLost -= Tile_FocusLost;

        if (type == DisposeTypes.Explicit)
        {
            if (deleteButton != null)
            {
                deleteButton.ClickedEvent -= OnDeleteButton_ClickedEvent;
            }

            if (zipCodeButton != null)
            {
                zipCodeButton.ClickedEvent -= OnZipCodeButton_ClickedEvent;
            }

            if (contentButtonLayout != null)
            {
                contentButtonLayout.TouchEvent -= ButtonLayout_OnTouchEvent;
            }

            if (cardImage != null)
            {
                cardImage.Dispose();
                cardImage = null;
            }

            if (textTile != null)
            {
                textTile.Execute -= OnTextTileExecute;
            }

            if (tapGestureDetector != null)
            {
                tapGestureDetector.DetachAll();
                tapGestureDetector.Dispose();
                tapGestureDetector = null;
            }

            if (contentLayout != null)
            {
                Remove(contentLayout);
                contentLayout.DisposeAll();
                contentLayout = null;
            }

            if (noItemLayout != null)
            {
                Remove(noItemLayout);
                noItemLayout.DisposeAll();
                noItemLayout = null;
            }
        }

        base.Dispose(type);
    }

    /// <summary>
    /// Consumes a touch release while the delete button is hidden, as it is whenever the tile is
    /// unfocused; every other touch is passed on.
    /// </summary>
    private bool ButtonLayout_OnTouchEvent(object source, View.TouchEventArgs e)
    {
        var stateType = e.Touch.GetState(0);
        BillingLogger.Info($"stateType : {stateType}, deleteButton.Visibility: {deleteButton.Visibility}");
        if (stateType == PointStateType.Up && deleteButton.Visibility == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Joins the card name and the formatted last four digits through ConcatTtsText, starting from
    /// an empty string.
    /// </summary>
    public override string Tile_Tts()
    {
        BillingLogger.Start("");

        var tts = TtsUtil.ConcatTtsText("", textTile.MainText);
        return TtsUtil.ConcatTtsText(tts, textTile.SubText1);
    }

    /// <summary>
    /// Loads the icon for the card type and tints only the default icon, choosing the colour chip
    /// by focus. It then sizes the component area and cardImage to the image's natural width
    /// converted to units, with a fixed height of 24 pixels converted to units.
    /// </summary>
    private void UpdateCardImage(string cardType, bool isFocused = false)
    {
        BillingLogger.Start("");
        var cardIcon = PaymethodReosurce.GetCardIconByType(cardType, isFocused);
        BillingLogger.Info("cardIcon: " + cardIcon);
        cardImage.ImageUrl(cardIcon);
        if (cardIcon == "card/default_24.svg")
        {
            cardImage.ThemeColor["OverlayColor"].ColorChip = isFocused ? "CC_Basic290" : "CC_Basic190";
        }
        // The width is read right after the URL is set, so the sizing uses whatever natural width
        // the image reports at that moment.
        var cardWidth = DisplayMetrics.Instance.PixelToUnit((int)cardImage.NaturalSize.Width);
        textTile.ComponentAreaUnitSize = new UnitSize(cardWidth, DisplayMetrics.Instance.PixelToUnit(24));
        cardImage.UnitSize = new UnitSize(cardWidth, DisplayMetrics.Instance.PixelToUnit(24));
        textTile.UpdateLayout();
    }
}
