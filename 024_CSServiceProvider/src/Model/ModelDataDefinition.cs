using Tizen.TV.FLUX.Component;
using Tizen.NUI.BaseComponents;
using System.Runtime.InteropServices;

namespace CSServiceProvider.Model
{
        /// <summary>
    /// Common interface for widget (and probably maintaining multiple focusable items on a page too)-
    /// </summary>
    public interface IWidget
    {
        /// <summary>
        /// Must be implemented per widget, since action depends on each widget..
        /// (ex) CheckBox, ListBox, Button
        /// </summary>
        /// <returns>Whether the action is done or not.</returns>
        bool ActionByReturnKeyOrMouseClick();
    }

    public enum BnrInitStatus
    {
        InitNone,
        InitCalling,
        InitSuccess
    }
    public enum CHECK_DATA_SEQUENCE
    {
        CHECK_NONE,
        CHECK_PRE_CONFIGURE
    }

    public enum DisplayState
    {
        PROVIDER_DISPLAY_NONE,
        PROVIDER_DISPLAY_ALL_LOC,
        PROVIDER_DISPLAY_NO_LOC,
        PROVIDER_DISPLAY_NO_INPUT,
        PROVIDER_DISPLAY_KR,
        PROVIDER_DISPLAY_PH,
        PROVIDER_DISPLAY_IE
    }

    public enum HttpStatus
    {
        eHttp_ERROR,
        eHttp_OK
    }

    public delegate void PageEventHandler<Component, TEventArgs>(Component com, TEventArgs type);

    public enum LocalMode
    {
        /// <summary>
        /// -1 is the undefined value, and the others are fixed at 0 to 2.
        /// </summary>
        eTvModeAntennaUndefined = -1,
        eTvModeAntennaAir = 0,
        eTvModeAntennaCable = 1,
        eTvModeAntennaSatellite = 2
    }
}
namespace CSServiceProvider
{
    namespace Common
    {
        /// <summary>
        /// Common interface for managing fluxobject used in entire wizard.
        /// If the instance handles multiple objects, it would say reference type..
        /// </summary>
        public interface IFluxObject
        {
            View this[string name] { get; set; }
        }

        public enum PageEvent
        {
            PageCheckBoxUnCheck,
            PageGoPrePage,
            PageGoNextPage,
            PageGoNextPageAfterEnter,
            PageSkipNextPage,
            PageDoneFocus,
            PageDoneNoFocus,
            PageCancelFocus,
            PageCancelNoFocus,
            PageRefreshFocus,
            PageRefreshNoFocus,
            PageShowImeOrNumpad,
            PageTerminalApp,
            PageRequestRegionList,
            PagePressRightKey,
            PagePressLeftKey,
            PagePressReturnKey,
            NumpadOrImeShown,
        }

        /// <summary>
        /// Values have gaps. Implicit members count on from the last explicit one, for example
        /// WIZARD_INIT_SETUP = 1, WIZARD_HOTPLUG_SETUP = 4 and WIZARD_PROVIDER_SETUP = 12.
        /// </summary>
        internal enum WIZARD_TYPE {
            WIZARD_TYPE_NONE = -1,
            WIZARD_PNP,
            WIZARD_INIT_SETUP,
            WIZARD_SMARTHUB_SETUP = 3,
            WIZARD_HOTPLUG_SETUP,
            WIZARD_UNIVERSAL_REMOTE_SETUP = 8,
            WIZARD_TV_SETUP = 11,
            WIZARD_PROVIDER_SETUP,
            WIZARD_MOBILE_INITIAL_SETUP = 15,
            WIZARD_PROVIDER_RECOMMEND_SETUP = 29
        }
        /// <summary>
        /// Members take implicit values counting up from -1. This puts the shared setups at the
        /// same numbers as WIZARD_TYPE, for example WIZARD_SETUP_PROVIDER = 12 and
        /// WIZARD_SETUP_PROVIDER_RECOMMEND = 29. Inserting or removing a member shifts every later
        /// value.
        /// </summary>
        internal enum WIZARD_SETUP_TYPE {
            WIZARD_SETUP_TYPE_NONE = -1,
            WIZARD_SETUP_PNP,
            WIZARD_SETUP_INIT,
            WIZARD_SETUP_TERMS,
            WIZARD_SETUP_SMARTHUB,
            WIZARD_SETUP_HOTPLUG,
            WIZARD_SETUP_SSO,
            WIZARD_SETUP_SSO_ALONE,
            WIZARD_SETUP_FULL_SSO,
            WIZARD_SETUP_UNIVERSAL_REMOTE,
            WIZARD_SETUP_NETWORK,
            WIZARD_SETUP_CHANNEL,
            WIZARD_SETUP_TV,
            WIZARD_SETUP_PROVIDER,
            WIZARD_SETUP_ARTPROMOTION,
            WIZARD_SETUP_MENU_LITE_MVPD,
            WIZARD_SETUP_MOBILE_INITIAL,
            WIZARD_SETUP_DIRECTACCESS,
            WIZARD_SETUP_EASY_CONNECT,
            WIZARD_SETUP_VIDEO_TROUBLE_SHOOTING,
            WIZARD_SETUP_AUDIO_TROUBLE_SHOOTING,
            WIZARD_SETUP_NETWORK_TERMS,
            WIZARD_SETUP_AI_SPEAKER,
            WIZARD_SETUP_AI_SPEAKER_MENU,
            WIZARD_SETUP_AI_SPEAKER_ERROR,
            WIZARD_SETUP_ENTERPRISE_ENROLLMENT,
            WIZARD_SETUP_ONBOARDING,
            WIZARD_SETUP_ONBOARDING_VOICEID,
            WIZARD_SETUP_OSU_TERMS,
            WIZARD_SETUP_PRIVACYCHOICE_TERM,
            WIZARD_SETUP_PROVIDER_RECOMMEND,
            WIZARD_SETUP_ETC,
            WIZARD_SETUP_ZERO_CONFIGURATION,
            WIZARD_SETUP_SAMPLE,
            WIZARD_SETUP_SAMPLE_HYBRID1,
            WIZARD_SETUP_SAMPLE_HYBRID2
        }

