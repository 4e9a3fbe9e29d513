/*
 * Enumerations and listener interfaces shared by the view-plugin pages and their scroll views;
 * none of these types hold any logic.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    public enum Command
    {
        /// <summary>
        /// Only this member has an explicit value and the rest count up from it, so
        /// GameTopBannerMorphing is 25 and inserting a member shifts every later value.
        /// </summary>
        UnSubscribeKeyEvent = 0,
        OnShow,
        OnHide,
        OnRelayout,
        OnReloadLayer,
        OnHideAfterAnimation,
        OnEnlargeChanged,
        OnHighContrastChanged,
        CheckVisibility,
        Destroy,
        PaddingChanged,
        CancelMoveMode,
        SetDim,
        NeedUpdateLayout,
        Stop,
        Start,
        ScrollStarted,
        ScrollFinished,
        UnbindingInvisibleLayer,
        Reset,
        ShowInformation,
        HideInformation,
        OnFocusTransition,
        RequestTabChange,
        UpdateDummyResource,
        GameTopBannerMorphing,
    }

    public interface IOnShowTimerListener
    {
        public bool OnShowTimerTick();
    }

    public enum LastItemBindRequestedMode
    {
        None,
        Request
    }

    /// <summary>
    /// None is the last member, so default(RequestMode) is MoveMode rather than None.
    /// </summary>
    public enum RequestMode
    {
        MoveMode,
        MenuMode,
        None
    }

    public enum ScrollViewEvent
    {
        UpdateLayout,
        ReturnFocus,
        UpdateFocus,
        TabFocusChanged,
        SetToTabFocus,
        DPI06Finished,
        PlayMorphing,
        PlayUnMorphing,
        TopBannerMorphing,
        TopBannerUnMorphing,
        RequestMenu,
        TrySetFocusDirect,
        Unspread,
        UnspreadToTab
    }

    public interface IScrollViewEventListener
    {
        public bool OnScrollViewEvent(ScrollViewEvent e, ScrollViewEventArgs param);
    }

    public enum SetFocusType
    {
        InitFocus,
        FirstItem,
        LastItem,
        AutoFocus
    }

    /// <summary>
    /// As with RequestMode, the zero and default value is topmenu, not none.
    /// </summary>
    public enum SystemLayerType
    {
        topmenu,
        preview,
        tab,
        none,
    }
}
