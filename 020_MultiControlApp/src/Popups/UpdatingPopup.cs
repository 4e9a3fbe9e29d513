/*
 * Shows a loading popup with one Cancel button while an update runs, and exits the application
 * when the user leaves it. The base class creates the layer and layout and calls
 * CreatePopupComponent, which splits the localized message into the loading component's two text
 * lines. It then wraps that component in a bottom popup. The Cancel button, the Home key and the
 * Back key each deactivate the popup and then exit the app. Deactivate also detaches the window
 * key handler added during creation.
 */
using System;
using Component = Tizen.TV.FLUX.Component;
using NUI = Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.UIFW.UIConfig;
using Tizen.NUI;
using Tizen.Applications;
using System.Linq;
using System.Numerics;
using Tizen.NUI.BaseComponents;
using MultiControlApp.Common;
using MultiControlApp.Util;

namespace MultiControlApp.Popups
{
    public class UpdatingPopup : MCPopupBase
    {
        private PopupBottom errorPopup;

        private Component.Loading loading;
        public UpdatingPopup(TizenSynchronizationContext context, NUI.BaseComponents.View currentFocusedView) : base(currentFocusedView)
        {
            Bind();
        }

        protected override void CreatePopupComponent()
        {
            // Making the window background transparent lets whatever is behind the app show around
            // the popup.
            NUI.Window.Instance.BackgroundColor = Color.Transparent;
            var message = OSDTextHelper.SESUpdatingMessageText();
            // Splitting on the first period gives at most two parts; "Updating. Please wait."
            // yields "Updating" and " Please wait.". A message with no period yields one part, and
            // Text2 stays empty.
            var messages = message.Split(".", 2).ToArray();
            int count = messages.Count();
            Logger.Info("MessageText: " + count.ToString() + " " + message);
            loading = new Component.Loading("C_Loading_01"){Text1 = count > 0 ? messages[0] : "", Text2 = count > 1 ? messages[1] : ""};
            loading.UnitSize = new UnitSize(110, 30);

            errorPopup = new PopupBottom("P_PopupBasicBottom_01")
            { Name = "Error Popup", ButtonCount = 1, CustomContent = loading, CustomHeight = 30 };
            errorPopup.UpdateLayout();
            errorPopup.SetButtonText(0, MultiControlAppResources.TextResources.Resources.COM_SID_CANCEL);
            errorPopup.ButtonEvent += OnButtonEvent;
            // Handling keys on the window means Home and Back work no matter which view has focus.
            // Deactivate removes this handler.
            NUI.Window.Instance.KeyEvent += Window_KeyEvent;

            popupLayout.Add(errorPopup);
            popupLayout.UpdateLayout();
        }

        private void Window_KeyEvent(object sender, Window.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Home")
            {
                Deactivate();
                Application.Current.Exit();
            }
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                Deactivate();
                Application.Current.Exit();
            }
        }

        /// <summary>
        /// The handler is detached before the base removes the layer, so later window keys no
        /// longer reach this popup.
        /// </summary>
        public override void Deactivate()
        {
            Logger.Start();
            NUI.Window.Instance.KeyEvent -= Window_KeyEvent;
            base.Deactivate();
        }

        private void Bind()
        {
            Logger.Start();
        }

        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start();
            if (e.EventType == PopupBase.EventTypes.Clicked)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                Deactivate();
                // Index 0 is the only button, Cancel, so every click ends in exit.
                if (e.ButtonIndex == 0)
                {
                    Logger.Info("Exit this app.");
                    Application.Current.Exit();
                }
            }
        }

        protected override void SetFocus()
        {
            Logger.Start();
            errorPopup.FocusedButtonIndex = 0;
        }
    }

}
