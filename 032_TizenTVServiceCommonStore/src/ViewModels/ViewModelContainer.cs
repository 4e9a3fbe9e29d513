using System.Collections.Generic;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The view model of each page, made on first use: one for the main and setting pages, one per
    /// app for detail pages and one per category for group pages.
    /// </summary>
    public static class ViewModelContainer
    {
        private static readonly Dictionary<string, object> viewModels = new Dictionary<string, object>();

        public static object GetViewModel(string viewName, object view = null, string param = null)
        {
            string key = viewName + "/" + (param ?? "");
            if (viewModels.TryGetValue(key, out object viewModel))
            {
                return viewModel;
            }
            switch (viewName)
            {
                case "MainView":
                    viewModel = new MainViewModel();
                    break;
                case "DetailView":
                    viewModel = new DetailViewModel(param);
                    break;
                case "MainGroupView":
                    viewModel = new MainGroupViewModel(param);
                    break;
                case "SettingView":
                    viewModel = new SettingViewModel();
                    break;
                default:
                    AppsLogger.Log("no view model for " + viewName, AppsLogger.LogLevel.LOG_ERROR);
                    return null;
            }
            viewModels[key] = viewModel;
            return viewModel;
        }
    }
}
