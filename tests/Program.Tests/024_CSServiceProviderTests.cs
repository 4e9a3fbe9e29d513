/*
 * Exercises the service-provider set-up activity end to end: each test starts a provider metadata
 * server with a JSON catalogue, runs the wizard host with a keystroke script and device settings,
 * then checks the server's request lines, the log written to standard error and the widget tree
 * written to standard output. Settings always describe a US TV built in 2024 with terms agreed,
 * and single tests override one key to reach another branch. The zip code script, the catalogue
 * builders and the Run helper are shared, so a change to any of them reaches every test that uses
 * it.
 */
using System.Collections.Generic;
using ProviderMetaServer;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// 024 CSServiceProvider: the wizard's service-provider activity ("CSPage-SP"), loaded from its
    /// package DLL by the wizard stand-in (stubs/WizardHost, started from its own folder) the way the
    /// set-up wizard loads it, with the provider metadata server stand-in at the address the settings give.
    /// </summary>
    public class CSServiceProviderTests
    {
        /// <summary>
        /// Passed unchanged to every run, so every test loads the same package and enters at the
        /// same activity.
        /// </summary>
        private static readonly string[] Args = { "package=CSServiceProvider.dll", "activity=CSPage-SP" };

        /// <summary>A US TV that supports the set-top box remote, with the terms agreed, a token and network.</summary>
        private static Dictionary<string, string> Settings(string server) => new Dictionary<string, string>
        {
            ["systeminfo/com.quavilor/featureconf/mbr_support"] = "true",
            ["systeminfo/BuildYear"] = "2024",
            ["db/comss/countrycode"] = "US",
            ["db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"] = "1",
            ["network/default_dns"] = "true",
            ["db/comss/atoken"] = "token",
            ["systeminfo/TunerCount"] = "1",
            ["curl/server"] = server,
        };

        /// <summary>
        /// Each call starts a fresh host process, so state written in one run, such as the entered
        /// zip code, does not carry into the next.
        /// </summary>
        private static ProgramRun Run(string input, Dictionary<string, string> settings) =>
            ProgramRun.Start("stubs/WizardHost", "WizardHost", Args, input, settings);

        /// <summary>The server's catalogue for the US: zip code entry, 10001 as the example, and the lineups given.</summary>
        private static string UsZipCodeServer(string lineups = "[]") =>
            "{\"US\":{\"configuration\":{\"2024\":{\"sp_supported\":true,\"sp_config\":{\"sp_type\":\"zipcode\",\"all_lineups_queryable\":false,\"sample_zipcode\":\"10001\"}}},\"lineups\":" + lineups + "}}";

        /// <summary>
        /// The catalogue is keyed by country, then by build year, and the run's countrycode and
        /// BuildYear settings must match both keys for the configuration to be found.
        /// </summary>
        [Fact]
        public void ZipCodePageAsksTheServerAndShowsTheZipCodeEntry()
        {
            using var meta = ProviderMeta.Start(UsZipCodeServer());
            // No keys are pressed, so the asserts below see the page as it first appears.
            var run = Run("sleep 1\nwait 1\n", Settings(meta.Address));

            // The path is built from the settings: country US and build year 2024 give
            // /US/configuration/2024.
            Assert.Contains("GET /meta/v1/US/configuration/2024? HTTP/1.1", meta.Requests);
            Assert.Contains("I/WIZARD: show ZipCodePage", run.Err);
            Assert.Contains("\"sp_type\": \"zipcode\"", run.Err);
            Assert.Contains("TextBox text=\"TV_SID_OOBE_CAJUL_REMOTE_FYSP\" shown", run.Out);
            Assert.Contains("CSSPInputFieldS text=\"\" shown", run.Out);
            // The example on the page is the catalogue's sample_zipcode, so changing that value
            // changes this text.
            Assert.Contains("TextBox text=\"COM_MIS_TEXT_FTP_EXAMPLE_P: 10001\" shown", run.Out);
            Assert.Contains("ButtonBasicText text=\"SID_LATER\" shown", run.Out);
            // The number pad is asked for.
            Assert.Contains("launch app=org.tizen.function-osd", run.Err);
        }

        /// <summary>The zip code page up, then 10001 typed on the number pad and the pad closed with Done.</summary>
        private const string EnterZipCode = "sleep 1\nwait 1\nset memory/function-osd/number_pad_show=1\n1\n0\n0\n0\n1\nset memory/function-osd/number_pad_show=2\nsleep 1\nwait 1\nsleep 1\nwait 1\n";

        /// <summary>The US server with one cable lineup for 10001 on an aerial TV ("Y").</summary>
        private static string UsServerWithLineup(string deviceType) =>
            UsZipCodeServer("[{\"zipcodes\":[\"10001\"],\"mso_id\":\"7\",\"mso_name\":\"Cable One\",\"lineup_id\":70,\"lineup_name\":\"Cable One Digital\",\"device_type\":\"" + deviceType + "\",\"mbr_name\":\"cableone\"}]");

        /// <summary>
        /// The script types 1, 0, 0, 0, 1 between opening and closing the number pad, and the
        /// closing step is what sends the lineup request for 10001.
        /// </summary>
        [Fact]
        public void EnteredZipCodeListsTheProvidersTheServerHasForIt()
        {
            using var meta = ProviderMeta.Start(UsServerWithLineup("Y"));
            var run = Run(EnterZipCode, Settings(meta.Address));

            // The lineup query is keyed by the typed digits, not by sample_zipcode, although both
            // are 10001 here.
            Assert.Contains("GET /meta/v1/US/lineups/10001? HTTP/1.1", meta.Requests);
            Assert.Contains("I/DEVICE: set db/provider_setup/entered_zipcode=10001", run.Err);
            // input=manual marks a zip code typed by the user; the auto-detected case later in
            // this class logs input=auto.
            Assert.Contains("I/KPI: 21_tvpnp INPUTZIP EV082 {fnlzip=10001;input=manual}", run.Err);
            Assert.Contains("I/WIZARD: show ProviderSelPage", run.Err);
            Assert.Contains("TextBox text=\"TV_SID_OOBE_SET_YOUR_SERVICE_PROVIDER\" shown", run.Out);
            Assert.Contains("TextBox name=\"BodyTextBox_1_3_1\" text=\"10001\" shown", run.Out);
            // The list holds the one matching lineup by its lineup_name, followed by two fixed
            // choices, and this order decides which tile Return and Down reach in the later tests.
            Assert.Contains("ListV name=\"providerlistV\" shown\n"
                + "          ProviderListTile text=\"Cable One Digital [ ]\" shown\n"
                + "          ProviderListTile text=\"TV_SID_SERVICE_PROVIDER_NOT_LISTED [ ]\" shown\n"
                + "          ProviderListTile text=\"TV_SID_DONOT_HAVE_SERVICE_PROVIDER [ ]\" shown", run.Out);

            // A zip code no lineup serves: the server's error, and the page's own invalid zip code popup.
            var unserved = Run(EnterZipCode.Replace("\n1\n0\n0\n0\n1\nset", "\n9\n0\n2\n1\n0\nset"), Settings(meta.Address));
            // Replace swaps the keyed digits 1,0,0,0,1 for 9,0,2,1,0, so the lookup is for 90210,
            // a zip code no lineup in the catalogue lists.
            Assert.Contains("GET /meta/v1/US/lineups/90210? HTTP/1.1", meta.Requests);
            Assert.Contains("CSSPPopup text=\" | TV_SID_ZIP_CODE_INVALID_TRY_AGAIN [SID_OK]\" shown", unserved.Out);
        }

        [Fact]
        public void ChosenProviderIsStoredAndTheWizardMovesOn()
        {
            using var meta = ProviderMeta.Start(UsServerWithLineup("Y"));
            // Return acts on the first tile, which is the lineup itself.
            var run = Run(EnterZipCode + "Return\nwait 1\n", Settings(meta.Address));

            // Built from the lineup's lineup_id (70) and mso_name.
            Assert.Contains("I/DEVICE: set db/provider_setup/antenna_lineup_info=70/Cable One", run.Err);
            // The last two fields come from the lineup's device_type ("Y") and mbr_name.
            Assert.Contains("I/DEVICE: set mbr/activate=4;;Y;cableone", run.Err);
            Assert.Contains("I/DEVICE: set db/provider_setup/status=user_select_valid_provider", run.Err);
            // autoselected=N because the provider was picked from the list, not set without
            // asking.
            Assert.Contains("I/KPI: 21_tvpnp PROVIDER EV006 {zc=Y;provider=Cable One Digital;device=Y;autoselected=N}", run.Err);
            // In the first set-up the completion page is not shown: the wizard leaves the activity.
            Assert.Contains("I/WIZARD: skip ProviderCompletePage", run.Err);
            // With wizard/type left unset, the summary page is skipped and control leaves the
            // activity.
            Assert.Contains("I/WIZARD: next out of CSPage-SP", run.Err);
        }

        [Fact]
        public void ProviderNotListedIsStoredAndTheWizardMovesOn()
        {
            using var meta = ProviderMeta.Start(UsServerWithLineup("Y"));
            // Down moves from the lineup tile to the second tile, the not-listed choice, before
            // Return.
            var run = Run(EnterZipCode + "Down\nReturn\nwait 1\n", Settings(meta.Address));

            Assert.Contains("I/DEVICE: set db/provider_setup/status=user_select_provider_not_listed", run.Err);
            Assert.Contains("I/WIZARD: next out of CSPage-SP", run.Err);
        }

        [Fact]
        public void ProviderSetUpFromTheRecommendScreenEndsWithTheSummary()
        {
            using var meta = ProviderMeta.Start(UsServerWithLineup("Y"));
            var settings = Settings(meta.Address);
            // This value alone separates the run from the first set-up, so the completion page is
            // shown instead of skipped.
            settings["wizard/type"] = "6";
            var run = Run(EnterZipCode + "Return\nwait 1\n", settings);

            Assert.Contains("I/WIZARD: show ProviderCompletePage", run.Err);
            Assert.Contains("TextBox name=\"title\" text=\"TV_SID_CAJUL_SETUP_COMPLETE\" shown", run.Out);
            // The summary joins the entered zip code, the lineup_name and the source on separate
            // lines.
            Assert.Contains("text=\"SID_LOCATION: 10001\nTV_SID_CAJUL_SERVICE_PROVIDER: Cable One Digital\nTV_SID_SOURCE: TV\" shown", run.Out);
            Assert.Contains("ButtonBasicText text=\"SID_OK\" shown", run.Out);
        }

        [Fact]
        public void LineupsForAnotherSourceLeaveNoProviderAndThePageIsSkipped()
        {
            // "X" lineups are for a set-top box; this TV takes the aerial.
            using var meta = ProviderMeta.Start(UsServerWithLineup("X"));
            // The catalogue still answers for 10001, but its only lineup has device type X, so no
            // lineup is left for this TV.
            var run = Run(EnterZipCode, Settings(meta.Address));

            Assert.Contains("GET /meta/v1/US/lineups/10001? HTTP/1.1", meta.Requests);
            Assert.Contains("I/DEVICE: set db/provider_setup/status=no_valid_provider", run.Err);
            Assert.Contains("I/WIZARD: skip ProviderSelPage", run.Err);
            // With no provider left, the selection list must never be drawn.
            Assert.DoesNotContain("ProviderListTile", run.Out);
        }

        [Fact]
        public void TermsNotAgreedSkipsEveryPage()
        {
            // No server is started for this test, so the asserts rely on the activity sending no
            // request at all once the terms are refused.
            var settings = Settings("http://127.0.0.1:1");
            settings["db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"] = "0";
            var run = Run("wait 1\n", settings);

            Assert.Contains("I/DEVICE: set db/provider_setup/status=disclaimer_disagree", run.Err);
            Assert.Contains("I/WIZARD: skip ZipCodePage", run.Err);
            Assert.Contains("I/WIZARD: next out of CSPage-SP", run.Err);
            // No PageTemplate in the output means no page was drawn.
            Assert.DoesNotContain("PageTemplate", run.Out);
        }

        [Fact]
        public void CountryTheServerDoesNotKnowIsStoredAsNotSupportedAndThePageLeaves()
        {
            // An empty catalogue has no US entry, so the configuration lookup finds nothing for
            // this country.
            using var meta = ProviderMeta.Start("{}");
            var run = Run("sleep 1\nwait 1\n", Settings(meta.Address));

            Assert.Contains("GET /meta/v1/US/configuration/2024? HTTP/1.1", meta.Requests);
            // The stored setting records the country with strProSetting "No".
            Assert.Contains("I/DEVICE: set db/ontv/support_setting={\n  \"strCountry\": \"US\",\n  \"strProSetting\": \"No\"\n}", run.Err);
            Assert.Contains("nSwitchType: NEXT_STEP_SKIP", run.Err);
            Assert.Contains("I/WIZARD: next out of CSPage-SP", run.Err);
            // The requests are joined into one string so that DoesNotContain checks a substring;
            // on the collection itself it would only reject an exact request line.
            Assert.DoesNotContain("GET /meta/v1/US/lineups", string.Join("\n", meta.Requests));
        }

        [Fact]
        public void RestoreAskedAfterTheSetUpBringsBackTheLocationTheBackupWrote()
        {
            using var meta = ProviderMeta.Start(UsServerWithLineup("Y"));
            // After the provider is chosen, a backup is written, and a restore is then requested
            // from the same run.
            var run = Run(EnterZipCode + "Return\nwait 1\nbnr restore\nwait 1\n", Settings(meta.Address));

            Assert.Contains("I/BNR: Backup YOUR_BNR_APP_ID: {", run.Err);
            // Only the log after the restore request is searched, so lines written by the first
            // pass cannot satisfy the asserts below; if the marker is missing, IndexOf returns -1
            // and Substring throws.
            string restore = run.Err.Substring(run.Err.IndexOf("I/BNR: restore requested"));
            Assert.Contains("E/CSSP: trigger: Request", restore);
            Assert.Contains("E/CSSP: response: RestoreResponseOk", restore);
            Assert.Contains("\"providername\": \"Cable One Digital\"", restore);
            Assert.Contains("E/CSSP: need to show the page with previous configs.", restore);
            // The zip code set again after the restore shows it came back from the backup, since
            // nothing was typed after the restore.
            Assert.Contains("I/DEVICE: set db/provider_setup/entered_zipcode=10001", restore);
        }

        [Fact]
        public void OneProviderFoundOnTheBoxPortIsSetWithoutAskingAndTheSummaryShows()
        {
            using var meta = ProviderMeta.Start(UsServerWithLineup("Y"));
            var settings = Settings(meta.Address);
            settings["wizard/type"] = "6";
            // A stored support setting with strProSetting "Yes" and a zip code type lets the
            // activity use this configuration.
            settings["db/ontv/support_setting"] = "{\"strCountry\":\"US\",\"strProSetting\":\"Yes\",\"sp_type\":\"zipcode\",\"sample_zipcode\":\"10001\"}";
            settings["serviceprovider/selected_port"] = "1";
            // Port 1 is selected, and its entry has device type Y, which this TV accepts; the port
            // 2 entry has type X, so exactly one provider remains.
            settings["serviceprovider/lineups"] = "[{\"port\":1,\"mso_id\":7,\"mso_name\":\"Cable One\",\"headend_id\":70,\"headend_name\":\"Cable One Digital\",\"headend_mbr_name\":\"cableone\",\"headend_device_type\":\"Y\",\"zip_code\":\"10001\",\"zip_city_name\":\"New York\"},"
                + "{\"port\":2,\"mso_id\":9,\"mso_name\":\"Metro Cable\",\"headend_id\":90,\"headend_name\":\"Metro Cable Box\",\"headend_mbr_name\":\"metrocable\",\"headend_device_type\":\"X\",\"zip_code\":\"10001\",\"zip_city_name\":\"New York\"}]";
            // No digits are keyed: the zip code comes from the selected port's lineup, which the
            // INPUTZIP line marks as input=auto.
            var run = Run("sleep 1\nwait 1\nsleep 1\nwait 1\n", settings);

            Assert.Contains("I/KPI: 21_tvpnp INPUTZIP EV082 {fnlzip=10001;input=auto}", run.Err);
            Assert.Contains("I/WIZARD: skip ZipCodePage", run.Err);
            Assert.Contains("E/CSSP: status: SP_SINGLE_RECOMMENDATION", run.Err);
            Assert.Contains("I/DEVICE: set mbr/activate=4;;Y;cableone", run.Err);
            // autoselected=Y, unlike the list-selection test, because the single match was set
            // without asking.
            Assert.Contains("I/KPI: 21_tvpnp PROVIDER EV006 {zc=Y;provider=Cable One Digital;device=Y;autoselected=Y}", run.Err);
            Assert.Contains("I/WIZARD: skip ProviderSelPage", run.Err);
            Assert.Contains("TV_SID_CAJUL_SERVICE_PROVIDER: Cable One Digital", run.Out);
        }

        [Fact]
        public void PhoneGetsThePageDataAndSetsTheZipCodeAndTheWizardAsksThePage()
        {
            using var meta = ProviderMeta.Start(UsServerWithLineup("Y"));
            // The phone first asks the zip code page for its UI data, then submits a zip code;
            // after that, the wizard asks whether the page still needs to be shown on the TV.
            var run = Run("sleep 1\nwait 1\n"
                + "mobile {\"step\":\"ZipCodePage\",\"request\":{\"action\":\"getUiData\"}}\nwait 1\n"
                + "mobile {\"step\":\"ZipCodePage\",\"submit\":{\"action\":\"setAddress\",\"data\":{\"strZipCode\":\"10001\",\"strCityName\":\"\"}}}\nsleep 1\nwait 1\n"
                + "pagemsg org.tizen.wizard req_is_needed_ontv_setting\n", Settings(meta.Address));

            Assert.Contains("\"action\": \"getUiData\"", run.Err);
            // The UI data sent to the phone carries the catalogue's sample zip code.
            Assert.Contains("\"sample_zipcode\": \"10001\"", run.Err);
            Assert.Contains("GET /meta/v1/US/lineups/10001? HTTP/1.1", meta.Requests);
            // The reply repeats the step and action, with status OK and error "0".
            Assert.Contains("I/WIZARD: to mobile: {\"step\":\"ZipCodePage\",\"response\":{\"action\":\"setAddress\",\"data\":\"\",\"status\":\"OK\",\"statusDescription\":\"\"},\"error\":\"0\"}", run.Err);
            // The answer false is expected once the zip code has come from the phone.
            Assert.Contains("I/WIZARD: reply false", run.Err);
        }

        [Fact]
        public void RotatingTheScreenLaysTheShowingPageOutAgainAndLosingFocusHidesItsPopups()
        {
            using var meta = ProviderMeta.Start(UsZipCodeServer());
            // The orientation setting changes while the zip code page is showing, and the later
            // pause takes the focus away.
            var run = Run("sleep 1\nwait 1\nset window/orientation=0\nwait 1\npause\nwait 1\n", Settings(meta.Address));

            Assert.Contains("E/CSSP: curOrientation: Landscape, newOrientation: Portrait\nE/CSSP: curShowingPageName: ZipCodePage", run.Err);
            // The width and height are swapped from a landscape layout, which matches the new
            // portrait orientation.
            Assert.Contains("E/CSSP: Window Size:1080; 1920", run.Err);
            // Both lines are checked together, so the popups are hidden only after the page
            // reports losing focus.
            Assert.Contains("E/CSSP: FocusGained: False, curShowingPageName: ZipCodePage\nE/CSSP: HidePopupIfFocusOut is called.", run.Err);
        }
    }
}