        /// <summary>
        /// Sequential layout keeps the declared field order when marshalled. Both fields are 64-bit
        /// C# longs, so the struct is 16 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct timespec
        {
            public long tv_sec;
            public long tv_nsec;
        };

        /// <summary>
        /// Types of data used in wizard
        /// </summary>
        public enum SettingActiveData
        {
            /// <summary>
            /// Values are explicit, so reordering members does not change them. SPBasePage compares
            /// CCommonUtil.wizardEntryMode against PNP_SETTING.
            /// </summary>
            ONTV_SETTING = 0,
            PNP_SETTING = 1,
            MBR_SETTING = 2,
            LIVE_TV_SETTING = 3,
            HOT_PLUG_SETTING = 4,
            TV_SETUP_SETTING = 5,
            PROVIDER_SETUP_SETTING = 6,
            PROVIDER_RECOMMEND_SETUP = 7,
            UNKNOW_CASE = 8, // please keep this element as the last of enumeartion.
        }

        /// <summary>
        /// Separate data source types
        /// </summary>
        public enum TvSourceType
        {
            /// <summary>
            /// -1 marks no source, and the remaining values are fixed at 0 to 4.
            /// </summary>
            eTvSourceNone = -1,
            eTvSourceStb = 0,     /**< set tobox video source*/
            eTvSourceAntenna = 1,  /**< set antenna video source*/
            eTvSourceAppTV = 2,    /**< set applicaiton TV video source*/
            eTvSourceRVU = 3,      /**< set RVU video source*/
            eTvSourceNoTV = 4,     /**< set no video source*/
        }

        /// <summary>
        /// NEXT_STEP_INVALID also marks "no pending switch" in SPBasePage.delaySwitchType. The rest
        /// run from 0 to 6 in declaration order. SwitchPage acts only on SUCESS, TERMINAL, SKIP,
        /// BACK and EXIT.
        /// </summary>
        public enum NextStepType
        {
            NEXT_STEP_INVALID = -1,
            NEXT_STEP_SUCESS,
            NEXT_STEP_TERMINAL,
            NEXT_STEP_SKIP,
            NEXT_STEP_BACK,
            NEXT_STEP_PROVIDER_NOT_LIST,
            NEXT_STEP_HAVE_NO_PROVIDER,
            NEXT_STEP_EXIT,
        }

        public enum ProductType
        {
            ProductTypeTV, /* TV */
            ProductTypeTheWall, /* The Wall */
            ProductTypeProjector, /* Projector */
            ProductTypeOscarp, /* Oscarp */
            ProductTypeSmartMonitor, /* Smart Monitor */
            ProductTypeFlip, /* Flip */
            ProductTypeQuavilorKiosk,  /* Quavilor Kiosk */
            ProductTypeSignage   /* Signage */
        }
    }

    namespace MobileOOBE {
        /// <summary>
        /// submitData send SD and response to Wizard.
        /// </summary>
        internal struct SubmitDataResult {
            /// <summary>
            /// As a struct, a default instance has all four strings null rather than empty.
            /// </summary>
            public string strAction;
            public string strStatus;                /* response */
            public string strStatusDescription;     /* response */
            public string strError;                 /* error description */
        }
    }
}
