// Stand-in for the set-up wizard's page and activity types (directions, components, page interfaces).
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Wizard
{
    public enum PageMovingDirections
    {
        Forward,
        Backward,
        Prev = Backward,
    }

    /// <summary>The wizard's own objects that a page can click or switch on and off.</summary>
    public enum Components
    {
        Page,
        PageLeft,
        PageRight,
        LEFT_ARROW,
        INDICATOR_VIEW,
        SKIP_BUTTON,
        NEXT_BUTTON,
        COMP_BACK,
        COMP_NEXT,
        COMP_ENTER,
        COMP_SUB_OK,
        COMP_RED_BUTTON,
    }

    public enum ComponentControls
    {
        EnableButton,
        DisableButton,
    }

    public enum SetupTypes
    {
        PnpSetting,
        HotplugSetting,
        LiveTV,
        MbrSetting,
        TVSetup,
        ProviderSetup,
        RecommendScreen,
        HotelMode,
        PnpResume,
    }

    public enum MobileConnectionStatuses
    {
        Connected,
        Reconnected,
    }

    public enum MobileUnConntionReasons
    {
        Unknown,
        MobileExit,
        MOBILE_UNCONNECTION_CANCEL,
    }

    public struct DeveloperInfos
    {
        public string Owner;
        public string MainComponent;
        public string SubComponent;
    }

    /// <summary>A page the wizard shows on the TV.</summary>
    public interface IWizardProdPage
    {
        string ActivityId { get; set; }
        string PageName { get; set; }
        Layout PageLayout { get; set; }
        bool WhetherSkip(PageMovingDirections direction);
        bool WhetherActivity();
        void OnCreate();
        void OnDestroy();
        void OnPrepare(PageMovingDirections direction);
        void OnShow(PageMovingDirections direction);
        void OnHide(PageMovingDirections direction);
        void OnPagePassed(List<string> passedpage, PageMovingDirections direction);
        void OnPageChanged(string curpage, string prevpage);
        void OnPageMessage(string from, string message, ref string reply);
        void DeveloperInfo(ref DeveloperInfos info);
        void OnWizardObjectClick(Components obj);
    }

    /// <summary>A page the wizard offers to a phone that sets the TV up.</summary>
    public interface IWizardMobilePage
    {
        string PageName { get; set; }
        bool WhetherSkipForMobile(PageMovingDirections direction);
        bool WhetherActivityForMobile();
        void OnStepChangedForMobile(string curStep, string preStep, PageMovingDirections direction);
        void OnMobileConnected(MobileConnectionStatuses status);
        void OnMobileDelaying(string mobileName);
        void OnMobileUnConnected(string mobileName, MobileUnConntionReasons reason = MobileUnConntionReasons.MobileExit);
        void OnMessageFromMobile(string message);
    }
}
