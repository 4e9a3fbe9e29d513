using Tizen.NUI;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.Flux.SAF;
using Tizen.TV.Service.SAFSdk;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The page of the deep link "search" (a voice search in the store): the search plug-in
    /// (CommonSearch of the search app's package) shown in the store's window with the keyword of
    /// the request. When the plug-in closes, the store goes back to the page under it, or exits
    /// when there is none.
    /// </summary>
    internal class SearchAllView : BaseView
    {
        private const string PLUGIN_PATH = "/opt/usr/apps/com.quavilor.tv.searchall/shared/res/CommonSearch.dll";
        private UIPlugIn commonSearch = null;
        private RootLayout bgLayout = null;
        private string keyword = null;

        public override void RenderView(ViewInfo viewInfo = null)
        {
            keyword = (viewInfo?.navigateViewInfo?.Parameter as AppsViewInfo)?.AppID;
            AppsLogger.Log("keyword length = " + (keyword?.Length ?? 0));
            if (bgLayout != null)
            {
                return;
            }
            // The plug-in draws into a root layout of its own, over the store's pages.
            bgLayout = new RootLayout(Window.Instance.GetDefaultLayer()) { Name = "SearchAllView" };
            commonSearch = UIPlugInFactory.Instance.CreateUIPlugIn("CommonSearchPlugin", "com.quavilor.tv.searchall", PLUGIN_PATH, "CommonSearch.dll", "Tizen.TV.Service.CommonSearch.CommonSearch");
            if (commonSearch == null)
            {
                AppsLogger.Log("CommonSearch is not ready", AppsLogger.LogLevel.LOG_ERROR);
                return;
            }
            commonSearch.Init(bgLayout, "com.quavilor.tv.store", OnSearchHidden);
        }

        public override void ShowView(ViewInfo viewInfo = null)
        {
            LoadingView.Instance.HideLoading();
            bgLayout?.Show();
            if (commonSearch == null)
            {
                return;
            }
            bContentExist = true;
            commonSearch.SetData(keyword);
            commonSearch.Show(null);
        }

        public override void HideView(ViewInfo viewInfo = null)
        {
            commonSearch?.Hide(null);
            bgLayout?.Hide();
        }

        public override void DestroyView(ViewInfo viewInfo = null)
        {
            commonSearch?.Destroy(null);
            commonSearch = null;
            if (bgLayout != null)
            {
                CommonFunctions.ComponentDispose(bgLayout);
                bgLayout = null;
            }
        }

        private void OnSearchHidden(object sender, object data)
        {
            AppsLogger.Log("search hidden, views: " + Router.GetInstance().GetListCount());
            if (Router.GetInstance().GetListCount() > 1)
            {
                Router.GetInstance().Back();
            }
            else
            {
                EventMediator.Trigger(CommonDefines.EVENT_EXIT_APP);
            }
        }
    }
}
