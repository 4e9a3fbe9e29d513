/*
 * Declares launch types, where ePreNormal aliases ePrePurchase at zero, and a stack entry pairing
 * a view instance with its ID, level and navigation info. Also declares the router contract for
 * navigating, going back, reading the current view and stack depth, and checking stack contents.
 */
namespace com.quavilor.tv.CSBilling
{
    public enum PreLaunchType
    {
        ePrePurchase = 0,
        ePreManagement,
        ePreSSONotLogin,
        ePreHistoryParaErr,
        ePreAddCard,
        ePreSubScription,
        ePreProductDetailInvalidErr,
        ePreNormal = ePrePurchase,
    }

    internal struct RouterStackInfo
    {
        public NavigateInfo navigateInfo;
        public string viewID;
        public int stackLevel;
        public IBaseView viewInstance;
    };

    public interface IUIRouter
    {
        void Navigate(NavigateInfo navigateInfo);

        void Back(bool networkErrBack = false);

        IBaseView GetCurrentView();

        string GetPreviousView();

        int GetStackCount();

        int GetCurrentStackLevel();

        bool IsManagementViewInStack();

        bool IsInCircle();

        bool IsPurchaseViewInStack();
    }
}
