/*
 * Contract for the main controller. It covers setup and teardown, showing and hiding the root
 * view, apps list and AI hint, layout refreshes, and the exit timer. It also places focus among
 * the apps, gadget and AI hint areas.
 */
using QuickLaunch.View;

namespace QuickLaunch.Main
{
    internal interface IMainManager
    {
        void Initialize();
        void Terminate();
        void ShowRootView();
        void HideRootView();
        void Destroy();
        void UpdateMainLayout();
        void UpdateRootLayout();
        void UpdateMainContainerLayout(int padding);
        void UpdateShowingMode();
        void StartExitTimer();
        void StopExitTimer();
        void ShowAIHint();
        void HideAIHint();
        void ShowAIHintManually();
        void HideAIHintManually();
        void ShowAppsList();
        void HideAppsList();
        void UpdateFocusDummyView();
        /// <summary>
        /// Focus moves only between the three areas named by CurrentFocus.
        /// </summary>
        void SetCurrentFocus(CurrentFocus focus);
        void SetCurrentFocusToAIHint();
        void SetGadgetLeftPadding(int padding);
        GadgetLayout GetGadgetLayout();
    }
}
