/*
 * An input field that opens a BillingEntryView for email or coupon entry. On done, the result goes
 * into Text; on cancel, Text is cleared. As in the stack field, ShowImeView runs on Return or
 * Execute and is guarded by isImeShow, and DestroyImeView resets the flag. Each of the two
 * entry-view callbacks destroys the view, returns focus to the field, sets Text, and then raises
 * OnInputDoneEvent or OnInputCancelEvent. ImeTitle, MaximumLengthOfText and ImeType are read when
 * the view opens, so set them before activation.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingInputFieldWide : InputFieldWide
    {
        public event EventHandler<OnInputFinishEventArgs> OnInputCancelEvent;
        public event EventHandler<OnInputFinishEventArgs> OnInputDoneEvent;
        public event EventHandler<OnInputFinishEventArgs> OnIMEShowEvent;

        private BillingImeType imeType;

        private BillingEntryView normalImeView;
        private bool isImeShow = false;
        private int maximumLengthOfText;

        /// <summary>
        /// Title handed to the entry view when it opens.
        /// </summary>
        private string imeTitle = "";
        private string playText = "";

        public bool IsImeShow
        {
            get { return this.isImeShow; }
        }

        public string PlayText
        {
            set
            {
                playText = value;
            }
        }

        public string ImeTitle
        {
            set
            {
                imeTitle = value;
            }
        }

        public BillingImeType ImeType
        {
            set
            {
                imeType = value;
            }
        }

        public int MaximumLengthOfText
        {
            set
            {
                maximumLengthOfText = value;
            }
        }

        public BillingInputFieldWide(string style = "C_InputFieldW_01")
          : base(style)
    {
            EnableChangeStateFromFocusedToSelectedAutomatically = true;

            Focusable = true;
            FocusGained += new EventHandler(OnFocusGained);
            FocusLost += new EventHandler(OnFocusLose);
            KeyEvent += new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(OnKeyEvent);
            Execute += new EventHandler<Component.ExecuteEventArgs>(OnInputFieldExecute);

            MinimumUnitSize = new UnitSize(1, 1);
        }

        protected override void Dispose(DisposeTypes type)
        {
            BillingLogger.Info();

            if (Disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                OnInputCancelEvent = null;
                OnInputDoneEvent = null;
                OnIMEShowEvent = null;
                KeyEvent -= new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(OnKeyEvent);
                Execute -= new EventHandler<Component.ExecuteEventArgs>(OnInputFieldExecute);

                if (null != normalImeView)
                {
                    normalImeView.Dispose();
                    normalImeView = null;
                }
            }

            base.Dispose(type);
        }

        private bool IsNeedInitText()
        {
            return imeType == BillingImeType.eImeNormalEmail;
        }

        /// <summary>
        /// Only the email type starts the entry view with the current text. With Text "a@b", email
        /// opens with "a@b" and coupon opens empty.
        /// </summary>
        private string InitText()
        {
            if (IsNeedInitText() == false)
                return "";
            return Text;
        }

        private void ShowImeView()
        {
            if (false == isImeShow)
            {
                BillingKPILog.Instance.SetStartTime(Utils.Time.GetTimeOfDay());
                BillingKPILog.Instance.SetFieldPopulated(false);

                // Other IME types create no view but still mark the field as shown and raise
                // OnIMEShowEvent.
                if (imeType == BillingImeType.eImeNormalEmail || imeType == BillingImeType.eImeNormalCoupon)
                {
                    this.normalImeView = new BillingEntryView(imeType);
                    this.normalImeView.SelectCancelAndPressReturnKeyEvent += new EventHandler<SelectCancelAndPressReturnKeyEventArgs>(Normal_SelectCancel);
                    this.normalImeView.SelectDoneBtnEvent += new EventHandler<SelectDoneBtnEventArgs>(Normal_SelectDone);
                    // The arguments are title, maximum length, hint and initial text, in that
                    // order.
                    this.normalImeView.RenderView(this.imeTitle, maximumLengthOfText, this.HintText, InitText());
                }

                isImeShow = true;
                OnIMEShowEvent?.Invoke(this, new OnInputFinishEventArgs());
            }
        }

        public void DestroyImeView()
        {
            if (imeType == BillingImeType.eImeNormalEmail || imeType == BillingImeType.eImeNormalCoupon)
            {
                if (null != normalImeView)
                {
                    normalImeView.Dispose();
                    normalImeView = null;
                }
            }

            isImeShow = false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            BillingLogger.Info();

            string totalText = "";
            if (playText != "")
            {
                totalText = TtsUtil.ConcatTtsText(totalText, playText);
                playText = "";
            }

            // After the one-shot PlayText and the text-box resource, speaks the hint when empty,
            // otherwise the current text. There is no label, and no keys are grabbed.
            totalText = TtsUtil.ConcatTtsText(totalText, CommonReosurce.GetTextResource("COM_TV_SID_TEXT_BOX"));
            if (Text == "")
            {
                totalText = TtsUtil.ConcatTtsText(totalText, HintText);
            }
            else
            {
                totalText = TtsUtil.ConcatTtsText(totalText, Text);
            }

            TtsWrapper.Instance.Play(totalText);
        }

        private void OnFocusLose(object sender, EventArgs e)
        {
        }

        private bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");

            // Only a Return key-down opens the IME here.
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
            {
                ShowImeView();
                return true;
            }
            return false;
        }

        private void OnInputFieldExecute(object sender, Component.ExecuteEventArgs e)
        {
            ShowImeView();
        }

        private void Normal_SelectDone(object obj, SelectDoneBtnEventArgs e)
        {
            // Only the input length is logged; null input counts as 0.
            BillingLogger.Info("Normal select done, input length: " + (e.InputString?.Length ?? 0));
            DestroyImeView();

            FocusManager.Instance.SetCurrentFocusView(this);
            // Text is set before OnInputDoneEvent fires, so handlers read the entered value.
            this.Text = e.InputString;

            OnInputDoneEvent?.Invoke(this, new OnInputFinishEventArgs());
        }

        private void Normal_SelectCancel(object obj, SelectCancelAndPressReturnKeyEventArgs e)
        {
            BillingLogger.Info("Normal select cancel ");
            DestroyImeView();

            FocusManager.Instance.SetCurrentFocusView(this);
            // Cancel clears Text completely, including any value entered earlier.
            this.Text = "";

            OnInputCancelEvent?.Invoke(this, new OnInputFinishEventArgs());

        }
    }
}
