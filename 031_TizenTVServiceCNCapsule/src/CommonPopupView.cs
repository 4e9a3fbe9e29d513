/*
 * Shows a full-screen QR-code prompt with a message, one OK button and a 42-unit image row, and
 * reports how it ended through a caller-supplied callback. ShowQRPopup stores the callback, builds
 * a transparent background on the window's default layer, creates the popup and starts a
 * one-minute timer. Clicking OK reports the focused button index (0). The timeout and the Back key
 * both report 1. Home and Exit raise the program-exit event instead. HidePopup clears the callback
 * before detaching the views, so a timer tick or Back press arriving later reports nothing.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using TextResources;
using Tizen.TV.FLUX;

namespace Tizen.TV.Service.CNCapsule
{
    //引导二维码弹窗界面
    public sealed class CommonPopupView
    {
        /// <summary>
        /// The only instance; the private constructor prevents any other from being created.
        /// </summary>
        public static CommonPopupView Instance
        {
            get { return _commonPopupView; }
        }

        private static readonly CommonPopupView _commonPopupView = new CommonPopupView();

        private RootLayout rootLayout;
        private View baseLayout;
        public PopupBottom popup;
        private Layout popupbg;
        private Layer layer;
        private Timer exitTimer;
        /// <summary>
        /// Receives 0 when OK is clicked, or 1 on timeout or Back.
        /// </summary>
        public delegate void ButtonClickMethod(int clickedIndex);
        private ButtonClickMethod callback;
        private CommonPopupView()
        {
        }

        /// <summary>
        /// Each call builds a new root layout on the default layer, with a transparent background
        /// sized to the whole root, which later receives the popup.
        /// </summary>
        private void CreateLayout()
        {
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            rootLayout.LayoutParam.Align = Aligns.Center;
            popupbg = new Layout()
            {
                UnitSize = new UnitSize(rootLayout.UnitSizeWidth, rootLayout.UnitSizeHeight),
                BackgroundColor = Color.Transparent,
            };
            popupbg.LayoutParam.Align = Aligns.Center;
            rootLayout.Add(popupbg);
            popupbg.UpdateLayout();            
        }

        private void CreateQRPopup()
        {
            // One button is configured, so its index 0 is the only value a click can report.
            popup = new PopupBottom("P_PopupBasicBottom_02")
            {
                Name = "QRPopup",
                MessageText = TextResources.TextResources.Resources.TV_SID_AOT_BIXBY_CEAUG_SCAN_WITH_A_MOBILE_BROWSER_OR_WECHAT_TO_SAVE_CONTENT_IS_GENERATED_BY_A_LANGUAGE_MODEL_AND_MAY_NO,
            };
            popup.ButtonCount = 1;
            popup.SetButtonText(0, "OK");
            popup.MessageOverflowOption = 3;
            popup.ButtonEvent += Popup_ButtonEvent;
            popup.KeyEvent += Popup_KeyEvent;
            // The lookup is repeated for each write, and the null check skips styling when the
            // template has no "Custom" element.
            if (popup.GetElement("Custom") != null)
            {
                popup.GetElement("Custom").BackgroundColor = Color.Transparent;
                popup.GetElement("Custom").UnitSizeHeight = 42;
            }
            // Full-width horizontal row matching the 42-unit custom area height, centring a 42x42
            // image scaled to fit inside.
            Layout linear = new Layout(LayoutTypes.LinearHorizontal);
            linear.LayoutParam.Align = Aligns.Center;
            linear.UnitSizeHeight = 42;
            linear.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            ImageBox logo = new ImageBox
            {
                ScaleType = ImageBox.ScaleTypes.CenterInside,
                ResourceUrl = "/opt/usr/home/owner/apps_rw/com.quavilor.tv.cnvoice-assistant/data/test-barcode-generate-new.png",
                UnitSize = new UnitSize(42,42)
            };
            linear.Add(logo);

            popup.AddToCustom(linear);
        }

        //弹出引导二维码弹窗
        public void ShowQRPopup(ButtonClickMethod method)
        {
            // Stored before anything is built, so button, key and timer handlers can reach it as
            // soon as they are attached.
            callback = method;

            CreateLayout();
            CreateQRPopup();
            SetQRPopupTimer();
            popupbg.Add(popup);
            // With ButtonCount 1 this focuses index 0, the OK button.
            popup.FocusedButtonIndex = popup.ButtonCount - 1;

            popup.UpdateLayout();
            popupbg.UpdateLayout();
        }

        /// <summary>
        /// The timer is created and subscribed only once and reused; later calls just restart it
        /// for another 60 000 ms.
        /// </summary>
        private void SetQRPopupTimer()
        {
            if (exitTimer == null)
            {
                exitTimer = new Timer(60 * 1000); //循环时间设定  
                exitTimer.Tick += exitTimer_Tick;
            }
            exitTimer.Start();
        }

        /// <summary>
        /// Returning false stops the NUI timer after this single tick, so the timeout is reported
        /// at most once per start.
        /// </summary>
        private bool exitTimer_Tick(object sender, Timer.TickEventArgs e)
        {
            Logger.Log();
            if (callback != null)
            {
                this.callback(1);
            }
            return false;
        }

        //关闭引导二维码弹窗
        public void HidePopup()
        {
            Logger.Log();
            // Cleared first so any tick or key event that still arrives becomes a no-op.
            callback = null;
            if (rootLayout != null)
            {
                if (popup != null)
                {
                    popup.KeyEvent -= Popup_KeyEvent;
                    popup.ButtonEvent -= Popup_ButtonEvent;
                    rootLayout.Remove(popup);
                }
                Window.Instance.Remove(rootLayout);
            }
        }

        private void ClickPopupButton()
        {
            this.HidePopup();
        }



        /// <summary>
        /// Only Clicked events act. With a callback and a PopupBase sender, the focused index is
        /// forwarded and the caller decides what to do. Otherwise the popup closes itself.
        /// </summary>
        private void Popup_ButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
           Logger.Log();
            PopupBase popup = sender as PopupBase;

            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                if (callback != null && popup != null)
                {
                    callback(popup.FocusedButtonIndex);
                }else
                {
                    ClickPopupButton();
                }

            }
        }

        /// <summary>
        /// MoveLeft and MoveRight keep the focus within 0..ButtonCount-1. With a single button both
        /// leave it unchanged.
        /// </summary>
        private void MoveLeft()
        {
                if (popup.FocusedButtonIndex >= 1)
                {
                    popup.FocusedButtonIndex--;
                }
        }

        private void MoveRight()
        {
                if (popup.FocusedButtonIndex < popup.ButtonCount - 1)
                {
                    popup.FocusedButtonIndex++;
                }
        }


        private bool Popup_KeyEvent(object source, View.KeyEventArgs e)
        {
            Logger.Log();
            // Only key-down is handled, so each press acts once.
            if (e.Key.State == Key.StateType.Down)
            {
                Logger.Log("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
                switch (e.Key.KeyPressedName)
                {
                    case "Left":
                        // Under right-to-left layout the arrow directions are swapped, so Left
                        // moves focus toward higher indexes.
                        if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                        { this.MoveRight(); }
                        else
                        { this.MoveLeft(); }
                        break;
                    case "Right":
                        if (SystemProperty.Instance.UIDirection == UIDirection.Rtl)
                        { this.MoveLeft(); }
                        else
                        { this.MoveRight(); }
                        break;
                    case "XF86Back":
                        // The callback is copied so the null check and the call use the same
                        // delegate.
                        var function = callback;
                        if (function != null)
                        {
                            function.Invoke(1);
                        }
                        break;
                    case "XF86Home":
                    case "XF86Exit":
                        EventMediator.TriggerEvent(Events.EVENT_EXIT_PROGRAM);
                        break;
                    default:
                        break;
                }
            }
            // Returns true for every key, including unhandled ones, so none propagates past the
            // popup.
            return true;
        }
    }
}
