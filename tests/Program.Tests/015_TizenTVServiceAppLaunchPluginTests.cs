using System;
using System.IO;
using Tizen;
using Tizen.TV.Service.AppLaunchPlugin;
using Xunit;

namespace Program.Tests
{
    /// <summary>The app launch plug-in's rules: its popup controller and the checks its launches rest on.</summary>
    [Collection("Host")]
    public class AppLaunchPluginTests
    {
        private static string Capture(Action act)
        {
            var log = new StringWriter();
            TextWriter stderr = Console.Error;
            Console.SetError(TextWriter.Synchronized(log));
            try
            {
                act();
            }
            finally
            {
                Console.SetError(stderr);
            }
            return log.ToString();
        }

        [Fact]
        public void PopupRequestsBeforeInitAreDropped()
        {
            string log = Capture(() => new LaunchPluginPopupController().ShowPopup(LaunchPluginDefines.PopupType.PinPopup));
            Assert.Contains("Error: type not support or PopupController no init!", log);
            Assert.DoesNotContain("CreatePinPopup", log);
        }

        [Fact]
        public void LaunchTypeNamesIgnoreCase()
        {
            Capture(() =>
            {
                Assert.Equal(LaunchPluginDefines.LaunchType.eDeeplink, LaunchPluginCommonUtils.GetLaunchType("DeepLink"));
                Assert.Equal(LaunchPluginDefines.LaunchType.eForce, LaunchPluginCommonUtils.GetLaunchType("FORCELAUNCH"));
                Assert.Equal(LaunchPluginDefines.LaunchType.eBackgroundAndDeeplink, LaunchPluginCommonUtils.GetLaunchType("backgroundanddeeplink"));
            });
        }

        [Fact]
        public void TizenLocalesBecomeDotnetCultures()
        {
            Assert.Equal("ko-KR", LaunchPluginCommonUtils.TizenToDotnetLocale("ko_KR.UTF-8"));
            Assert.Equal("uz-Cyrl-UZ", LaunchPluginCommonUtils.TizenToDotnetLocale("uz_UZ@cyrillic"));
        }

        [Fact]
        public void HotelModeOrChinaSkipsSignIn()
        {
            DeviceStore.Set("systemsettings/DbPathCountryIso", "US");
            DeviceStore.Set("systeminfo/HotelModeOn", "0");
            Assert.False(LaunchPluginCommonUtils.IsNeedSkipSSO());
            DeviceStore.Set("systeminfo/HotelModeOn", "1");
            Assert.True(LaunchPluginCommonUtils.IsNeedSkipSSO());
            DeviceStore.Set("systeminfo/HotelModeOn", "0");
            DeviceStore.Set("systemsettings/DbPathCountryIso", "CN");
            Assert.True(LaunchPluginCommonUtils.IsNeedSkipSSO());
            DeviceStore.Set("systemsettings/DbPathCountryIso", "");
        }
    }
}
