/*
 * Drives the SearchAll program from its start and checks what it writes: each test builds a
 * settings dictionary and a script of newline-separated input lines (key names, typed letters,
 * "wait N", "set key=value", voice commands), starts the program through ProgramRun, then looks
 * for lines in its stderr log (Err) and its view trace on stdout (Out). Tests that search start a
 * local SearchServerHost, and Online points the program's apps URL at it together with the flags a
 * search needs. Where the order of events matters, a test compares the IndexOf positions of log
 * lines in Err. Each server is disposed by a using block when its test ends, so a test's requests
 * land only on its own server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using SearchServer;
using Xunit;

namespace Program.Tests
{
    /// <summary>SearchAll (017) with its search plug-in CommonSearch (012): each job from the program's start.</summary>
    public class SearchAllTests
    {
        /// <summary>
        /// Every test in this class names the program through these two values, either through Run
        /// or by passing them to ProgramRun.Start directly.
        /// </summary>
        private const string Part = "017_TizenTVServiceSearchAll";
        private const string Assembly = "Tizen.TV.Service.SearchAll";

        /// <summary>
        /// Without settings the program starts from its defaults, and args reach it as its own
        /// command-line arguments. Note that ProgramRun.Start takes args before input, which is the
        /// reverse of this method's order.
        /// </summary>
        private static ProgramRun Run(string input, Dictionary<string, string> settings = null, params string[] args)
        {
            return ProgramRun.Start(Part, Assembly, args, input, settings);
        }

        [Fact]
        public void StartLoadsCommonSearchAndShowsTheSearchPage()
        {
            // "lowmemory" is the only input line. With the country set to US, the log must show
            // the common plug-in being created, and the check below the next one proves the
            // regional one is never tried.
            var run = Run("lowmemory\n", new Dictionary<string, string> { ["systemsettings/LocaleCountry"] = "US" });
            Assert.Equal(0, run.ExitCode);
            Assert.Contains("> OnLowMemory", run.Err);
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
            // With empty input only the start-up runs. The three Contains checks show the regional
            // plug-in being tried, found missing and followed by the common one, but they do not
            // test the order in which these happen.
            var run = Run("", new Dictionary<string, string> { ["systemsettings/LocaleCountry"] = "CN" });
            Assert.Contains("I/SAF: CreateUIPlugIn CNCommonSearchPlugin CNCommonSearch.dll", run.Err);
            Assert.Contains("built-in CN search plug-in: none", run.Err);
            Assert.Contains("I/SAF: CreateUIPlugIn CommonSearchPlugin CommonSearch.dll", run.Err);
            Assert.Contains("LandingPageView name=\"landingPageScrollView\" shown", run.Out);
        }

        [Fact]
        public void KeysBackClearsOtherKeysGoToQuickKeysSearchHides()
        {
            // Back on the landing page keeps the view type at its initial value (FROM and TO are
            // the same), "5" is logged as a quick key, and the search key hides the window and
            // exits, so Out begins with the hide.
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
            // Marking the video player as running is what makes the hide log a TERMINATE for it.
            var run = Run("XF86Search\n", new Dictionary<string, string> { ["app/org.tizen.mycontent-video-player-tv/running"] = "true" });
            Assert.Contains("> ResumeView", run.Err);
            Assert.Contains("I/SETTINGS: disabled by com.quavilor.tv.searchall: picturesize,3d,pip,resetpicture,broadcasting,setup,osd-language,self-diagnosis-reset,sm-zoom-to-fill", run.Err);
            Assert.Contains("TERMINATE: org.tizen.mycontent-video-player-tv", run.Err);
            int hidden = run.Err.IndexOf("> search all hiden callback");
            int pause = run.Err.IndexOf("> PauseView");
            int destroy = run.Err.IndexOf("> destory commonsearch");
            // This one check proves that all three lines are present and in this order. If hidden
            // is -1, the first test fails. If pause is missing, it is -1, which is less than
            // hidden, so hidden < pause fails. If destroy is missing, pause (at least 0) < -1
            // fails.
            Assert.True(hidden >= 0 && hidden < pause && pause < destroy);
            // The search starts at the destroy line, so the enabling must be logged after the
            // destroy and not before it.
            Assert.Contains("I/SETTINGS: enabled items of com.quavilor.tv.searchall", run.Err.Substring(destroy));
        }

        [Fact]
        public void MenuLanguageReloadsTextsLocaleChangeExits()
        {
            // CommonSearch watches the menu language from a task its constructor starts: change it once that task is done.
            var run = ProgramRun.Start(Part, Assembly, new string[0], "set systemsettings/MenuLanguage=ko_KR\nwait 1\nset systemsettings/LocaleLanguage=ko_KR\nwait 1\n", null, "commonsearch task out 111");
            // The Tizen form ko_KR is logged beside its .NET form ko-KR, which shows that the
            // conversion swaps the underscore for a hyphen.
            Assert.Contains("> menu language = ko_KR, TizenToDotnetLocale(menuLanguage) = ko-KR", run.Err);
            Assert.Contains("SearchResultView.cs: LanguageChangeCB", run.Err);
            // The exit caused by the LocaleLanguage change must come after the menu-language
            // reload, whose presence the check above already requires.
            int exit = run.Err.IndexOf("> Exit searchall.");
            Assert.True(exit > run.Err.IndexOf("> menu language = ko_KR"));
            Assert.Contains("I/APPLICATION: Exit", run.Err.Substring(exit));
        }

        /// <summary>
        /// Each call starts a new host, and the caller must dispose it.
        /// </summary>
        private static SearchServerHost SearchServer() => SearchServerHost.Start();

        /// <summary>
        /// A new dictionary on each call, so tests can add keys without touching one another.
        /// Without the network-status key a search shows the network error popup, and without the
        /// terms key it shows the terms box (see PopupsFromThePlugInsAnswerTheirButtons).
        /// </summary>
        private static Dictionary<string, string> Online(SearchServerHost server) => new Dictionary<string, string>
        {
            ["rtc/db/comss/gpmurl/apps"] = server.Url,
            ["db/smarthub/reset/searchall"] = "1",
            ["db/smarthub/terms_and_conditions"] = "1",
            ["memory/dnet/status"] = "1",
            ["memory/wasdb/sync_state"] = "2",
        };

        [Fact]
        public void LandingPageShowsRecentSelectionsVoiceHintsAndRecommendations()
        {
            using (var server = SearchServer())
            {
                var settings = Online(server);
                // Stored as the program writes it: the items are JSON text inside the JSON, each item's rawData JSON text again.
                string raw = JsonSerializer.Serialize(new { type = "app", app_info = new { id = "org.example.movies", title = "Movie Box", category = "Video" } });
                string items = JsonSerializer.Serialize(new[] { new { title = "Movie Box", thumbnail = "http://127.0.0.1:1/m.png", rawData = raw } });
                // The state flags are all true and items is a string, so the outer JSON carries it
                // quoted, as the comment above describes.
                settings["preference/recent_search_selection"] = JsonSerializer.Serialize(new { state = true, stateApps = true, stateContents = true, items });
                // A default voice assistant is set and the hint list is checked below. The
                // umd_support flag is set and the recommendation row (UgList) is checked as well.
                settings["db/multi-assistant/default_assistant_appid"] = "org.tizen.voice-app";
                settings["systemsettings/MenuLanguage"] = "en_US";
                settings["db/searchall/umd_support"] = "true";
                // The three waits give the start-up's asynchronous loads time to finish before the
                // run ends.
                var run = Run("wait 1\nwait 1\nwait 1\n", settings);
                // Requests holds each request line the server got, so a StartsWith check on "GET
                // /recommend?" proves the recommendation call was made.
                Assert.Contains(server.Requests, r => r.StartsWith("GET /recommend?"));
                Assert.Contains("RecentSearchSelectionList", run.Out);
                Assert.Contains("RecentAppsThumbView name=\"Movie Box\" text=\"Movie Box\"", run.Out);
                Assert.Contains("NList name=\"VoiceHintList\" shown", run.Out);
                Assert.Contains("HintTextButtonBasicText name=\"hintTextButton\"", run.Out);
                Assert.Contains("UgList", run.Out);
                Assert.Contains("UGThumbView name=\"Blue Sky\" text=\"Blue Sky\"", run.Out);
            }
        }

        [Fact]
        public void KeywordAsksAutoKeywordsAndSearchesAndShowsResults()
        {
            using (var server = SearchServer())
            {
                // Up reaches the input field, the four letters type "news", and the first wait
                // gives the auto-keyword request time to go out. Return then submits the search,
                // and the last wait lets the results be drawn.
                var run = Run("Up\nn\ne\nw\ns\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\n", Online(server));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /autocomplete?keyword=news&method=text"));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /search?keyword=news&method=text"));
                Assert.Contains("InputFieldWide name=\"InputFieldW\" text=\"news\"", run.Out);
                Assert.Contains("LandingPageView name=\"landingPageScrollView\" hidden", run.Out);
                Assert.Contains("NList name=\"best_match\" shown", run.Out);
                Assert.Contains("AppsThumbView name=\"News Today\" text=\"News Today\" url=\"http://127.0.0.1:1/a1.png\" shown", run.Out);
                Assert.Contains("NList name=\"app\" shown", run.Out);
                // The server answers by keyword: "Garden Planner" belongs to the other keyword, so
                // its absence here and the absence of "News Today" in the second run show the
                // results follow the typed text.
                Assert.DoesNotContain("Garden Planner", run.Out);
                Assert.Contains("I/SAF: CreateUtilityPlugIn SAFRestPlugin", run.Err);
                // The REST plug-in logs the full URL built on server.Url, which is the same
                // request the server recorded.
                Assert.Contains("I/SAFREST: GET " + server.Url + "/search?keyword=news&method=text", run.Err);
                // Another keyword, other results.
                var garden = Run("Up\ng\na\nr\nd\ne\nn\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\n", Online(server));
                Assert.Contains("AppsThumbView name=\"Garden Planner\" text=\"Garden Planner\"", garden.Out);
                Assert.DoesNotContain("News Today", garden.Out);
            }
        }

        [Fact]
        public void ChoosingAnAppThatIsNotInstalledOpensItsStorePage()
        {
            using (var server = SearchServer())
            {
                // After the results are shown, Down and Return choose the first app. \d in the
                // pattern accepts whichever numbered example app that is.
                var run = Run("Up\nn\ne\nw\ns\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\nDown\nReturn\nwait 1\n", Online(server));
                Assert.Contains("-----App Is Not Installed", run.Err);
                Assert.Matches("I/APPCONTROL: launch app=com.quavilor.tv.store operation=\\S+ extra=\\{Sub_Menu=detail, widget_id=org.example.app\\d", run.Err);
            }
        }

        [Fact]
        public void PopupsFromThePlugInsAnswerTheirButtons()
        {
            // No network: the network error popup (029); troubleshoot opens the connection test.
            var offline = Run("Up\nn\ne\nw\ns\nwait 2\nReturn\nwait 1\n", new Dictionary<string, string> { ["db/smarthub/reset/searchall"] = "1", ["db/smarthub/terms_and_conditions"] = "1" });
            Assert.Contains("\"eventType\": \"event_net_error_popup_shown\"", offline.Err);
            Assert.Contains("> type = ask_check_network, FocusButtonIndex = 0", offline.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.smarthub-connection-test", offline.Err);
            // Terms not agreed: the message box (019); its first button opens the set-up wizard.
            var terms = Run("Up\nn\ne\nw\ns\nwait 2\nReturn\nwait 1\n", new Dictionary<string, string> { ["db/smarthub/reset/searchall"] = "1", ["memory/dnet/status"] = "1" });
            Assert.Contains("PopupBottom name=\"MessageBoxPopup\" text=\"COM_TV_TERMS_AND_CONDITIONS | TV_SID_AGREE_TERMS_CONDITIONS_FEATURE_NOW [COM_STR_SETUP|COM_TV_SID_CANCEL]\"", terms.Out);
            Assert.Contains("> type = ask_check_terms_condition, FocusButtonIndex = 0", terms.Err);
            Assert.Contains("I/APPCONTROL: launch app=org.tizen.wizard operation=http://tizen.org/appcontrol/operation/default extra={type=SMARTHUB_SETUP, launcher=com.quavilor.tv.searchall}", terms.Err);
        }

        [Fact]
        public void VoiceSearchAsksTheServerAndShowsResults()
        {
            using (var server = SearchServer())
            {
                // Of the two search terms, the request uses the utterance, URL-encoded ("find
                // news" becomes find%20news) with method=voice. "voice selection 1" then picks the
                // first result, which opens the store page of app1.
                var run = Run("wait 1\nvoice search {\"search_terms\":[{\"field\":\"title\",\"keyword\":\"news\"},{\"field\":\"utterance\",\"keyword\":\"find news\"}]}\nwait 2\nwait 1\nwait 1\nvoice selection 1\nwait 1\n", Online(server));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /search?keyword=find%20news&method=voice"));
                Assert.Contains("I/VOICE: search handled", run.Err);
                Assert.Contains("AppsThumbView name=\"News Today\" text=\"News Today\"", run.Out);
                Assert.Contains("I/VOICE: selection handled", run.Err);
                Assert.Matches("I/APPCONTROL: launch app=com.quavilor.tv.store operation=\\S+ extra=\\{Sub_Menu=detail, widget_id=org.example.app1", run.Err);
            }
        }

        [Fact]
        public void VoiceNavigationMoreTurnsThePartialViewFull()
        {
            using (var server = SearchServer())
            {
                // Preloaded, the window is hidden: a voice search shows the partial view, "more" the full one.
                var run = Run("wait 1\nvoice search {\"search_terms\":[{\"field\":\"utterance\",\"keyword\":\"find news\"}]}\nwait 2\nwait 1\nwait 1\nvoice navigation MORE\nwait 1\n", Online(server), "preloading=true");
                int partial = run.Err.IndexOf("I/APPCONTEXT: ui type NORMAL_PARTIAL");
                // partial > 0 requires the partial view to appear. If the full view were never
                // logged, its IndexOf would be -1 and the order check would fail as well.
                Assert.True(partial > 0 && partial < run.Err.IndexOf("I/APPCONTEXT: ui type NORMAL_FULL"));
                Assert.Contains("I/VOICE: navigation handled", run.Err);
                // After "more", Out holds no partial list, and the input field shows the
                // utterance.
                Assert.DoesNotContain("PartialResultList", run.Out);
                Assert.Contains("InputFieldWide name=\"InputFieldW\" text=\"find news\" shown", run.Out);
            }
        }

        [Fact]
        public void SearchFindsTheMediaFilesOfAUsbDrive()
        {
            // A new folder name on each run, so runs never see one another's files.
            string drive = Path.Combine(Path.GetTempPath(), "usb-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(drive, "Movies"));
            // Of these four empty files, only the .mp4 inside Movies and the .jpg are expected as
            // results. "other.mp3" does not contain the keyword, and news.txt is not among the
            // expected views.
            foreach (string file in new[] { "Movies/News Clip.mp4", "news photo.jpg", "other.mp3", "news.txt" })
            {
                File.WriteAllText(Path.Combine(drive, file), "");
            }
            try
            {
                using (var server = SearchServer())
                {
                    var settings = Online(server);
                    // The drive is given as "name=path".
                    settings["storage/usb"] = "MyDrive=" + drive;
                    var run = Run("Up\nn\ne\nw\ns\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\nwait 1\n", settings);
                    Assert.Contains("USBThumbView name=\"news photo\" text=\"news photo\"", run.Out);
                    Assert.Contains("USBThumbView name=\"News Clip\" text=\"News Clip\"", run.Out);
                    Assert.Contains("NList name=\"USB_VIDEO\" shown", run.Out);
                    // "other" must not appear anywhere in Out, and no music list is shown, since
                    // no music file matches.
                    Assert.DoesNotContain("other", run.Out);
                    Assert.DoesNotContain("NList name=\"USB_MUSIC\"", run.Out);
                }
            }
            finally
            {
                // Deleted recursively in finally, so the folder goes even when an assertion fails.
                Directory.Delete(drive, true);
            }
        }

        [Fact]
        public void ChoosingARecommendationOpensItsProviderAppAtTheDeepLink()
        {
            using (var server = SearchServer())
            {
                var settings = Online(server);
                settings["db/searchall/umd_support"] = "true";
                settings["package/org.example.ott/version"] = "1.0";
                settings["package/org.example.ott/metadata/http://quavilor.com/tv/metadata/search.format"] = "play?id=%%CONTENT_ID%%";
                // No keys before Return, so Return chooses the recommendation that holds the focus
                // on the landing page.
                var run = Run("wait 1\nwait 1\nwait 1\nReturn\nwait 1\n", settings);
                Assert.Contains("I/APPCONTROL: launch app=org.example.ott operation=http://tizen.org/appcontrol/operation/default extra={caller=com.quavilor.tv.searchall, PAYLOAD={\n  \"values\": \"play?id=ott://c1\"\n}, launch_type=deeplink}", run.Err);
            }
        }

        [Fact]
        public void ChoosingAYoutubeResultOpensTheWebAppAtItsLink()
        {
            using (var server = SearchServer())
            {
                var settings = Online(server);
                settings["package/111299001912/version"] = "1.0";
                // The launch link is joined directly to the result's video id: the link followed
                // by abc123 is the expected payload.
                settings["package/111299001912/metadata/http://quavilor.com/tv/metadata/launch_search_v.link"] = "https://www.youtube.com/tv?v=";
                // The keyword "quiz" is typed, then Down and Return choose the program result
                // shown as Quiz Live.
                var run = Run("Up\nq\nu\ni\nz\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\nDown\nReturn\nwait 1\n", settings);
                Assert.Contains("ProgramThumbView name=\"Quiz Live\" text=\"Quiz Live\"", run.Out);
                Assert.Contains("I/APPCONTROL: launch app=111299001912 operation=http://tizen.org/appcontrol/operation/default extra={caller=com.quavilor.tv.searchall, PAYLOAD=https://www.youtube.com/tv?v=abc123, launch_type=deeplink}", run.Err);
            }
        }

        [Fact]
        public void ProgramOnAirOnALaterChannelShowsThatChannel()
        {
            // Of the programme's channels, only the second is on air: its name is the one shown.
            string item = "{\"type\": \"umd_movie\", \"domain\": [\"umd_movie\"], \"umd_program\": {\"title\": \"Harbour Lights\"}, \"umd_channels\": ["
                + "{\"channel_number\": \"5\", \"channel_name\": \"Five\"}, "
                + "{\"channel_number\": \"7\", \"channel_name\": \"Seven\", \"schedules\": [{\"start_time\": \"2000-01-01T00:00:00Z\", \"end_time\": \"2999-01-01T00:00:00Z\"}]}]}";
            // The server is started with this single item. The first channel has no schedules,
            // while the second's schedule window contains the present time, so only the second
            // counts as on air.
            using (var server = SearchServerHost.Start(item))
            {
                var settings = Online(server);
                settings["memory/tv/channel_type"] = "IP";
                settings["tvservice/remote_antenna_mode"] = "1";
                var run = Run("Up\nh\na\nr\nb\no\nu\nr\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\n", settings);
                Assert.Contains("ChannelThumbView name=\"Harbour Lights\"", run.Out);
                // The log line names Seven, the second channel, and not Five.
                Assert.Contains("-----Harbour Lights, Seven, umd_channels=", run.Err);
            }
        }

        [Fact]
        public void LockedChannelAsksThePinThenTunes()
        {
            using (var server = SearchServer())
            {
                var settings = Online(server);
                // Country, model year, the parental and rating locks, and the locked tv_ma rating
                // together make the found channel ask for a PIN. The services entry starts with
                // the numbers the tune line reports (9-2), and change_pin holds the PIN that the
                // script types as 1, 2, 3, 4.
                settings["db/comss/countrycode"] = "US";
                settings["systeminfo/model_year"] = "2023";
                settings["db/menu/security/parental_lock"] = "true";
                settings["db/menu/broadcasting/program-rating-lock"] = "true";
                settings["db/menu/broadcasting/program_rating_lock/tv_rating/tv_ma"] = "1";
                settings["tvservice/services"] = "9,2,102,SRC9";
                settings["db/menu/system/change_pin"] = "1234";
                var run = Run("Up\nl\na\nt\ne\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\nDown\nReturn\nwait 1\n1\n2\n3\n4\nwait 1\n", settings);
                Assert.Contains("ChannelThumbView name=\"Late Movie\"", run.Out);
                int pin = run.Err.IndexOf("\"eventType\": \"event_pin_popup_shown\"");
                int correct = run.Err.IndexOf("\"eventType\": \"event_pin_popup_pins_correct\"");
                int tune = run.Err.IndexOf("> tune vc channel 9-2");
                // pin > 0 requires the popup to appear, and the chain then requires each later
                // event to exist and to come in order: popup, correct PIN, tune.
                Assert.True(pin > 0 && pin < correct && correct < tune);
                // The viewer launch is searched for only after the tune line.
                Assert.Contains("I/APPCONTROL: launch app=org.tizen.tv-viewer", run.Err.Substring(tune));
            }
        }

        [Fact]
        public void UnratedChannelAsksThePinToo()
        {
            using (var server = SearchServer())
            {
                var settings = Online(server);
                settings["db/comss/countrycode"] = "US";
                settings["systeminfo/model_year"] = "2023";
                settings["db/menu/security/parental_lock"] = "true";
                settings["db/menu/broadcasting/program-rating-lock"] = "true";
                // The same locks but no rating entry and no PIN typed. The popup must still
                // appear, and without a PIN the channel must not be tuned.
                settings["tvservice/services"] = "9,3,103,SRC9";
                var run = Run("Up\nm\no\nr\nn\ni\nn\ng\nwait 2\nwait 1\nwait 1\nReturn\nwait 1\nDown\nReturn\nwait 1\n", settings);
                Assert.Contains("ChannelThumbView name=\"Morning Cartoons\"", run.Out);
                Assert.Contains("\"eventType\": \"event_pin_popup_shown\"", run.Err);
                Assert.DoesNotContain("> tune vc channel 9-3", run.Err);
            }
        }
    }
}
