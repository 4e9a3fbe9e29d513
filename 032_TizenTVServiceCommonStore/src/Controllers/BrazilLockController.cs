namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// The age lock of Brazilian models: apps rated at or above the TV's age limit show a lock
    /// image, and opening them asks for the PIN.
    /// </summary>
    public class BrazilLockController
    {
        public static BrazilLockController Instance { get; } = new BrazilLockController();

        /// <summary>True while a detail page opened by a deep link has not been unlocked.</summary>
        public bool BR_DeepLink_Detail { get; set; } = false;

        public bool IsAgeLockSupport()
        {
            return DeviceInfo.Instance.Countrycode == "BR";
        }

        /// <summary>Whether an app rated appAge is locked by the TV's age limit.</summary>
        public bool IsNeedShowLockImage(string appAge)
        {
            if (!IsAgeLockSupport() || string.IsNullOrEmpty(appAge))
            {
                return false;
            }
            int limit = VconfWrapper.GetInt(CommonDefines.DB_AGE_LOCK);
            if (limit <= 0 || !int.TryParse(appAge, out int age))
            {
                return false;
            }
            return age >= limit;
        }

        /// <summary>Whether the page shown is the detail of an app locked by the age limit.</summary>
        public bool bNeedShowBrazilLockView()
        {
            DetailView detail = Tizen.TV.Service.Flux.SAF.Router.GetInstance().GetCurrentView() as DetailView;
            DetailViewModel viewModel = detail == null ? null : ViewModelContainer.GetViewModel("DetailView", null, detail.AppId) as DetailViewModel;
            return IsNeedShowLockImage(viewModel?.model?.limitAge);
        }

        /// <summary>Asks for the PIN before the page is shown.</summary>
        public void NavigateBrazilLockView(string from, string appId)
        {
            LitJson.JsonData param = new LitJson.JsonData();
            param["appId"] = "ShowBrazilLockView";
            param["from"] = from ?? "";
            param["targetAppId"] = appId ?? "";
            PopupController.ShowPopup(CommonDefines.PopupType.LockAppsPinPopup, null, param);
        }
    }
}
