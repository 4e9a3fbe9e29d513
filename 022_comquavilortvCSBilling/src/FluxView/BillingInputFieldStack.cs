/*
 * An input field that opens a BillingNumberPadView when activated and reports back through events.
 * Return, Execute, or the XF86NumberPad/XF86More keys (for the number-pad type only) call
 * ShowImeView. isImeShow guards it, so repeat activations do nothing until DestroyImeView resets
 * the flag. When the pad raises InputBackEvent, the pad is destroyed, focus returns to the field,
 * and OnInputDoneEvent fires. Virtual pad keys are grabbed while the field has focus and released
 * on focus loss or explicit disposal. ImeType must be set before activation.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System;
using com.quavilor.tv.CSBilling.Core;

namespace com.quavilor.tv.CSBilling.FluxView
{
    public class BillingInputFieldStack : InputFieldStack
    {
        /// <summary>
        /// Raised after the pad closes through its back event. OnIMEShowEvent is raised right after
        /// activation. Neither carries data.
        /// </summary>
        public event EventHandler<OnInputFinishEventArgs> OnInputDoneEvent;
        public event EventHandler<OnInputFinishEventArgs> OnIMEShowEvent;

        private BillingImeType imeType;

        private BillingNumberPadView numberPadImeView;
        private bool isImeShow = false;
        private int maximumLengthOfText;

        public BillingImeType ImeType
        {
            set
            {
                imeType = value;
            }
        }

        public int MaximumLengthOfText
        {
            get
            {
                return maximumLengthOfText;
            }
            set
            {
                maximumLengthOfText = value;
            }
        }

        public bool IsImeShow
        {
            get { return this.isImeShow; }
        }

        private string playText = "";
        public string PlayText
        {
            set
            {
                playText = value;
            }
        }

        public BillingInputFieldStack(string style = "C_InputFieldS_01")
          : base(style)
        {
            EnableChangeStateFromFocusedToSelectedAutomatically = true;

            Focusable = true;
            FocusGained += new EventHandler(OnFocusGained);
            FocusLost += new EventHandler(OnFocusLose);
            KeyEvent += new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(OnKeyEvent);
            Execute += new EventHandler<Component.ExecuteEventArgs>(OnInputFieldExecute);

            MinimumUnitSize = new UnitSize(1, 1);
            var elementLabel = GetElement("Label") as TextBox;
            if (elementLabel != null)
            {
                BillingLogger.Info(" ");
                elementLabel.OverflowOption = 4;
            }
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
                // Releases the grab taken on focus gain in case the field is disposed while
                // focused.
                KeyGrabber.Instance.UnGrabVirtualPadKeys();

                OnInputDoneEvent = null;
                OnIMEShowEvent = null;
                KeyEvent -= new EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool>(OnKeyEvent);
                Execute -= new EventHandler<Component.ExecuteEventArgs>(OnInputFieldExecute);

                if (numberPadImeView != null)
                {
                    numberPadImeView.Dispose();
                    numberPadImeView = null;
                }
            }

            base.Dispose(type);
        }

        private void ShowImeView()
        {
            if (false == isImeShow)
            {
                BillingKPILog.Instance.SetStartTime(Utils.Time.GetTimeOfDay());
                BillingKPILog.Instance.SetFieldPopulated(false);

                // For other IME types no view is created, but the field is still marked as shown
                // and OnIMEShowEvent still fires.
                if (imeType == BillingImeType.eImeNumberPad)
                {
                    numberPadImeView = new BillingNumberPadView();
                    numberPadImeView.InputBackEvent += new EventHandler<InputBackEventArgs>(NumberPad_InputBack);
                    numberPadImeView.RenderView(this);
                }

                isImeShow = true;
                OnIMEShowEvent?.Invoke(this, new OnInputFinishEventArgs());
            }
        }

        public void DestroyImeView()
        {
            if (imeType == BillingImeType.eImeNumberPad)
            {
                if (numberPadImeView != null)
                {
                    numberPadImeView.Dispose();
                    numberPadImeView = null;
                }
            }

            isImeShow = false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            BillingLogger.Info();
            // Grabs the keys only while focused; OnFocusLose releases them.
            KeyGrabber.Instance.GrabVirtualPadKeys();

            string totalText = "";
            // Announces in order: the one-shot PlayText, the label, the text-box resource, and the
            // hint only when the field is empty. Entered text is not spoken.
            if (playText != "")
            {
                totalText = TtsUtil.ConcatTtsText(totalText, playText);
                playText = "";
            }
            totalText = TtsUtil.ConcatTtsText(totalText, LabelText);
            totalText = TtsUtil.ConcatTtsText(totalText, CommonReosurce.GetTextResource("COM_TV_SID_TEXT_BOX"));
            if (Text == "")
            {
                totalText = TtsUtil.ConcatTtsText(totalText, HintText);
            }

            TtsWrapper.Instance.Play(totalText);
        }

        private void OnFocusLose(object sender, EventArgs e)
        {
            KeyGrabber.Instance.UnGrabVirtualPadKeys();
        }

        private bool OnKeyEvent(object sender, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            BillingLogger.Info($"key state: {e.Key.State}, key name: {e.Key.KeyPressedName}");


            if (e.Key.State == Key.StateType.Down)
            {
                // Return opens the IME whatever its type and consumes the key.
                if (e.Key.KeyPressedName == "Return")
                {
                    ShowImeView();
                    return true;
                }
                if (e.Key.KeyPressedName == "XF86NumberPad" ||
                    e.Key.KeyPressedName == "XF86More")
                {
                    // The number-pad keys are consumed only for the number-pad type. Otherwise
                    // they fall through and are not handled here.
                    if (imeType == BillingImeType.eImeNumberPad)
                    {
                        ShowImeView();
                        return true;
                    }
                }
            }
            return false;
        }

        private void OnInputFieldExecute(object sender, Component.ExecuteEventArgs e)
        {
            ShowImeView();
        }

        private void NumberPad_InputBack(object obj, InputBackEventArgs e)
        {
            BillingLogger.Info();
            DestroyImeView();

            // Focus is restored before OnInputDoneEvent is raised, so its handlers find the field
            // focused.
            FocusManager.Instance.SetCurrentFocusView(this);
            OnInputDoneEvent?.Invoke(this, new OnInputFinishEventArgs());
        }
    }

    public class OnInputFinishEventArgs : EventArgs
    {
        public OnInputFinishEventArgs()
        {
        }
    }
}
