/*
 * Wraps a FLUX PopupBottom in a semi-transparent, focusable RootLayout on the window's default
 * layer; the constructor builds both views and starts the appear animation. Subclasses fill the
 * popup through TitleText, MessageText, SetPopupButton and SetImage, and attach handlers through
 * the ButtonEvent and KeyEvent setters. ShowPopup makes the layout visible, moves focus to it and
 * reads the title, the message and the first button aloud through TTSManager. HidePopup hides the
 * layout and raises OnHide, and isShow keeps both calls from repeating a transition. Dispose(true)
 * detaches the handlers and disposes both views.
 */
using System;
using QuickLaunch.Common.System;
using QuickLaunch.TTS;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Component = Tizen.TV.FLUX.Component.Component;
using Log = Tizen.Log;
using ImageBox = Tizen.TV.FLUX.Component.ImageBox;

namespace QuickLaunch.Action.ToastPopup.Popup
{
    internal abstract class PopupBaseCustom : IDisposable
    {
        /// <summary>
        /// Write-only; the value is passed straight to popupBase.
        /// </summary>
        public string TitleText
        {
            set { popupBase.TitleText = value; }
        }

        public string MessageText
        {
            set { popupBase.MessageText = value; }
        }

        public delegate void onHide();

        public event onHide OnHide = () => { };

        /// <summary>
        /// Each assignment adds another handler to popupBase, but btnEventCb keeps only the latest
        /// one, so Dispose detaches only that handler.
        /// </summary>
        public EventHandler<PopupBase.ButtonEventArgs> ButtonEvent
        {
            set
            {
                btnEventCb = value;
                popupBase.ButtonEvent += btnEventCb;
            }
        }

        /// <summary>
        /// Works like ButtonEvent: every assignment subscribes, and only the most recent handler is
        /// remembered for Dispose to detach.
        /// </summary>
        public EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> KeyEvent
        {
            set
            {
                keyEventCb = value;
                popupBase.KeyEvent += keyEventCb;
            }
        }

        private bool disposedValue;
        private RootLayout rootLayout;
        private PopupBottom popupBase;
        private EventHandler<PopupBase.ButtonEventArgs> btnEventCb;
        private EventHandlerWithReturnType<object, Tizen.NUI.BaseComponents.View.KeyEventArgs, bool> keyEventCb;
        /// <summary>
        /// Set only by Show and cleared only by Hide; it makes repeated calls to either one no-ops.
        /// </summary>
        private bool isShow = false;

        public PopupBaseCustom()
        {
            // The root layout lays its children out horizontally and clips them to its bounds; the
            // popup is centred in it.
            rootLayout = new RootLayout(Window.Instance.GetDefaultLayer(), LayoutTypes.LinearHorizontal)
            {
                Name = "CommonPopupVew",
                BackgroundColor = Utility.Hex2Color(0x131D22, 0.4f),
                ClippingMode = ClippingModeType.ClipToBoundingBox,
                Focusable = true,
            };
            rootLayout.LayoutParam.ItemGap = 0;
            rootLayout.LayoutParam.Priority = 1;
            rootLayout.LayoutParam.Align = Aligns.Center;
            popupBase = new PopupBottom("P_PopupBasicBottom_01")
            {
                UnitSize = new UnitSize(119, 50),
                UnitPosition = new UnitPosition(1, 20),
                Focusable = true,
            };
            popupBase.UpdateLayout();
            popupBase.ShowWithAppearAnimation();
            rootLayout.Add(popupBase);
            rootLayout.UpdateLayout();
            // The base TTS handler is attached in this constructor, which runs before the subclass
            // constructor, so it is subscribed ahead of any handler a subclass sets through
            // ButtonEvent.
            popupBase.ButtonEvent += OnButtonEvent;
        }

        /// <summary>
        /// Passes false, so the views are never disposed from the finalizer. Only the disposed flag
        /// is set.
        /// </summary>
        ~PopupBaseCustom()
        {
            Log.E("Destruct");
            Dispose(false);
            popupBase = null;
        }

        public void SetPopupButton(string btn1)
        {
            // Resetting FocusedButtonIndex to 0 leaves the first button focused after the buttons
            // change.
            popupBase.ButtonCount = 1;
            popupBase.SetButtonText(0, btn1);
            popupBase.FocusedButtonIndex = 0;
        }

