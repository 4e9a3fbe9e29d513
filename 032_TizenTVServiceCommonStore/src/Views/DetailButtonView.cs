/*
 * Creates and drives the detail page's install and rating buttons. RenderView must run first: it
 * creates both buttons, adds them to the parent layout and calls ShowView, which records the app
 * id and sets the texts through UpdateAllButton. A press on the first button checks the app's
 * state again and acts on it: cancel the install, update, open, or install using the title, size
 * and icon from the detail view model. DestroyView unhooks the handler and disposes both buttons,
 * after which the other methods skip the null buttons.
 */
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The buttons of the detail page. The first one follows the app's state: Open when it is
    /// installed (Update when an update waits), Cancel while it installs, else Install. The rating
    /// button shows for installed apps.
    /// </summary>
    public class DetailButtonView
    {
        private Layout parentLayout = null;
        /// <summary>
        /// The app the buttons act on. OnInstallButtonExecute reads it, so ShowView or
        /// UpdateAllButton must set it before a press.
        /// </summary>
        private string appId = "";

        public ButtonBasicText InstallButton { get; private set; }
        public ButtonBasicText RatingButton { get; private set; }

        public DetailButtonView()
        {
        }

        public void RenderView(Layout parent, string appId)
        {
            parentLayout = parent;
            InstallButton = new ButtonBasicText("C_ButtonBasicText_01") { Name = "DetailView.Install", Focusable = true };
            InstallButton.Execute += OnInstallButtonExecute;
            RatingButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                Name = "DetailView.Rating",
                Focusable = true,
                Text = StoreResources.GetText("DREAM_SAPPS_BUTTON_REVIEWS_7"),
            };
            parentLayout?.Add(InstallButton);
            parentLayout?.Add(RatingButton);
            ShowView(appId);
        }

        public void ShowView(string appId)
        {
            this.appId = appId;
            InstallButton?.Show();
            UpdateAllButton(appId);
        }

        /// <summary>Sets each button's text and state from the app's install state.</summary>
        public void UpdateAllButton(string appId)
        {
            this.appId = appId;
            if (InstallButton == null)
            {
                return;
            }
            // The checks run in order: installing gives Cancel, installed with a pending update
            // gives Update, installed gives Open, and anything else gives Install.
            InstallButton.Disabled = false;
            bool installed = WasWrapper.IsInstalledApp(appId);
            if (WasWrapper.IsInstallingApp(appId))
            {
                InstallButton.Text = StoreResources.GetText("COM_SID_CANCEL");
            }
            else if (installed && AppModelContainer.GetAppModel(appId).IsNeedUpdate)
            {
                InstallButton.Text = StoreResources.GetText("COM_SID_UPDATE");
            }
            else if (installed)
            {
                InstallButton.Text = StoreResources.GetText("COM_SID_OPEN");
            }
            else
            {
                InstallButton.Text = StoreResources.GetText("COM_SID_INSTALL");
            }
            // The rating button shows whenever the app is installed, whatever the first button's
            // text.
            if (RatingButton != null)
            {
                if (installed)
                {
                    RatingButton.Show();
                }
                else
                {
                    RatingButton.Hide();
                }
            }
        }

        public void HideView()
        {
            InstallButton?.Hide();
            RatingButton?.Hide();
        }

        public void DestroyView()
        {
            if (InstallButton != null)
            {
                InstallButton.Execute -= OnInstallButtonExecute;
            }
            // Disposed and nulled, so later calls see null and skip their work.
            CommonFunctions.ComponentDispose(InstallButton);
            InstallButton = null;
            CommonFunctions.ComponentDispose(RatingButton);
            RatingButton = null;
        }

        private void OnInstallButtonExecute(object sender, Component.ExecuteEventArgs e)
        {
            AppsLogger.Log("appId = " + appId + ", button = " + InstallButton?.Text);
            // The action comes from the app's state at press time, checked in the same order as
            // UpdateAllButton, not from the button's text.
            if (WasWrapper.IsInstallingApp(appId))
            {
                InstallWrapper.CancelInstallApp(appId);
                return;
            }
            if (WasWrapper.IsInstalledApp(appId))
            {
                if (AppModelContainer.GetAppModel(appId).IsNeedUpdate)
                {
                    InstallWrapper.UpdateApp(appId);
                }
                else
                {
                    LaunchWrapper.LaunchApp(appId, "", "");
                }
                return;
            }
            // The install takes the title, size and icon from the page's view model. When there is
            // no model yet, empty strings are passed.
            var detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appId) as DetailViewModel;
            DetailModel model = detailViewModel?.model;
            InstallMgr.InstallApp(appId, model?.title ?? "", model?.size ?? "", false, model?.icon ?? "", StoreFocusController.GetCurrentFocus());
        }
    }
}
