using System;

namespace CSServiceProvider.SrcView
{
    public delegate void CSSPPopupEventHandler<TData>(CSSPPopup popup, TData data);

    /// <summary>
    /// A view that can lose focus to the rest of the page; see PartialView.
    /// </summary>
    public interface IPartialView
    {
    }

    /// <summary>
    /// What closed a popup.
    /// </summary>
    public enum PopupBackEventType
    {
        Button1Click,
        Button2Click,
        XF86BackClick,
        PopupTimeout,
        HideByOthers
    }

    /// <summary>
    /// The popup button that had focus, as the popup's button index.
    /// </summary>
    public enum FocusedBtnIdx
    {
        Button1Focused,
        Button2Focused
    }

    public enum PopupID
    {
        PopupIdZipCodeIsEmpty,
        PopupIdZipCodeIsInvalid,
        PopupIdZipCodeIsInvalidForProvider,
        PopupIdChangeProvider,
        PopupIdSkipChangeProvider,
        PopupIdSkipSettingProvider,
        PopupIdSkipSettingProviderForProvider,
        PopupIdNetworkError,
        PopupIdNotConnectToServer,
        PopupIdNotifyServerDown,
        PopupIdNotifyInvalidHeader,
        PopupIdATokenNotAvailable
    }

    public enum CityParamter
    {
        CITY_NAME,
        CITY_CODE
    }

    public enum ZipCodeStatus
    {
        ZIP_CODE_IS_EMPTY,
        ZIP_CODE_IS_NORMAL,
        ZIP_CODE_IS_CHECKING,
        ZIP_CODE_IS_INVALID
    }

    /// <summary>
    /// The number pad's state as its vconf value: 1 is shown.
    /// </summary>
    public enum NumPadStatus
    {
        StatusHidden = 0,
        StatusShow = 1,
        StatusDoneHidden = 2,
        StatusReturnHidden = 3
    }

    /// <summary>
    /// What the user did in the input field so far; the flags combine.
    /// </summary>
    [Flags]
    public enum ActionType
    {
        EnteredNone = 0,
        EnteredNumber = 1,
        PressedEnter = 2
    }

    /// <summary>
    /// Which on-screen input the input field has open.
    /// </summary>
    public enum FUNCTIONOSD_STATUS
    {
        OSD_HIDDEN,
        NUMPAD_SHOW,
        IME_SHOW,
        LOCATION_POPUP_SHOW,
        QUICKSETTING_MODE
    }
}
