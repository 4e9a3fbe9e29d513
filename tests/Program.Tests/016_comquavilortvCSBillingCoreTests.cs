using com.quavilor.tv.CSBilling.Core;
using Tizen;
using Xunit;

namespace Program.Tests
{
    /// <summary>CSBilling.Core's rules, driven the way the billing program calls them.</summary>
    [Collection("Host")]
    public class CSBillingCoreTests
    {
        [Fact]
        public void MaintenanceStatusIsServerUnderMaintenance()
        {
            var checker = new NetworkErrorChecker();
            Assert.Equal(NetworkErrorType.SERVER_UNDER_MAINTENANCE, checker.VerifyNetworkErrorType("{\"status\":\"1160004\"}"));
            Assert.Equal(NetworkErrorType.UNDEFINED_ERROR, checker.VerifyNetworkErrorType("{\"status\":\"100000\"}"));
        }

        [Fact]
        public void OfflineStatusIsCheckedAgainstTheDeviceNetwork()
        {
            var checker = new NetworkErrorChecker();
            DeviceStore.Set("network/type", "Wired");
            Assert.Equal(NetworkErrorType.NETWORK_NOT_CONNECTED, checker.VerifyNetworkErrorType("{\"status\":\"1111666\"}"));
            // Wireless with no saved Wi-Fi network: the network is unavailable.
            DeviceStore.Set("network/type", "Wireless");
            Assert.Equal(NetworkErrorType.NETWORK_UNAVAILABLE, checker.VerifyNetworkErrorType("{\"status\":\"1111666\"}"));
            DeviceStore.Set("network/type", "");
        }

        [Fact]
        public void FeedbackCodeIsTheLeadingDigitOfTheServerCode()
        {
            Assert.Equal(3, FeedbackReturnModeManager.GetFeedbackReturnCode("3110001"));
            Assert.Equal(0, FeedbackReturnModeManager.GetFeedbackReturnCode("SB_0009"));
        }

        [Fact]
        public void DeepLinkCodesMapToBootTypes()
        {
            var boot = new BootInfo { strDeepLinkType = "2" };
            Assert.Equal(CommonDefines.WinBootType.app_get_purchase_history, boot.GetDeepLinkType);
            Assert.True(boot.NeedOptionalData);
            Assert.Equal(CommonDefines.WinBootType.Invalid, new BootInfo { strDeepLinkType = "9" }.GetDeepLinkType);
        }
    }
}
