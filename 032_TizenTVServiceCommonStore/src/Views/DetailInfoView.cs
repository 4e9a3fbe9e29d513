/*
 * Builds the top of the detail page from three widgets (icon, title and install progress circle)
 * inside the layout passed to RenderView, then fills them from the DetailView view model and the
 * app's install state. RenderView has to run first: it creates the widgets, attaches them, and
 * calls ShowView. ShowView can be called again to show another app, and it records the app id that
 * UpdateThumbnailEffect later reads. DestroyView disposes the widgets and nulls their fields. The
 * null checks in the other methods then make them skip the widgets.
 */
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The top of the detail page: the app's icon and title, and the install progress while the
    /// app is being installed.
    /// </summary>
    public class DetailInfoView
    {
        private Layout parentLayout = null;
        private ImageBox iconImage = null;
        private TextBox titleText = null;
        /// <summary>
        /// Written only by ShowView, so UpdateThumbnailEffect always dims or undims for the app
        /// shown last. It stays empty until RenderView runs.
        /// </summary>
        private string shownAppId = "";

        /// <summary>
        /// Other code can read the circle but not replace it. It is null before RenderView and
        /// after DestroyView.
        /// </summary>
        public ProgressCircle InstallProgressBar { get; private set; }

        public DetailInfoView()
        {
        }

        public void RenderView(Layout parent, string appId)
        {
            parentLayout = parent;
            iconImage = new ImageBox("C_ImageBox_01") { Name = "DetailView.Icon" };
            titleText = new TextBox("C_TextBoxSingleLine_01") { Name = "DetailView.Title", PointSize = OSDDefines.FONT_SIZE_32 };
            InstallProgressBar = new ProgressCircle("C_ProgressCircle_01")
            {
                Name = "DetailView.Progress",
                UnitSize = new UnitSize(OSDDefines.PROGRESS_CIRCLE_W, OSDDefines.PROGRESS_CIRCLE_W),
            };
            // It starts hidden. ShowView shows it only for an app that is being installed.
            InstallProgressBar.Hide();
            // With a null parent the widgets are still created and filled, but they are never
            // attached to any layout.
            parentLayout?.Add(iconImage);
            parentLayout?.Add(titleText);
            parentLayout?.Add(InstallProgressBar);
            ShowView(appId);
        }

        /// <summary>Shows the app's icon and title from the detail data.</summary>
        public void ShowView(string appId)
        {
            shownAppId = appId;
            // The view model is looked up by page name and app id. If the lookup gives nothing, or
            // something that is not a DetailViewModel, model is null and the icon URL and title
            // both become empty strings.
            var detailViewModel = ViewModelContainer.GetViewModel("DetailView", null, appId) as DetailViewModel;
            DetailModel model = detailViewModel?.model;
            if (iconImage != null)
            {
                iconImage.ResourceUrl = model?.icon ?? "";
                iconImage.Show();
            }
            if (titleText != null)
            {
                titleText.Text = model?.title ?? "";
                titleText.Show();
            }
            AppModel appModel = AppModelContainer.GetAppModel(appId);
            // The circle appears only when the app model exists and its status is
            // Status_Installing. For example, InstallProgress 40 sets the value to 40 and the text
            // to "40". Any other case hides the circle, so a circle left over from an app shown
            // earlier does not stay on screen.
            if (appModel != null && appModel.InstallStatus == AppModel.AppInstallStatus.Status_Installing && InstallProgressBar != null)
            {
                InstallProgressBar.CurrentValue = appModel.InstallProgress;
                InstallProgressBar.CurrentValueText = appModel.InstallProgress.ToString();
                InstallProgressBar.Show();
            }
            else
            {
                HideProgress();
            }
        }

        public void HideView()
        {
            iconImage?.Hide();
            titleText?.Hide();
            HideProgress();
        }

        public void HideProgress()
        {
            InstallProgressBar?.Hide();
        }

        /// <summary>The icon is dimmed while the app is not installed.</summary>
        public void UpdateThumbnailEffect()
        {
            if (iconImage != null)
            {
                // Installed apps get full opacity. Any other app gets 0.65.
                iconImage.Opacity = WasWrapper.IsInstalledApp(shownAppId) ? 1f : 0.65f;
            }
        }

        public void DestroyView()
        {
            // Each field is nulled after it is disposed, so the null checks in ShowView, HideView
            // and UpdateThumbnailEffect skip the disposed widgets.
            CommonFunctions.ComponentDispose(iconImage);
            iconImage = null;
            CommonFunctions.ComponentDispose(titleText);
            titleText = null;
            CommonFunctions.ComponentDispose(InstallProgressBar);
            InstallProgressBar = null;
        }
    }
}
