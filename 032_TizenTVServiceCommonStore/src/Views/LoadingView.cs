/*
 * Keeps one loading indicator for the whole app. Init creates it once, hidden, and adds it to the
 * popup parent. ShowLoading and HideLoading only toggle it, and they do nothing until Init has
 * run.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The loading indicator over the pages, shown while data is fetched.
    /// </summary>
    public class LoadingView
    {
        private static readonly LoadingView instance = new LoadingView();
        private Loading loading = null;

        public static LoadingView Instance => instance;

        public void Init()
        {
            // Repeated Init calls keep the first widget, so only one indicator is ever added.
            if (loading == null)
            {
                loading = new Loading { Name = "LoadingView" };
                loading.Hide();
                CommonFunctions.GetPopupParent()?.Add(loading);
            }
        }

        public void ShowLoading()
        {
            AppsLogger.Log("");
            loading?.Show();
        }

        public void HideLoading()
        {
            AppsLogger.Log("");
            loading?.Hide();
        }
    }
}