        public void SetPopupButton(string btn1, string btn2)
        {
            popupBase.ButtonCount = 2;
            popupBase.SetButtonText(0, btn1);
            popupBase.SetButtonText(1, btn2);
            popupBase.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Handlers are detached on every call with disposing true, including repeated ones. The
        /// views are disposed only on the first call, and only when disposing is true.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            // When called from the finalizer the log shows an empty name instead of rootLayout's
            // name.
            Log.E($"[{(disposing ? rootLayout?.Name : string.Empty)}] Dispose PopupView disposedValue : {disposedValue}, disposing : {disposing}");
            if (disposing && popupBase != null)
            {
                popupBase.ButtonEvent -= btnEventCb;
                popupBase.KeyEvent -= keyEventCb;
                popupBase.ButtonEvent -= OnButtonEvent;
            }

            if (!disposedValue)
            {
                if (disposing)
                {
                    EraseUtil.DisposeAndErase(ref popupBase);
                    EraseUtil.DisposeAndErase(ref rootLayout);
                }

                disposedValue = true;
            }
        }

        /// <summary>
        /// Returns early when rootLayout is null or the popup is already visible. Otherwise it
        /// moves focus to the root layout and refocuses the first button on every transition to
        /// visible.
        /// </summary>
        private void Show()
        {
            Log.E($"[{rootLayout?.Name}] m_Show");
            if (rootLayout == null)
            {
                Log.E($"[{rootLayout?.Name}] skip show. rootLayout is null.");
                return;
            }

            if (isShow)
            {
                Log.E($"[{rootLayout?.Name}] already show.");
                return;
            }

            isShow = true;
            rootLayout.Show();
            FocusManager.Instance.SetCurrentFocusView(rootLayout);
            popupBase.FocusedButtonIndex = 0;
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Log.E($"Focused Button Index : {e.ButtonIndex}, e : {e}");
            // Speaks the text of the button in the event for every event type, because no
            // EventType check is made here.
            Singleton<TTSManager>.GetInstance().Play((popupBase.GetButtonText(e.ButtonIndex)));
        }

        private void Hide()
        {
            Log.E($"[{rootLayout?.Name}] m_Hide");
            if (rootLayout == null)
            {
                Log.E($"[{rootLayout?.Name}] skip hide. rootLayout is null.");
                return;
            }

            if (!isShow)
            {
                Log.E($"[{rootLayout?.Name}] already hide.");
                return;
            }

            isShow = false;
            rootLayout.Hide();
            // OnHide is raised only when the popup actually goes from visible to hidden.
            OnHide?.Invoke();
        }

        public void ShowPopup()
        {
            Log.E($"[{rootLayout?.Name}] Show popup");
            Show();
            // The announcement runs even when Show returned early because the popup was already
            // visible, so a repeated ShowPopup speaks again.
            PlayTTSFirstEnter();
        }

        public void HidePopup()
        {
            Log.E($"[{rootLayout?.Name}] Hide popup");
            Hide();
        }

        /// <summary>
        /// For title "A", message "B" and first button "OK", the spoken text is "A, B, OK". A
        /// second button is never included.
        /// </summary>
        private void PlayTTSFirstEnter()
        {
            var tmp = string.Empty;
            tmp += popupBase.TitleText;
            tmp += ", ";
            tmp += popupBase.MessageText;
            tmp += ", ";
            tmp += popupBase.GetButtonText(0);
            Singleton<TTSManager>.GetInstance().Play(tmp);
        }

        /// <summary>
        /// Each call adds another image box to the custom area. The custom height is set to 32, the
        /// same as the box's unit height, and the box height then follows its width.
        /// </summary>
        public void SetImage(string imageUrl)
        {
            Log.E($"[{rootLayout?.Name} SetImage]");

            var imageBox = new ImageBox("C_ImageBox_01")
            {
                Name = "imageBox",
                UnitSize = new UnitSize(109, 32),
                ResourceUrl = imageUrl
            };
            imageBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AspectWidth;
            popupBase.CustomHeight = 32;
            popupBase.AddToCustom(imageBox);
        }

        /// <summary>
        /// GC.SuppressFinalize keeps the finalizer from running after an explicit Dispose.
        /// </summary>
        public void Dispose()
        {
            Log.E($"[{rootLayout?.Name}] Dispose");
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
