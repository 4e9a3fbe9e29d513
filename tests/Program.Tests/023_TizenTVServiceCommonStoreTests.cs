/*
 * Runs the store program as a separate process against a local store server and checks what it
 * prints and what it asks the server for. Each test starts a server, either StoreServer,
 * StoreServerWithMyApps or SearchServerHost.Start with extra app records. It builds the device
 * values with Settings and passes them with launch arguments and a line-based input script to
 * ProgramRun.Start. The script mixes key presses, wait steps, device value changes ("set"), pause,
 * resume, relaunches and voice steps. The assertions then read run.Out for widget lines, run.Err
 * for log lines and server.Requests for the REST calls. Every server sits in a using block, so one
 * server is shared by all the runs of a test and disposed when they end.
 */
using System.Collections.Generic;
using SearchServer;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The app store (023 with its library 032), started as a process. The store server it asks
    /// through the REST plug-in is a local replacement whose address is the device value
    /// "rtc/db/comss/gpmurl/apps".
    /// </summary>
    public class CommonStoreTests
    {
        /// <summary>
        /// Passed with Assembly as the first two arguments of every ProgramRun.Start call in this
        /// class.
        /// </summary>
        private const string Part = "023_TizenTVServiceCommonStore";
        private const string Assembly = "com.quavilor.tv.store";

        /// <summary>
        /// Starts the server with its default data only; tests that need further app records or
        /// rows call SearchServerHost.Start with JSON strings instead.
        /// </summary>
        private static SearchServerHost StoreServer() => SearchServerHost.Start();

        /// <summary>
        /// Builds the device values for one run: an empty home category list, the server's address
        /// under the key the store reads it from, and a default gateway of "true", which the
        /// offline tests override with "false".
        /// </summary>
        private static Dictionary<string, string> Settings(SearchServerHost server, Dictionary<string, string> more = null)
        {
            var settings = new Dictionary<string, string>
            {
                ["db/eden/category/list"] = "{\"categories\":[]}",
                ["rtc/db/comss/gpmurl/apps"] = server.Url,
                ["network/default_gateway"] = "true",
            };
            // A null more means no overrides, and each override replaces the base value with the
            // same key. A new dictionary is built on every call, so when a test changes its
            // override dictionary after one run, only the later runs see the change.
            foreach (var pair in more ?? new Dictionary<string, string>())
            {
                settings[pair.Key] = pair.Value;
            }
            return settings;
        }

        [Fact]
        public void StartShowsTheMainPageWithTheRowsOfTheHomeData()
        {
            using (var server = StoreServer())
            {
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\n", Settings(server));
                // With no launch arguments the main page opens, and after one wait step its header
                // and first app list are shown.
                Assert.Contains("Header name=\"MainView.Header\" text=\"COM_SID_HOME_CEFEB_APPS\" shown", run.Out);
                Assert.Contains("ListHEx name=\"MainView.AppList0\"", run.Out);
                // Only the path prefix up to the '?' is checked, so the query string the store
                // adds may change freely.
                Assert.Contains(server.Requests, r => r.StartsWith("GET /apps/marketplace/v3/categories/home?"));

                // A server that does not answer: its error box, whose OK (or Back) ends the store by its exit.
                foreach (string key in new[] { "Return", "XF86Back" })
                {
                    // Port 1 on the loopback address replaces the server address, so the home
                    // request fails. Two wait steps let the error box appear before the key under
                    // test (Return for OK, then Back) closes it, and a last wait lets the exit
                    // finish.
                    var unreachable = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\n" + key + "\nwait 1\n", Settings(server, new Dictionary<string, string> { ["rtc/db/comss/gpmurl/apps"] = "http://127.0.0.1:1" }));
                    // The log must carry popup type 17 with the error title and the maintenance
                    // message; the category paging test checks the same type for a failed page
                    // load.
                    Assert.Contains("SetParams: popupType = 17 ,title = COM_SID_ERROR_KR_ERROR ,message = TV_SID_MIX_SERVER_IS_UNDER_MAINTENANCE", unreachable.Err);
                    Assert.Contains("I/APPLICATION: Exit", unreachable.Err);
                    // No "Main function exception" may be logged, so the exit has to come from the
                    // key and not from a failure.
                    Assert.DoesNotContain("Main function exception", unreachable.Err);
                }
            }
        }

        [Fact]
        public void DetailDeepLinkShowsTheAppFromTheStore()
        {
            using (var server = StoreServer())
            {
                // Sub_Menu=detail opens the detail page directly, and widget_id names the app
                // whose record the default server data holds as Space Game.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=detail", "widget_id=org.example.game" }, "wait 2\n", Settings(server));
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", run.Out);
                Assert.Contains("TextBox name=\"DescriptionView\" text=\"A game in space.\" shown", run.Out);
                // The title, description, screenshot address and related app tile all come from
                // the server's detail record; the loading view ending hidden shows that the page
                // finished loading.
                Assert.Contains("url=\"http://127.0.0.1:1/s1.png\"", run.Out);
                Assert.Contains("ImageTileBasic name=\"org.example.other\"", run.Out);
                Assert.Contains("Loading name=\"LoadingView\" hidden", run.Out);
            }
        }

        [Fact]
        public void ReturnOnOpenOfAnInstalledAppLaunchesIt()
        {
            using (var server = StoreServer())
            {
                // A version under package/<id>/version makes the app count as installed, so the
                // detail button reads Open and Return launches the app instead of installing it.
                var installed = new Dictionary<string, string> { ["package/org.example.game/version"] = "1.2" };
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=detail", "widget_id=org.example.game" }, "wait 2\nReturn\n", Settings(server, installed));
                Assert.Contains("ButtonBasicText name=\"DetailView.Install\" text=\"COM_SID_OPEN\"", run.Out);
                Assert.Contains("I/APPCONTROL: launch app=org.example.game", run.Err);
            }
        }

        [Fact]
        public void ReturnOnInstallAsksTheWebAppServiceToInstallTheApp()
        {
            using (var server = StoreServer())
            {
                // With no package values for the app the button starts as Install, so Return hands
                // the install to the install manager and then to the web app service.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=detail", "widget_id=org.example.game" }, "wait 2\nReturn\n", Settings(server));
                Assert.Contains("InstallMgr: InstallApp(", run.Err);
                Assert.Contains("WAS: install ", run.Err);
                // The search starts at the first "WAS: install " line, so the app id must belong
                // to that install call and not to an earlier log line.
                Assert.Contains("id=org.example.game", run.Err.Substring(run.Err.IndexOf("WAS: install ")));
                // After the request the same button reads Cancel; the install progress test
                // presses it to cancel.
                Assert.Contains("ButtonBasicText name=\"DetailView.Install\" text=\"COM_SID_CANCEL\"", run.Out);
            }
        }

        [Fact]
        public void InstallWithoutNetworkShowsTheNetworkErrorPopupInstead()
        {
            using (var server = StoreServer())
            {
                // The gateway goes off only after the first wait step, so the detail page has
                // already loaded online. The Return then meets the network check, and no install
                // request may go out.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=detail", "widget_id=org.example.game" }, "wait 2\nset network/default_gateway=false\nReturn\n", Settings(server));
                Assert.Contains("PopupBottom name=\"NetErrorPopup\" text=\"TV_SID_FRAMETV_NETWORK_ERROR | TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION", run.Out);
                Assert.DoesNotContain("WAS: install", run.Err);
            }
        }

        [Fact]
        public void OfflineTheDetailPageShowsTheNetworkErrorPopupWhoseTroubleshootOpensTheConnectionTest()
        {
            using (var server = StoreServer())
            {
                var offline = new Dictionary<string, string> { ["network/default_gateway"] = "false" };
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=detail", "widget_id=org.example.game" }, "wait 2\nwait 1\n", Settings(server, offline));
                // Offline from the start: the popup offers Troubleshoot and Cancel, and no detail
                // request may reach the server.
                Assert.Contains("PopupBottom name=\"NetErrorPopup\" text=\"TV_SID_FRAMETV_NETWORK_ERROR | TV_SID_CBJAN_UNABLE_CONNECT_NW_TROUBLESHOOT_CONNECTION [COM_TV_SID_TROUBLESHOOT|COM_SID_CANCEL]\" shown", run.Out);
                Assert.DoesNotContain(server.Requests, r => r.Contains("/detail/"));

                // The same start followed by a Return once the popup is up; the launch of the
                // connection test app shows that Return pressed Troubleshoot.
                var troubleshoot = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=detail", "widget_id=org.example.game" }, "wait 2\nwait 1\nReturn\nwait 1\n", Settings(server, offline));
                Assert.Contains("I/APPCONTROL: launch app=org.tizen.smarthub-connection-test", troubleshoot.Err);
            }
        }

        [Fact]
        public void OnAWirelessTvWithWiFiOffTheInstallsNetworkErrorOffersConnectWhichOpensTheWiFiSettingsAndTheConnectionTest()
        {
            using (var server = StoreServer())
            {
                // Network type Wireless with db/wifi/enabled at 0 selects the Wi-Fi variant of the
                // network error, whose buttons are Connect and Cancel.
                var wireless = new Dictionary<string, string> { ["db/menu/network/network_type"] = "Wireless", ["db/wifi/enabled"] = "0" };
                string[] args = { Detail, "widget_id=org.example.game" };
                // The network drops after the page has loaded, Return then tries the install, and
                // the last wait lets the popup appear.
                string offline = "wait 2\nset network/default_gateway=false\nReturn\nwait 1\n";
                var popup = ProgramRun.Start(Part, Assembly, args, offline, Settings(server, wireless));
                Assert.Contains("PopupBottom name=\"NetErrorPopup\" text=\"TV_SID_CBJAN_NO_WIFI_CONNECTION | COM_SID_TV_CONNECT_WIFI_CONNECTION_CONNECT_WIFI_NETWORK_KR_PRINCIPLE [TV_SID_CONNECT|COM_SID_CANCEL]\" shown", popup.Out);

                // A further Return on Connect opens the Wi-Fi page of the network settings and the
                // connection test, and the detail title stays shown.
                var connect = ProgramRun.Start(Part, Assembly, args, offline + "Return\nwait 1\n", Settings(server, wireless));
                Assert.Contains("I/APPCONTROL: launch app=org.tizen.NetworkSetting-Tizen operation= extra={page=wifi}", connect.Err);
                Assert.Contains("I/APPCONTROL: launch app=org.tizen.smarthub-connection-test", connect.Err);
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", connect.Out);
            }
        }

        [Fact]
        public void VoiceDeepLinkOpensTheDetailPageOverTheMainPage()
        {
            using (var server = StoreServer())
            {
                // The voice deep link arrives after the main page has loaded. The voice request
                // must report completion with success, and the detail request must reach the
                // server.
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nbixby DeepLink Sub_Menu=detail widget_id=org.example.game\nwait 2\n", Settings(server));
                Assert.Contains("I/BIXBY: complete 1 success", run.Err);
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", run.Out);
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/detail/org.example.game?"));
            }
        }

        [Fact]
        public void HotelDeepLinkOnAGuestModelExits()
        {
            using (var server = StoreServer())
            {
                // The hotel sub menu is refused on this model: the log says so, the window ends
                // hidden and the main page header is never shown.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=hotel" }, "wait 2\n", Settings(server));
                Assert.Contains("Sorry, Hotel guest model is not support.", run.Err);
                Assert.Contains("Window hidden", run.Out);
                Assert.DoesNotContain("MainView.Header", run.Out);
            }
        }
    
        /// <summary>
        /// Launch argument for the detail page, used by the tests below and by the Wi-Fi test above
        /// through the same constant.
        /// </summary>
        private const string Detail = "Sub_Menu=detail";

        /// <summary>
        /// Device values that make an app installed with version 1.2 and title Space Game, the
        /// title the default server data gives org.example.game. Callers add further values to the
        /// returned dictionary.
        /// </summary>
        private static Dictionary<string, string> Installed(string id) => new Dictionary<string, string> { ["package/" + id + "/version"] = "1.2", ["package/" + id + "/title"] = "Space Game" };

        /// <summary>The home data with the downloaded apps' row first.</summary>
        // The promoted row first, as the main view takes its first row for it (hidden with no recommended apps), then My Apps.
        private static SearchServerHost StoreServerWithMyApps() => SearchServerHost.Start("{\"store_row\":{\"id\":\"PROMOTED\",\"type\":\"PROMOTEDAPPS\",\"title\":\"Promoted\"}}",
            "{\"store_row\":{\"id\":\"MYAPPS\",\"type\":\"EMPTY\",\"title\":\"My Apps\"}}");

        [Fact]
        public void InstallRunsToCompleteOrIsCancelledWithItsProgress()
        {
            using (var server = StoreServer())
            {
                // Both runs get the sync status InSync; the smart hub info test shows this value
                // read back as sync_status.
                var synced = new Dictionary<string, string> { ["was/sync_status"] = "InSync" };
                // Seven wait steps after the Return give the install time to progress and end
                // before the output is read.
                string steps = "wait 1\nwait 1\nwait 1\nwait 1\nwait 1\nwait 1\nwait 1\n";
                var run = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, "wait 2\nReturn\n" + steps, Settings(server, synced));
                // When the install completes, the store writes version 1.0 for the app, the button
                // turns to Open, and an AppStore icon message with the app id is written to
                // vconf/appstore/app/icon.
                Assert.Contains("I/DEVICE: set package/org.example.game/version=1.0", run.Err);
                Assert.Contains("ButtonBasicText name=\"DetailView.Install\" text=\"COM_SID_OPEN\"", run.Out);
                Assert.Contains("I/DEVICE: set vconf/appstore/app/icon={\"From\":\"AppStore\",\"InstallAppIcon\":[{\"appId\":\"org.example.game\"", run.Err);

                // A second Return, one wait step after the first, presses the button that now
                // reads Cancel. The cancelled install writes no package version for the app, and
                // the button goes back to Install.
                var cancelled = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, "wait 2\nReturn\nwait 1\nReturn\n" + steps, Settings(server, synced));
                Assert.Contains("WAS: cancel org.example.game", cancelled.Err);
                Assert.DoesNotContain("package/org.example.game/version", cancelled.Err);
                Assert.Contains("ButtonBasicText name=\"DetailView.Install\" text=\"COM_SID_INSTALL\"", cancelled.Out);
            }
        }

        [Fact]
        public void VoicePayLoadOpensTheDetailOfAnAppNotInstalledAndLaunchesAnInstalledOne()
        {
            using (var server = StoreServer())
            {
                // A payload argument carrying a PreviewAppId takes the place of Sub_Menu. For an
                // app that is not installed the detail page opens, and the process ends with exit
                // code 0.
                string payLoad = "PayLoad={\"values\":{\"PreviewAppId\":\"org.example.game\"}}";
                var run = ProgramRun.Start(Part, Assembly, new[] { payLoad }, "wait 2\n", Settings(server));
                Assert.Equal(0, run.ExitCode);
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", run.Out);

                // With the app installed, the same payload launches the app, and no detail title
                // is shown.
                var installed = ProgramRun.Start(Part, Assembly, new[] { payLoad }, "wait 2\n", Settings(server, Installed("org.example.game")));
                Assert.Contains("I/APPCONTROL: launch app=org.example.game", installed.Err);
                Assert.DoesNotContain("DetailView.Title", installed.Out);
            }
        }

        [Fact]
        public void BackOnTheMainPageAsksToExitAndExitEndsTheProgramCancelStays()
        {
            using (var server = StoreServer())
            {
                // Back after three wait steps on the main page opens the exit question, and Return
                // on its focused button exits with code 0.
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\nwait 1\nwait 1\nXF86Back\nwait 1\nReturn\nwait 1\n", Settings(server));
                Assert.Contains("\"message\": \"TV_SID_DO_YOU_WANT_TO_EXIT\"", run.Err);
                Assert.Contains("I/APPLICATION: Exit", run.Err);
                Assert.Equal(0, run.ExitCode);

                // Right moves the focus to the question's other button before Return, so the store
                // keeps running and the main background layout stays shown.
                var cancel = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\nwait 1\nwait 1\nXF86Back\nwait 1\nRight\nReturn\nwait 1\n", Settings(server));
                Assert.DoesNotContain("I/APPLICATION: Exit", cancel.Err);
                Assert.Contains("Layout name=\"MainBgLayout\" shown", cancel.Out);
            }
        }

        [Fact]
        public void HeldReturnOnMyAppsOpensTheMenuWhoseDeleteUninstallsTheApp()
        {
            using (var server = StoreServerWithMyApps())
            {
                // A two-unit hold of Return on the My Apps tile opens the option menu. The first
                // Down lands on Option1, Delete, and Left with Return confirms the question; the
                // last wait lets the uninstall finish.
                string input = "wait 2\nwait 1\nwait 1\nwait 1\nhold Return 2\nwait 1\nDown\nReturn\nwait 1\nLeft\nReturn\nwait 2\n";
                var run = ProgramRun.Start(Part, Assembly, new string[0], input, Settings(server, Installed("org.example.game")));
                Assert.Contains("TextTileSingleLine name=\"Option1\" text=\"COM_SID_DELETE\"", run.Out);
                // The confirmation log may name its text field contentText or message; replacing
                // one with the other lets one assertion match either form.
                Assert.Contains("\"message\": \"COM_TV_SID_MIX_WANT_TO_DLELTE_KR_ITEM\"", run.Err.Replace("contentText", "message"));
                // The uninstall goes through the web app service with the app id, and the package
                // version is then removed from the device values.
                Assert.Contains("WAS: uninstall app= operation= extra={id=org.example.game}", run.Err);
                Assert.Contains("I/DEVICE: remove package/org.example.game/version", run.Err);
                Assert.DoesNotContain("MainDownloadListItemView", run.Out);
            }
        }

        [Fact]
        public void TheHeldMenuShownDuringAReinstallOffersTheInstalledAppsItemsAgainOnceItEnds()
        {
            using (var server = StoreServerWithMyApps())
            {
                var device = Installed("org.example.game");
                device["was/sync_status"] = "InSync";
                // Two Downs reach Option2, the reinstall. During the reinstall a held Return opens
                // the menu and Back closes it, seven wait steps let the reinstall end, and the
                // last hold must again offer Delete and View details.
                string input = "wait 2\nwait 1\nwait 1\nwait 1\nhold Return 2\nwait 1\nDown\nDown\nReturn\nwait 1\nhold Return 2\nwait 1\nXF86Back\n"
                    + "wait 1\nwait 1\nwait 1\nwait 1\nwait 1\nwait 1\nwait 1\nhold Return 2\nwait 1\n";
                var run = ProgramRun.Start(Part, Assembly, new string[0], input, Settings(server, device));
                Assert.Contains("App is installing.", run.Err);
                Assert.Contains("TextTileSingleLine name=\"Option1\" text=\"COM_SID_DELETE\" shown", run.Out);
                Assert.Contains("TextTileSingleLine name=\"Option3\" text=\"TV_SID_VIEW_DETAILS\" shown", run.Out);
            }
        }

        [Fact]
        public void PauseAndResumeMoveTheWindowFocusAndTheActiveState()
        {
            using (var server = StoreServer())
            {
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\npause\nresume\nwait 1\n", Settings(server));
                // The log is split at OnPause, which must be found past its first character. The
                // switch to Deactive must come before it, and the return from Pause to Active
                // together with the window focus must come after it.
                int pause = run.Err.IndexOf("OnPause");
                Assert.True(pause > 0);
                Assert.Contains("state Stat_Active -> Stat_Deactive", run.Err.Substring(0, pause));
                Assert.Contains("state Stat_Pause -> Stat_Active", run.Err.Substring(pause));
                Assert.Contains("OnWindowFocusIn.", run.Err.Substring(pause));
            }
        }
    
        [Fact]
        public void SettingPageShowsTheAppsOptionsAndAddToHomeLaunchesTheHomeOnItsCategory()
        {
            using (var server = StoreServer())
            {
                var home = Installed("org.example.game");
                // The home category info maps the media category to its page name and process
                // name. The launch below must use exactly these two values, so they come from this
                // JSON.
                home["db/home/categoryinfo"] = "{\"category_infos\":{\"media\":{\"CategoryName\":\"d/media.category\",\"ProcessName\":\"org.example.homemedia\",\"LauncherVconf\":\"db/home/media/launcher\",\"MenuSID\":\"Media\"}}}";
                // Sub_Menu=setting opens the settings page, and the Return after the wait steps
                // leads to the home launch checked below.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, "wait 2\nwait 1\nwait 1\nReturn\nwait 1\n", Settings(server, home));
                Assert.Contains("ListHEx name=\"SettingView.AppList\" shown", run.Out);
                Assert.Contains("TextTileSingleLine name=\"Option1\" text=\"COM_SID_DELETE\" shown", run.Out);
                // switch_page carries the CategoryName, the launched app is the ProcessName, and
                // the app id travels as addToHomeId.
                Assert.Contains("switch_page=d/media.category}", run.Err);
                Assert.Contains("I/APPCONTROL: launch app=org.example.homemedia operation= extra={addToHomeType=app, addToHomeId=org.example.game}", run.Err);
            }
        }

        [Fact]
        public void LockOptionLocksTheAppOnlyWithTheTvPin()
        {
            using (var server = StoreServer())
            {
                var device = Installed("org.example.game");
                // Parental lock is on, and the TV PIN 1234 is stored under
                // db/menu/system/change_pin.
                device["db/setting/parental/lock"] = "1";
                device["db/menu/system/change_pin"] = "1234";
                // Two Downs and Return open the lock option's PIN entry, and the four digit keys
                // that follow are the PIN.
                string open = "wait 2\nwait 1\nwait 1\nDown\nDown\nReturn\nwait 1\n";
                // 1111 does not match 1234, so the PIN line is cleared back to four dashes and no
                // is_lock value is written.
                var wrong = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, open + "1\n1\n1\n1\nwait 1\n", Settings(server, device));
                Assert.Contains("Pin1Line text=\"COM_ENTER_YOUR_PIN_KR_PIN [----]\" shown", wrong.Out);
                Assert.DoesNotContain("set package/org.example.game/is_lock", wrong.Err);

                // 1234 matches: is_lock becomes true, a LockApp icon message is written, and
                // Option2 turns to Unlock.
                var right = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, open + "1\n2\n3\n4\nwait 1\n", Settings(server, device));
                Assert.Contains("I/DEVICE: set package/org.example.game/is_lock=true", right.Err);
                Assert.Contains("I/DEVICE: set vconf/appstore/app/icon={\"From\":\"AppStore\",\"LockApp\":[{\"appLock\":true,\"appId\":\"org.example.game\"}]}", right.Err);
                Assert.Contains("TextTileSingleLine name=\"Option2\" text=\"COM_SID_UNLOCK_M_UNLOCK\" shown", right.Out);
            }
        }

        [Fact]
        public void OneToFiveOnTheMainPageOpensDeveloperModeWhoseHostIpIsSaved()
        {
            using (var server = StoreServer())
            {
                string input = "wait 2\nwait 1\nwait 1\n1\n2\n3\n4\n5\nwait 1\nReturn\nRight\nRight\n1\n0\nRight\n0\nRight\n0\nRight\n7\nDown\nReturn\nwait 1\n";
                var run = ProgramRun.Start(Part, Assembly, new string[0], input, Settings(server));
                Assert.Contains("DevModeSettingPopupView: ShowView", run.Err);
                Assert.Contains("I/DEVICE: set db/sdk/developer/mode=1", run.Err);
                Assert.Contains("I/DEVICE: set db/sdk/developer/ip=10.0.0.7", run.Err);
                // After saving there is no exception, the main header is shown again and no popup
                // view is left in the output.
                Assert.DoesNotContain("Main function exception", run.Err);
                Assert.Contains("Header name=\"MainView.Header\" text=\"COM_SID_HOME_CEFEB_APPS\" shown", run.Out);
                Assert.DoesNotContain("DevModeSettingPopupView", run.Out);
            }
        }

        [Fact]
        public void AFailedAutoUpdateShowsItsPopupOverTheSettingsPageUntilOkClosesIt()
        {
            using (var server = StoreServer())
            {
                var device = Installed("org.example.game");
                // An update flag of 1 with auto update on shows the failed update popup over the
                // settings page, and the store writes 2 to the same key.
                device["db/cobalt/youtube/update"] = "1";
                device["db/menu/smarthub/app/auto/update"] = "true";
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, "wait 2\n", Settings(server, device));
                Assert.Contains("PopupBottom name=\"AutoUpdatePopupView\" text=\"COM_AUTO_UPDATE [SID_OK]\" shown", run.Out);
                Assert.Contains("I/DEVICE: set db/cobalt/youtube/update=2", run.Err);

                // Return on OK closes the popup without launching any app.
                var ok = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, "wait 2\nReturn\nwait 1\n", Settings(server, device));
                Assert.DoesNotContain("AutoUpdatePopupView", ok.Out);
                Assert.DoesNotContain("I/APPCONTROL: launch", ok.Err);
            }
        }

        [Fact]
        public void TheMorePopupOfAnAppWithInAppItemsListsTheNamedItemsFromTheStore()
        {
            // The second product has an empty productName. Only Gold Pack may be listed with its
            // currency and price, and the 0.99 price must not appear anywhere.
            string coins = "{\"type\":\"app\",\"app_info\":{\"id\":\"org.example.coins\",\"title\":\"Coin Quest\",\"category\":\"Games\",\"fileSize\":\"2048\",\"fileExtension\":\"wgt\",\"IapSupport\":\"true\","
                + "\"IapProductDetails\":[{\"productName\":\"Gold Pack\",\"productCurrencyCode\":\"EUR\",\"productPrice\":\"1.99\"},{\"productName\":\"\",\"productCurrencyCode\":\"EUR\",\"productPrice\":\"0.99\"}]}}";
            using (var server = SearchServerHost.Start(coins))
            {
                // Down and Return on the detail page open the More popup. The in-app items are
                // fetched from the detail's iap path, and the price box names in-app purchases.
                var run = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.coins" }, "wait 2\nDown\nReturn\nwait 1\n", Settings(server));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/detail/org.example.coins/iap?"));
                Assert.Contains("TextBox name=\"PriceBox\" text=\"|  TV_PRICE: COM_TV_SID_IN_APP_PURCHASES", run.Out);
                Assert.Contains("COM_TV_SID_IN_APP_PURCHASES\nGold Pack: EUR 1.99\n", run.Out);
                Assert.DoesNotContain("EUR 0.99", run.Out);
            }
        }

        [Fact]
        public void ABetaAppsOptionsAskForItsReviewAndLeaveDropsItsTestGroup()
        {
            // A beta record with target group tag G4, a review address and the token t9. The
            // store's version 2.0 sits below the installed 2.1.
            string racer = "{\"type\":\"app\",\"app_info\":{\"id\":\"org.example.racer\",\"title\":\"Racer\",\"category\":\"Games\",\"version\":\"2.0\",\"fileSize\":\"4096\",\"fileExtension\":\"wgt\","
                + "\"beta\":{\"betaTargetGroupTag\":\"G4\",\"appReviewURL\":\"http://127.0.0.1:1/review\",\"tkn\":\"t9\"}}}";
            using (var server = SearchServerHost.Start(racer))
            {
                // The installed app belongs to group G4 of type OB, and the device's group list is
                // G1,G4.
                var device = new Dictionary<string, string>
                {
                    ["package/org.example.racer/version"] = "2.1", ["package/org.example.racer/title"] = "Racer",
                    ["package/org.example.racer/target_group_tag"] = "G4", ["package/org.example.racer/target_group_type"] = "OB", ["db/was/btgid"] = "G1,G4",
                };
                // Five Downs reach Option5, the review entry; one more Down reaches the leave
                // entry used by the second run.
                string options = "wait 2\nwait 1\nDown\nDown\nDown\nDown\nDown\n";
                var review = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, options + "Return\nwait 2\n", Settings(server, device));
                Assert.Contains("TextTileSingleLine name=\"Option5\" text=\"DREAM_SAPPS_BUTTON_REVIEWS_7\" shown", review.Out);
                // The review request carries the installed version 2.1, not the store's 2.0, and
                // the group tag G4.
                Assert.Contains(server.Requests, r => r.StartsWith("GET /apps/marketplace/v1/closed/beta/review/org.example.racer?appVersion=2.1&") && r.Contains("betatargetgrouptag=G4"));
                Assert.Contains("ReviewBetaApp", review.Err);
                Assert.Contains("qrcodeUrl length = 32", review.Err);

                var leave = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, options + "Down\nReturn\nwait 2\n", Settings(server, device));
                // Leaving drops G4 from G1,G4 and leaves G1, and the newline checks that the value
                // ends there. The regex accepts either an install or an uninstall of the app
                // afterwards.
                Assert.Contains("I/DEVICE: set db/was/btgid=G1\n", leave.Err);
                Assert.Matches("WAS: (un)?install app= operation= extra=\\{id=org.example.racer\\}", leave.Err);
            }
        }

        [Fact]
        public void LeavingTheFirstOfTwoTestGroupsKeepsTheOther()
        {
            string racer = "{\"type\":\"app\",\"app_info\":{\"id\":\"org.example.racer\",\"title\":\"Racer\",\"category\":\"Games\",\"version\":\"2.0\",\"fileSize\":\"4096\",\"fileExtension\":\"wgt\","
                + "\"beta\":{\"betaTargetGroupTag\":\"G4\",\"appReviewURL\":\"http://127.0.0.1:1/review\",\"tkn\":\"t9\"}}}";
            using (var server = SearchServerHost.Start(racer))
            {
                var device = new Dictionary<string, string>
                {
                    ["package/org.example.racer/version"] = "2.1", ["package/org.example.racer/title"] = "Racer",
                    ["package/org.example.racer/target_group_tag"] = "G4", ["package/org.example.racer/target_group_type"] = "OB", ["db/was/btgid"] = "G4,G1",
                };
                // Same setup with the list in the other order, G4,G1, and six Downs straight to
                // the leave entry. The result must again be exactly G1, so dropping the first
                // entry also drops its comma.
                var leave = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, "wait 2\nwait 1\nDown\nDown\nDown\nDown\nDown\nDown\nReturn\nwait 2\n", Settings(server, device));
                Assert.Contains("I/DEVICE: set db/was/btgid=G1\n", leave.Err);
            }
        }

        [Fact]
        public void TheCategoryGridAsksForItsNextPageWhenScrolledAndOpensTheChosenAppsDetail()
        {
            var puzzles = new List<string>();
            // 103 apps at 99 a page: page 1 holds q0 to q98, and page 2 holds q99 to q102.
            for (int i = 0; i < 103; i++)
            {
                puzzles.Add("{\"type\":\"app\",\"app_info\":{\"id\":\"org.example.q" + i + "\",\"title\":\"Q " + i + "\",\"category\":\"Puzzle\"}}");
            }
            using (var server = SearchServerHost.Start(puzzles.ToArray()))
            {
                // The Down steps scroll the grid far enough to ask for page 2. With six tiles a
                // row from q0, three Downs reach q18 and Right reaches q19, and the board test's
                // two Downs to b12 fit the same width.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=group", "category_id=Puzzle" }, "wait 2\nDown\nwait 1\nDown\nwait 2\nDown\nRight\nReturn\nwait 1\n", Settings(server));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/categories/Puzzle/apps?") && r.Contains("&page=1&"));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/categories/Puzzle/apps?") && r.Contains("&page=2&"));
                // q102, the last app of page 2, must appear on exactly one output line, so page 2
                // is added only once.
                Assert.Single(run.Out.Split('\n'), l => l.Contains("GridAppItemView name=\"org.example.q102\""));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/detail/org.example.q19?"));
            }
        }

        [Fact]
        public void TheServerErrorOfACategorysNextPageKeepsThePageAfterOk()
        {
            var boards = new List<string>();
            for (int i = 0; i < 100; i++)
            {
                // The 100th app, on page 2 (99 a page), is one the server cannot serve.
                boards.Add("{\"type\":\"app\",\"app_info\":{\"id\":\"org.example.b" + i + "\",\"title\":\"B " + i + "\",\"category\":\"Board\"" + (i == 99 ? ",\"unavailable\":true" : "") + "}}");
            }
            using (var server = SearchServerHost.Start(boards.ToArray()))
            {
                // Two Downs ask for page 2, whose unavailable b99 makes the server fail. Return
                // closes the error popup, and the next Return opens b12, two rows of six below b0.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=group", "category_id=Board" }, "wait 2\nDown\nwait 1\nDown\nwait 2\nwait 1\nReturn\nwait 1\nReturn\nwait 2\n", Settings(server));
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/categories/Board/apps?") && r.Contains("&page=2&"));
                Assert.Contains("SetParams: popupType = 17 ", run.Err);
                // An error while loading a page must not end the store, unlike the error box at
                // start.
                Assert.DoesNotContain("I/APPLICATION: Exit", run.Err);
                // The page keeps the keys: after OK the focus is back on the grid's app, whose Return opens its detail.
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/detail/org.example.b12?"));
            }
        }

        [Fact]
        public void SmartHubInfoDeepLinkShowsTheInformationPopupWhoseOkLeavesTheStore()
        {
            using (var server = StoreServer())
            {
                var synced = new Dictionary<string, string> { ["was/sync_status"] = "InSync" };
                // The information popup lists numbered status entries, and entry [16] carries the
                // InSync value given in the device values.
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=smartHubInfo" }, "wait 2\n", Settings(server, synced));
                Assert.Contains("PopupBottom name=\"SmartHubInfoPopup\" text=\"COM_SID_INFORMATION_KR_AENNAE | [1] apps_db_status", run.Out);
                Assert.Contains("[16] sync_status : InSync", run.Out);

                // Return on OK leaves the store.
                var ok = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=smartHubInfo" }, "wait 2\nReturn\nwait 1\n", Settings(server));
                Assert.Contains("I/APPLICATION: Exit", ok.Err);
                Assert.DoesNotContain("SmartHubInfoPopup", ok.Out);
            }
        }

        [Fact]
        public void InsufficientSpaceOffersTheDownloadedAppsAndDeletesTheCheckedOnes()
        {
            using (var server = StoreServer())
            {
                var device = Installed("org.example.game");
                device["package/org.example.news/version"] = "2.0";
                device["package/org.example.news/title"] = "News";
                // The news app is the one asking for space. The delete popup states the space
                // required and offers the other downloaded app, game, unchecked.
                string[] args = { "Sub_Menu=insufficient", "widget_id=org.example.news" };
                var shown = ProgramRun.Start(Part, Assembly, args, "wait 2\nwait 1\nReturn\nwait 1\n", Settings(server, device));
                Assert.Contains("PopupBottom name=\"DeleteAppPopupView\" text=\"TV_SID_DELETE_APP | TV_SID_SPACE_REQUIRED", shown.Out);
                Assert.Contains("Selection name=\"org.example.game\" text=\"off\"", shown.Out);

                // The keys check the game entry, ask to delete the checked items and confirm the
                // question, and the three wait steps let the uninstall run.
                string input = "wait 2\nwait 1\nReturn\nwait 1\nDown\nReturn\nDown\nReturn\nwait 1\nLeft\nReturn\nwait 3\n";
                var run = ProgramRun.Start(Part, Assembly, args, input, Settings(server, device));
                Assert.Contains("\"message\": \"COM_TV_SID_DO_YOU_WANT_TO_DELETE_THE_SELECTED_ITEMS\"", run.Err);
                Assert.Contains("WAS: uninstall app= operation= extra={id=org.example.game}", run.Err);
                // Only the checked game is uninstalled; the package values of news, the app that
                // asked for space, stay.
                Assert.DoesNotContain("remove package/org.example.news/version", run.Err);
            }
        }

        [Fact]
        public void AnAgeLockedDetailRefusesAWrongTvPinWhenOpenedAndWhenTheStoreComesBack()
        {
            // The record has limitAge 18. With country BR, age lock 18 and TV PIN 1234, the detail
            // page asks for the PIN before it shows the app.
            string adult = "{\"type\": \"app\", \"domain\": [\"app\"], \"app_info\": {\"id\": \"org.example.adult\", \"title\": \"Night Game\", \"fileSize\": \"1048576\", \"fileExtension\": \"wgt\", \"limitAge\": \"18\"}}";
            using (var server = SearchServerHost.Start(adult))
            {
                var device = new Dictionary<string, string> { ["db/comss/countrycode"] = "BR", ["db/age/lock"] = "18", ["db/menu/system/change_pin"] = "1234" };
                string[] args = { Detail, "widget_id=org.example.adult", "caller=org.example.caller" };
                // reopen enters the right PIN, pauses, and relaunches the store from a voice
                // caller, after which the PIN is asked again; each run then adds its second PIN.
                string reopen = "wait 2\nwait 1\n1\n2\n3\n4\nwait 1\npause\nlaunch caller=org.tizen.voice-client launcherType=voice\nwait 1\n";
                // A wrong second PIN: the title stays from the first unlock, and the PIN entry is
                // shown again with four dashes.
                var wrong = ProgramRun.Start(Part, Assembly, args, reopen + "4\n3\n2\n1\nwait 1\n", Settings(server, device));
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Night Game\" shown", wrong.Out);
                Assert.Contains("Pin1Line name=\"PinPopupView.Pin\" text=\"COM_ENTER_YOUR_PIN_KR_PIN [----]\" shown", wrong.Out);

                // Without the relaunch, 4321 is the first PIN entered.
                var first = ProgramRun.Start(Part, Assembly, args, "wait 2\nwait 1\n4\n3\n2\n1\nwait 1\n", Settings(server, device));
                // A wrong PIN where the deep link first opens the page: refused, the page stays locked.
                Assert.Contains("PopupBottom name=\"PinPopup\" text=\"COM_SID_UNLOCK_M_UNLOCK [COM_SID_CLOSE]\" shown", first.Out);
                Assert.Contains("event_pin_popup_pins_incorrect_try_again", first.Err);
                Assert.DoesNotContain("Night Game", first.Out);

                // The right PIN both times: the title is shown and no PIN popup view remains.
                var right = ProgramRun.Start(Part, Assembly, args, reopen + "1\n2\n3\n4\nwait 1\n", Settings(server, device));
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Night Game\" shown", right.Out);
                Assert.DoesNotContain("PinPopupView", right.Out);
            }
        }

        [Fact]
        public void ABetaAppsReviewOptionShowsItsReviewAddressUntilCloseClosesIt()
        {
            // A beta record with group tag Q7, a review address and the token k2; the installed
            // app is in group Q7 of type CB.
            string quiz = "{\"type\":\"app\",\"app_info\":{\"id\":\"org.example.quiz\",\"title\":\"Quiz\",\"version\":\"3.0\",\"fileSize\":\"4096\",\"fileExtension\":\"wgt\","
                + "\"beta\":{\"betaTargetGroupTag\":\"Q7\",\"appReviewURL\":\"http://127.0.0.1:1/quiz\",\"tkn\":\"k2\"}}}";
            using (var server = SearchServerHost.Start(quiz))
            {
                var device = new Dictionary<string, string>
                {
                    ["package/org.example.quiz/version"] = "3.1", ["package/org.example.quiz/title"] = "Quiz",
                    ["package/org.example.quiz/target_group_tag"] = "Q7", ["package/org.example.quiz/target_group_type"] = "CB", ["db/was/btgid"] = "Q7",
                };
                string review = "wait 2\nwait 1\nDown\nDown\nDown\nDown\nDown\nReturn\nwait 2\n";
                var run = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, review, Settings(server, device));
                Assert.Contains("PopupBottom name=\"QrCodePopupView\" text=\"DREAM_SAPPS_BUTTON_REVIEWS_7 [COM_SID_CLOSE]\" shown", run.Out);
                // The address shown is the review URL followed by ?tkn= and the token k2.
                Assert.Contains("TextBox name=\"QrCodePopupView.Url\" text=\"http://127.0.0.1:1/quiz?tkn=k2\" shown", run.Out);

                // Return on Close removes the popup, and the settings option list is shown again.
                var closed = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=setting" }, review + "Return\nwait 1\n", Settings(server, device));
                Assert.DoesNotContain("QrCodePopupView", closed.Out);
                Assert.Contains("ListOption name=\"SettingView.OptionList\" shown", closed.Out);
            }
        }

        [Fact]
        public void VoiceSearchInTheStoreShowsTheSearchPlugInsResultsUntilBackReturnsToTheMainPage()
        {
            using (var server = StoreServer())
            {
                // Device values given for the two online search runs: terms accepted, a network
                // status and a sync state.
                var online = new Dictionary<string, string> { ["db/smarthub/terms_and_conditions"] = "1", ["memory/dnet/status"] = "1", ["memory/wasdb/sync_state"] = "2" };
                string search = "wait 2\nbixby DeepLink Sub_Menu=search keyword=garden\nwait 2\nwait 1\nwait 1\n";
                var run = ProgramRun.Start(Part, Assembly, new string[0], search, Settings(server, online));
                // The search plug-in asks the local server's /search path with the keyword and the
                // text method, and the app tile shows Garden Planner from the result.
                Assert.Contains(server.Requests, r => r.StartsWith("GET /search?keyword=garden&method=text"));
                Assert.Contains("RootLayout name=\"SearchAllView\" shown", run.Out);
                Assert.Contains("AppsThumbView name=\"Garden Planner\" text=\"Garden Planner\"", run.Out);
                Assert.DoesNotContain("SearchTextResources.resources.dll", run.Err);

                // Two Backs, each followed by a wait step, leave the search view and bring back
                // the main page header.
                var back = ProgramRun.Start(Part, Assembly, new string[0], search + "XF86Back\nwait 1\nXF86Back\nwait 1\n", Settings(server, online));
                Assert.DoesNotContain("SearchAllView", back.Out);
                Assert.Contains("Header name=\"MainView.Header\" text=\"COM_SID_HOME_CEFEB_APPS\" shown", back.Out);

                // Offline: the search's network error popup, hidden with the window's focus, leaves the store running.
                var noNetwork = new Dictionary<string, string> { ["network/default_gateway"] = "false" };
                // pause while the offline search shows its network popup takes the window's focus
                // away; the store must log the popup and raise no exception.
                var offline = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nbixby DeepLink Sub_Menu=search keyword=pumpkin\nwait 2\npause\nwait 1\n", Settings(server, noNetwork));
                Assert.Contains("PopupManager.cs: CreatePopup(154) > popup Type = ask_check_network", offline.Err);
                Assert.DoesNotContain("Main function exception", offline.Err);
                Assert.Contains("RootLayout name=\"SearchAllView\"", offline.Out);
            }
        }

        [Fact]
        public void TroubleshootOnTheInstallsNetworkErrorOpensTheConnectionTestAndTheDetailStays()
        {
            using (var server = StoreServer())
            {
                // The network goes off after the detail loads; Return tries the install, and the
                // next Return presses Troubleshoot on the network error.
                var run = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, "wait 2\nset network/default_gateway=false\nReturn\nwait 1\nReturn\nwait 1\n", Settings(server));
                Assert.Contains("I/APPCONTROL: launch app=org.tizen.smarthub-connection-test", run.Err);
                Assert.DoesNotContain("Main function exception", run.Err);
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", run.Out);
            }
        }

        [Fact]
        public void StartClearsTheCachesAfterASmartHubResetOrACountryChangeOnly()
        {
            using (var server = StoreServer())
            {
                // The saved country IT differs from the current FR while the reset flag is 1.
                var saved = new Dictionary<string, string>
                {
                    ["db/smarthub/reset"] = "1", ["db/comss/countrycode"] = "FR",
                    ["preference/StoreLocalStorage"] = "countryCode", ["preference/StoreLocalStorage.countryCode"] = "IT",
                };
                var moved = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\n", Settings(server, saved));
                // A country change clears the saved country and the app cache, then saves FR.
                Assert.Contains("I/DEVICE: set preference/StoreLocalStorage.countryCode=\n", moved.Err);
                Assert.Contains("I/DEVICE: set db/appstore/app/cache=\n", moved.Err);
                Assert.Contains("I/DEVICE: set preference/StoreLocalStorage.countryCode=FR\n", moved.Err);

                // With FR saved as well as current and the reset flag still 1, no cache clear is
                // written and the main page loads as usual.
                saved["preference/StoreLocalStorage.countryCode"] = "FR";
                var same = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\n", Settings(server, saved));
                Assert.DoesNotContain("set db/appstore/app/cache=", same.Err);
                Assert.Contains("MainView.AppList0", same.Out);

                // With the reset flag at 0, the saved country is cleared again and the flag is set
                // back to 1.
                saved["db/smarthub/reset"] = "0";
                var reset = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\n", Settings(server, saved));
                Assert.Contains("I/DEVICE: set preference/StoreLocalStorage.countryCode=\n", reset.Err);
                Assert.Contains("I/DEVICE: set db/smarthub/reset=1", reset.Err);
            }
        }

        [Fact]
        public void HeldReturnOnABetaAppInMyAppsOffersReinstallDetailsAndLeave()
        {
            using (var server = StoreServerWithMyApps())
            {
                var device = Installed("org.example.game");
                // Beta group G2 of type CB, the only group in the device's list.
                device["package/org.example.game/target_group_tag"] = "G2";
                device["package/org.example.game/target_group_type"] = "CB";
                device["db/was/btgid"] = "G2";
                // The first Down lands on Option1; a second reaches Option2, the reinstall, a
                // third View details, and a fourth Option4, Leave.
                string menu = "wait 2\nwait 1\nwait 1\nwait 1\nhold Return 2\nwait 1\nDown\nDown\n";
                var reinstall = ProgramRun.Start(Part, Assembly, new string[0], menu + "Return\nwait 2\n", Settings(server, device));
                Assert.Contains("TextTileSingleLine name=\"Option4\" text=\"COM_SID_BCW_CCOCT_LEAVE\"", reinstall.Out);
                // The reinstall asks the web app service for the app with reinstall=true.
                Assert.Contains("WAS: install app= operation= extra={id=org.example.game, reinstall=true}", reinstall.Err);

                var details = ProgramRun.Start(Part, Assembly, new string[0], menu + "Down\nReturn\nwait 2\n", Settings(server, device));
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", details.Out);

                var leave = ProgramRun.Start(Part, Assembly, new string[0], menu + "Down\nDown\nReturn\nwait 2\n", Settings(server, device));
                // Leaving reinstalls the released version once the store server has told of it, else uninstalls.
                Assert.Matches("WAS: (un)?install app= operation= extra=\\{id=org.example.game\\}", leave.Err);
                // G2 was the only group, so the list is written empty.
                Assert.Contains("I/DEVICE: set db/was/btgid=\n", leave.Err);
            }
        }

        [Fact]
        public void OnResumeTheStoreFollowsTheInstallStillRunningAtOnceOrAfterTwoSecondsWithUpdateNotices()
        {
            using (var server = StoreServer())
            {
                var synced = new Dictionary<string, string> { ["was/sync_status"] = "InSync" };
                // Return starts the install, and then the store is paused and resumed while the
                // install runs.
                string input = "wait 2\nReturn\nwait 1\npause\nresume\nwait 1\nwait 1\nwait 1\nwait 1\nwait 1\n";
                // The install list is read on the thread pool at once: the loop's clock stands still until the log shows it.
                string installing = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "store-installing-" + System.Guid.NewGuid().ToString("N"));
                // The until step holds the script after resume until the marker exists; onLog
                // creates it once the installing line is logged. DOTNET_STARTUP_HOOKS makes the
                // .NET runtime load the StartupHook assembly into the store process.
                var run = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, input.Replace("resume\n", "resume\nuntil " + installing + "\n"),
                    Settings(server, synced), environment: new Dictionary<string, string> { ["DOTNET_STARTUP_HOOKS"] = typeof(StartupHook).Assembly.Location },
                    onLog: line => { if (line.Contains("org.example.game is installing.")) System.IO.File.WriteAllText(installing, ""); });
                // File.Delete does not throw when the marker was never written.
                System.IO.File.Delete(installing);
                // Only the log after the Pause to Active transition is searched.
                string resumed = run.Err.Substring(run.Err.IndexOf("state Stat_Pause -> Stat_Active"));
                Assert.Contains("org.example.game is installing.", resumed);
                Assert.Contains("ButtonBasicText name=\"DetailView.Install\" text=\"COM_SID_OPEN\"", run.Out);

                synced["db/comss/countrycode"] = "FR";
                // The second run adds the country FR and has no until step. After resume the log
                // must show a 2000 ms delay, and the install list must be read after it.
                var notices = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, input, Settings(server, synced));
                resumed = notices.Err.Substring(notices.Err.IndexOf("state Stat_Pause -> Stat_Active"));
                Assert.Contains("milliSec = 2000", resumed);
                Assert.Contains("GetInstallingApps IN.", resumed.Substring(resumed.IndexOf("milliSec = 2000")));
            }
        }

        [Fact]
        public void MyAppsRowIsRedrawnWithTheAppsOfAUsbDriveWhenItIsConnected()
        {
            using (var server = StoreServerWithMyApps())
            {
                var device = Installed("org.example.game");
                device["was/sync_status"] = "SCHEDULED";
                // The USB steps add a paint app, mark the drive connected and signal an app change
                // while the main page is shown.
                string usb = "set package/org.example.paint/version=2.0\nset package/org.example.paint/title=Paint\nset memory/usb/connected=true\nset memory/was/app/change=1\nwait 1\n";
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\nwait 1\nwait 1\n" + usb, Settings(server, device));
                // The paint tile with its icon path must be shown, and the game's icon path must
                // come after it in the output, so the redrawn row puts the USB app first.
                int paint = run.Out.IndexOf("MainDownloadListItemView url=\"/opt/share/webappservice/apps_icon/all/org.example.paint/icon.png\" shown");
                Assert.True(paint > 0);
                Assert.True(run.Out.IndexOf("apps_icon/all/org.example.game/icon.png") > paint);
            }
        }

        [Fact]
        public void AnAgeLockChangeReachesOnlyTheMyAppsTilesStillShown()
        {
            using (var server = StoreServerWithMyApps())
            {
                var device = Installed("org.example.game");
                device["db/comss/countrycode"] = "BR";
                // The age lock is set after the main page loads; the log from that set onward must
                // show OnAgeLockChanged.
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\nwait 1\nwait 1\nset db/age/lock=18\nwait 1\n", Settings(server, device));
                string changed = run.Err.Substring(run.Err.IndexOf("I/DEVICE: set db/age/lock=18"));
                Assert.Contains("OnAgeLockChanged", changed);
                // A tile the row destroyed (its model released) is no longer called.
                Assert.DoesNotContain("model is null", changed);
            }
        }

        [Fact]
        public void AMappedRegionalTvLanguageIsTheLanguageTheStoreTakes()
        {
            using (var server = StoreServer())
            {
                // The TV language fr_CA.UTF-8 must become the store language fr-US.
                var french = new Dictionary<string, string> { ["db/menu/widget/language"] = "fr_CA.UTF-8" };
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\n", Settings(server, french));
                Assert.Contains("> strLang: fr-US\n", run.Err);
            }
        }

        [Fact]
        public void InsufficientLaunchShowsTheSpaceTheAppNeedsAndTerminateQuitsOnAFlipProduct()
        {
            using (var server = StoreServer())
            {
                var device = Installed("org.example.game");
                // The app size 3072 appears in the popup as 3KB, since 3072 / 1024 = 3.
                device["package/org.example.game/size"] = "3072";
                var insufficient = ProgramRun.Start(Part, Assembly, new[] { "Sub_Menu=insufficient", "widget_id=org.example.game" }, "wait 2\n", Settings(server, device));
                Assert.Contains("PopupBottom name=\"MessageBoxPopup\" text=\"COM_SID_INSUFFICIENT_STORAGE_SPACE | PJT_TV_SID_TV_MEMORY_LOW_TO_INSTALL_MORE_MEMORY_MSG", insufficient.Out);
                Assert.Contains("TV_SID_SPACE_REQUIRED : 3KB", insufficient.Out);

                // With the flip product flag the Terminate command exits the store; with the
                // default settings the same command does not.
                var flip = new Dictionary<string, string> { ["systeminfo/com.quavilor/featureconf/pensee_support"] = "true" };
                var terminate = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nlaunch Command=Terminate\nwait 1\n", Settings(server, flip));
                Assert.Contains("I/APPLICATION: Exit", terminate.Err);
                var tv = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nlaunch Command=Terminate\nwait 1\n", Settings(server));
                Assert.DoesNotContain("I/APPLICATION: Exit", tv.Err);
            }
        }

        [Fact]
        public void ALaunchRequestWhileTheStoreRunsShowsItsPage()
        {
            using (var server = StoreServer())
            {
                // A launch request while the main page runs shows the detail page and hides the
                // main background.
                var detail = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nlaunch Sub_Menu=detail widget_id=org.example.game\nwait 2\n", Settings(server));
                Assert.Contains("Layout name=\"MainBgLayout\" hidden", detail.Out);
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", detail.Out);

                // Started on the detail page, a launch to main shows the main background and its
                // first app list again without an exception.
                var main = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, "wait 2\nlaunch Sub_Menu=main\nwait 2\nwait 1\n", Settings(server));
                Assert.Contains("Layout name=\"MainBgLayout\" shown", main.Out);
                Assert.Contains("ListHEx name=\"MainView.AppList0\" shown", main.Out);
                Assert.DoesNotContain("Main function exception", main.Err);
            }
        }

        [Fact]
        public void ReturnOnAMainPageTileOfAnyRowOpensItsDetailOnceAndBackReturnsToTheMainPage()
        {
            // The extra app record is added to the default rows and ends the first row, Video.
            string tour = "{\"type\":\"app\",\"domain\":[\"app\"],\"app_info\":{\"id\":\"org.example.tour\",\"title\":\"City Tour\",\"category\":\"Video\",\"fileSize\":\"2048\",\"fileExtension\":\"wgt\"}}";
            using (var server = SearchServerHost.Start(tour))
            {
                // The first row (Video) ends with the added app.
                var run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\nwait 1\nwait 1\nRight\nRight\nReturn\nwait 2\nXF86Back\nwait 1\n", Settings(server));
                // Right twice and Return make exactly one detail request for the added app. After
                // Back the main page is shown and no City Tour text remains.
                Assert.Single(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/detail/org.example.tour?"));
                Assert.Contains("Layout name=\"MainBgLayout\" shown", run.Out);
                Assert.DoesNotContain("City Tour", run.Out);

                // Down from the first row's tile: the second row's (Lifestyle) first tile.
                run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\nwait 1\nwait 1\nDown\nReturn\nwait 2\n", Settings(server));
                // Exactly one detail request for the Lifestyle row's first app, whose title is
                // then shown.
                Assert.Single(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/detail/org.example.garden?"));
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Garden Planner\" shown", run.Out);

                // Down from the last row (Games) keeps the focus on its tile.
                run = ProgramRun.Start(Part, Assembly, new string[0], "wait 2\nwait 1\nwait 1\nwait 1\nDown\nDown\nDown\nReturn\nwait 2\n", Settings(server));
                // The third Down keeps the focus in the last row, so Return opens Space Game.
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", run.Out);
            }
        }

        [Fact]
        public void ARelatedAppChosenOnTheDetailOpensItsDetailAndBackReturnsToTheFirst()
        {
            string other = "{\"type\":\"app\",\"domain\":[\"app\"],\"app_info\":{\"id\":\"org.example.other\",\"title\":\"Other Game\",\"fileSize\":\"2048\",\"fileExtension\":\"wgt\",\"description\":\"Another game.\"}}";
            using (var server = SearchServerHost.Start(other))
            {
                // Down: Install to More, into the screenshots, to the related apps.
                string keys = "wait 2\nDown\nDown\nDown\nReturn\nwait 2\n";
                var run = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, keys, Settings(server));
                // The related app's detail is requested and shown, while the first detail stays in
                // the output but hidden.
                Assert.Contains(server.Requests, r => r.StartsWith("GET /store/marketplace/v2/detail/org.example.other?"));
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Other Game\" shown", run.Out);
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" hidden", run.Out);

                var back = ProgramRun.Start(Part, Assembly, new[] { Detail, "widget_id=org.example.game" }, keys + "XF86Back\nwait 1\n", Settings(server));
                // Back shows Space Game again, and no Other Game text remains.
                Assert.Contains("TextBox name=\"DetailView.Title\" text=\"Space Game\" shown", back.Out);
                Assert.DoesNotContain("Other Game", back.Out);
            }
        }
    }
}
