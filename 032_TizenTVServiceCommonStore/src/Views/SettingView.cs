using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The settings page (deep link "setting"): the downloaded apps in a row, and under the focused
    /// one the options of SettingOptionListView (add to Home, delete, lock, reinstall, view details,
    /// leave beta, review). Left and Right on the options move to the next app; with no app left the
    /// page shows its empty view.
    /// </summary>
    internal class SettingView : BaseView
    {
        private Layout bgLayout = null;
        private TextBox title = null;
        private ListHEx appList = null;
        private SettingOptionListView optionView = null;
        private SettingViewModel viewModel = null;

        public override void RenderView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            if (bgLayout != null)
            {
                return;
            }
            viewModel = ViewModelContainer.GetViewModel("SettingView") as SettingViewModel;
            bgLayout = new Layout(LayoutTypes.LINEAR_VERTICAL) { Name = "SettingBgLayout" };
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL;
            CommonFunctions.GetRootParent().Add(bgLayout);
            title = new TextBox { Name = "SettingView.Title", Text = StoreResources.GetText("COM_SID_SETTINGS") };
            bgLayout.Add(title);

            appList = new ListHEx(CommonDefines.LinearType.eLinearMainDownload) { Name = "SettingView.AppList" };
            appList.BindCollection(MyAppsCollection.Instance);
            appList.CreateBridge("", 0, appList.Name);
            appList.ListEvent += OnAppListEvent;
            bgLayout.Add(appList);
            bgLayout.KeyEvent += OnKeyEvent;
            RenderEmptyView(bgLayout);
            EventMediator.On(EventDefines.EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP, OnNoApp);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            AppsLogger.Log("");
            bgLayout?.Show();
            ListItemModel first = (appList?.GetBridge() as ListHBridge)?.GetData(0, 0) as ListItemModel;
            if (first == null)
            {
                OnNoApp(null);
                return;
            }
            HideEmptyView();
            bContentExist = true;
            if (optionView == null)
            {
                optionView = new SettingOptionListView(viewModel);
                optionView.RenderView(bgLayout, first);
            }
            StoreFocusController.SetListFocus(appList, 0, optionView.LinearItemIndex);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            optionView?.HideView();
            bgLayout?.Hide();
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            EventMediator.Remove(EventDefines.EVENT_ACTIONS_WHILE_NO_DOWNLOADED_APP, OnNoApp);
            optionView?.DestroyView();
            optionView = null;
            if (appList != null)
            {
                appList.ListEvent -= OnAppListEvent;
            }
            if (bgLayout != null)
            {
                bgLayout.KeyEvent -= OnKeyEvent;
                CommonFunctions.ComponentDispose(bgLayout);
                bgLayout = null;
            }
        }

        /// <summary>The app focused in the row gets the options, which take the focus unless a popup is shown.</summary>
        private void OnAppListEvent(object sender, ListBase.ListEventArgs e)
        {
            if (e.EventType != ListBase.ListEventType.FocusChanged || e.param[3] < 0 || optionView == null)
            {
                return;
            }
            ListItemModel model = (appList.GetBridge() as ListHBridge)?.GetData(0, e.param[3]) as ListItemModel;
            if (model == null)
            {
                return;
            }
            optionView.UpdateInfo(model, 0, e.param[3], appList);
            optionView.ShowView();
            optionView.MoveOptionList();
            // A popup over the page (auto update at start) keeps the focus.
            if (!PopupController.IsPopupShow())
            {
                StoreFocusController.SetOptionListFocus(optionView.OptionList, 0);
            }
        }

        private void OnNoApp(object obj)
        {
            AppsLogger.Log("");
            bContentExist = true;
            optionView?.HideView();
            ShowEmptyView();
            if (noContentButton != null)
            {
                StoreFocusController.SetFocus(noContentButton);
            }
        }

        /// <summary>Back asks whether to leave the store, as on the other pages.</summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "XF86Back")
            {
                CommonFunctions.DisplayPressReturnPopup();
                return true;
            }
            return false;
        }
    }
}
