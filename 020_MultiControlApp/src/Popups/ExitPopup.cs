using MultiControlApp.Common;
using MultiControlApp.Popups;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;

namespace MultiControlApp.Popups
{
    /// <summary>
    /// Exit confirmation built on MCPopupBase, which supplies popupLayout, Deactivate and the focus
    /// hook.
    /// </summary>
    public class ExitPopup : MCPopupBase
    {
        /// <summary>
        /// Exit popup
        /// </summary>
        private PopupBottom exitPopup;

        TizenSynchronizationContext context;

        public ExitPopup(TizenSynchronizationContext context, Tizen.NUI.BaseComponents.View currentFocusedView) : base(currentFocusedView)
        {
            Bind();
        }

        /// <summary>
        /// Creates the Exit popup.
        /// </summary>
        protected override void CreatePopupComponent()
        {
            // Button 0 is Exit and button 1 is Cancel. OnButtonEvent and SetFocus rely on these
            // literal indices.
            exitPopup = new PopupBottom("P_PopupBasicBottom_01")
            {
                Name = "Exit Popup",
                TitleText = "Exit",
                MessageText = "Do you want to exit Application?",
                ButtonCount = 2
            };
            exitPopup.SetButtonText(0, "Exit");
            exitPopup.SetButtonText(1, "Cancel");

            exitPopup.ButtonEvent += OnButtonEvent;
            popupLayout.Add(exitPopup);

            popupLayout.UpdateLayout();
        }

        public override void Deactivate()
        {
            Logger.Start();
            base.Deactivate();
        }

        /// <summary>
        /// UI reference binding for key event
        /// </summary>
        private void Bind()
        {
            Logger.Start();
        }

        /// <summary>
        /// PopupBase.ButtonEventHandler for exitPopup.
        /// </summary>
        /// <param name="sender">The object send an event.</param>
        /// <param name="e">The event argument.</param>
        private void OnButtonEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            Logger.Start(); 
            if (e.EventType == PopupBase.EventTypes.ButtonClicked)
            {
                Logger.Info($"Clicked index : {e.ButtonIndex}");
                // Closes the popup for either button, before the index is checked.
                Deactivate();

                // Index 0 is the Exit button.
                if (e.ButtonIndex == 0)
                {
                    Logger.Info("Exit this app.");
                }
            }
        }

        /// <summary>
        /// Set the focus to the popup or buttons inside the popup
        /// </summary>
        protected override void SetFocus()
        {
            Logger.Start();
            // Focus starts on Cancel, so pressing confirm straight away chooses Cancel.
            exitPopup.FocusedButtonIndex = 1;
        }
    }
}
