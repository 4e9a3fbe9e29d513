using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Events that pages and view plug-ins send to the home view.
    /// </summary>
    public enum ViewEvent
    {
        ASYNC_EVENT,
        BreakEventManager,
        ClosePartialUIMenu,
        CloseSettingMenu,
        FocusChange,
        FocusGained,
        FocusLost,
        FocusMove,
        FocusStateChangeEvent,
        HOME_ACCOUNT_CLICKED,
        HOME_SIGN_IN,
        HomeDestroy,
        HomeDimV2Send,
        LayerFocusAc,
        LoadingPageShow,
        MenuShown,
        ModeBack,
        ModeChange,
        MoveRequest,
        ON_CHANGE_MOVE_MODE,
        OnCoBASelectLoadingEvent,
        OnSelectLoading,
        OnSelectLoadingShow,
        POP,
        PUSH,
        ReFocus,
        SHOW_LOADING_SCREEN,
        SHOW_TOAST_POPUP,
        SetFocusToHome,
        SetInitialPosition,
        SettingMenuReturned,
        SideBarEvent,
        SpecificOperation,
        UPDATE_MULTIVIEWINFO,
        WindowActive,
    }

    /// <summary>
    /// Where SetFocusToHome puts the focus in the page: on the runner (the tab row).
    /// </summary>
    public enum SetFocusToPageType
    {
        Runner,
    }

    /// <summary>
    /// Up to four values that go with a view event.
    /// </summary>
    public class ViewEventArgs : EventArgs
    {
        public object param1, param2, param3, param4;

        public ViewEventArgs(object param1, object param2 = null, object param3 = null, object param4 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
            this.param3 = param3;
            this.param4 = param4;
        }

        public override string ToString()
        {
            return $"({param1}, {param2}, {param3}, {param4})";
        }
    }

    /// <summary>
    /// Carries view events from pages and view plug-ins to whoever handles them (the home view).
    /// </summary>
    public class ViewEventHandler
    {
        private static readonly ViewEventHandler instance = new ViewEventHandler();

        /// <summary>
        /// Raised for each event sent, with the event and its value (a ViewEventArgs, a bool, a tile…).
        /// </summary>
        public event Action<ViewEvent, object> ViewEventReceived;

        public static ViewEventHandler GetInstance()
        {
            return instance;
        }

        public void SendViewEvent(ViewEvent e, object param = null)
        {
            FSLogger.InfoC("SendViewEvent %s1 %s2", s1: FSLogger.GetEnumName(e), s2: param?.ToString() ?? "");
            ViewEventReceived?.Invoke(e, param);
        }
    }
}
