using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>SearchAll (017) with its search plug-in CommonSearch (012): each job from the program's start.</summary>
    public class SearchAllTests
    {
        private const string Part = "017_TizenTVServiceSearchAll";
        private const string Assembly = "Tizen.TV.Service.SearchAll";

        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            return ProgramRun.Start(Part, Assembly, args, input, settings);
        }

        [Fact]
        public void StartLoadsCommonSearchAndShowsTheSearchPage()
        {
            var run = Run("", new Dictionary<string, string> { ["systemsettings/LocaleCountry"] = "US" });
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("countryCode: US", run.Err);
            Assert.Contains("I/SAF: CreateUIPlugIn CommonSearchPlugin CommonSearch.dll Tizen.TV.Service.CommonSearch.CommonSearch", run.Err);
            Assert.DoesNotContain("CNCommonSearchPlugin", run.Err);
            Assert.Contains("> commonsearch init", run.Err);
            Assert.Contains("> invoke this callback to cook data", run.Err);
            Assert.Contains("> show commonsearch", run.Err);
            Assert.Contains("RootLayout name=\"rootLayout\" shown", run.Out);
            Assert.Contains("LandingPageView name=\"landingPageScrollView\" shown", run.Out);
            Assert.Contains("InputFieldWide name=\"InputFieldW\"", run.Out);
        }

        [Fact]
        public void ChinaTriesTheRegionalPlugInFirst()
        {
            var run = Run("", new Dictionary<string, string> { ["systemsettings/LocaleCountry"] = "CN" });
            Assert.Contains("I/SAF: CreateUIPlugIn CNCommonSearchPlugin CNCommonSearch.dll", run.Err);
            Assert.Contains("built-in CN search plug-in: none", run.Err);
            Assert.Contains("I/SAF: CreateUIPlugIn CommonSearchPlugin CommonSearch.dll", run.Err);
            Assert.Contains("LandingPageView name=\"landingPageScrollView\" shown", run.Out);
        }

        [Fact]
        public void KeysBackClearsOtherKeysGoToQuickKeysSearchHides()
        {
            var run = Run("XF86Back\n5\nXF86Search\n");
            Assert.Contains("> Change StateMachine.SearchResultViewState.shownViewType FROM INIT_LANDING_PAGE_VIEW_TYPE TO INIT_LANDING_PAGE_VIEW_TYPE", run.Err);
            Assert.Contains("QUICKKEY: 5", run.Err);
            Assert.Contains("> search all hiden callback", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
            Assert.StartsWith("Window hidden", run.Out);
        }

        [Fact]
        public void ResumeDisablesMenuItemsHideKillsThePlayerAndTerminateDestroys()
        {
            var run = Run("XF86Search\n", new Dictionary<string, string> { ["appstate/org.tizen.mycontent-video-player-tv"] = "Background" });
            Assert.Contains("> ResumeView", run.Err);
            Assert.Contains("I/SETTINGS: disabled by com.quavilor.tv.searchall: picturesize,3d,pip,resetpicture,broadcasting,setup,osd-language,self-diagnosis-reset,sm-zoom-to-fill", run.Err);
            Assert.Contains("TERMINATE: org.tizen.mycontent-video-player-tv", run.Err);
            int hidden = run.Err.IndexOf("> search all hiden callback");
            int pause = run.Err.IndexOf("> PauseView");
            int destroy = run.Err.IndexOf("> destory commonsearch");
            Assert.True(hidden >= 0 && hidden < pause && pause < destroy);
            Assert.Contains("I/SETTINGS: enabled items of com.quavilor.tv.searchall", run.Err.Substring(destroy));
        }

        [Fact]
        public void MenuLanguageReloadsTextsLocaleChangeExits()
        {
            var run = Run("set systemsettings/MenuLanguage=ko_KR\nwait 1\nset systemsettings/LocaleLanguage=ko_KR\nwait 1\n");
            Assert.Contains("> menu language = ko_KR, TizenToDotnetLocale(menuLanguage) = ko-KR", run.Err);
            Assert.Contains("SearchResultView.cs: LanguageChangeCB", run.Err);
            int exit = run.Err.IndexOf("> Exit searchall.");
            Assert.True(exit > run.Err.IndexOf("> menu language = ko_KR"));
            Assert.Contains("I/APPLICATION: Exit", run.Err.Substring(exit));
        }
    }
}
