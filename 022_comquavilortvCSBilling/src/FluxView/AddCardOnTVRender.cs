/*
 * Builds the widgets of the add-card screen and exposes them as public fields for the view to wire
 * up. The constructor makes four input fields and the register button, then RenderLayouts places
 * them in a content column and a bottom row inside the base's contentBackgroundLayout. Nothing
 * here handles input: AddCardOnTVView reads these fields, attaches its events and sets the focus
 * rules.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using com.quavilor.tv.CSBilling.Core;
using static com.quavilor.tv.CSBilling.FluxView.FluxBaseRender;

namespace com.quavilor.tv.CSBilling.FluxView
{
    /// <summary>
    /// Screen for adding a card on the TV: the card number, expiration date, security code and ZIP
    /// code fields in a column, above the register button.
    /// </summary>
    class AddCardOnTVRender : FluxBaseRender
    {
        private BillingLayout contentLayout;
        private BillingLayout bottomLayout;

        public BillingInputFieldStack cardNumberInputfield;
        public BillingInputFieldStack expirationDateInputfield;
        public BillingInputFieldStack securityCodeInputfield;
        public BillingInputFieldStack zipCodeInputfield;
        public BillingButtonText registerButton;

        public AddCardOnTVRender(LayoutTypes type = LayoutTypes.LinearLayout) : base(type)
        {
            BillingLogger.Info("");
            // The last argument becomes MaximumLengthOfText: 16 for the card number and 4 each for
            // the expiration date and the security code. AddCardOnTVView's number-key typing stops
            // at this length for the expiration date and the ZIP code.
            cardNumberInputfield = RenderInputField("cardNumberInputfield", "COM_CARD_NUMBER_KR_CARD", 16);
            expirationDateInputfield = RenderInputField("expirationDateInputfield", "COM_EXPIRATION_DATE_KR_DATE", 4);
            securityCodeInputfield = RenderInputField("securityCodeInputfield", "COM_SID_CVV_SECURITY_CODE", 4);
            zipCodeInputfield = RenderInputField("zipCodeInputfield", "COM_SID_ZIP_CODE", OSDDefines.CREDIT_CARD_EDIT_ZIP_CODE_POPUP_INPUT_FIELD_TEXT_MAX_LEN);

            registerButton = new BillingButtonText("C_ButtonBasicText_01");
            registerButton.RenderBottomButton(CommonReosurce.GetTextResource("COM_SID_DONE"));
            registerButton.Name = "registerButton";

            // Must run after all the fields and the button exist, because it adds them to the
            // layouts.
            RenderLayouts();
        }

        private BillingInputFieldStack RenderInputField(string name, string label, int maxLength)
        {
            var inputField = new BillingInputFieldStack("C_InputFieldS_01");
            inputField.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            inputField.UnitSizeHeight = 17;
            inputField.Name = name;
            inputField.StateLabelEnabled = true;
            inputField.LabelText = CommonReosurce.GetTextResource(label);
            inputField.MaximumLengthOfText = maxLength;
            inputField.StateEnableAutoInputPanel = false;
            return inputField;
        }

        private void RenderLayouts()
        {
            contentLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_LINEAR);
            contentLayout.Name = "Content";
            contentLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            contentLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
            contentLayout.LayoutParam.Align = Aligns.HORIZONTAL_CENTER;

            bottomLayout = new BillingLayout(LayoutTypes.LAYOUT_TYPE_FLEX);
            bottomLayout.Name = "Bottom";
            bottomLayout.UnitSizeHeight = 17;
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MATCH_PARENT;
            bottomLayout.LayoutParam.Align = Aligns.TOP;

            // The fields are added in the same order as the Down focus chain the view sets: card
            // number, expiration date, security code, ZIP code, then the button in the bottom row.
            contentBackgroundLayout.Add(contentLayout);
            contentBackgroundLayout.Add(bottomLayout);

            contentLayout.Add(cardNumberInputfield);
            contentLayout.Add(expirationDateInputfield);
            contentLayout.Add(securityCodeInputfield);
            contentLayout.Add(zipCodeInputfield);

            bottomLayout.Add(registerButton);
        }
    }
}
