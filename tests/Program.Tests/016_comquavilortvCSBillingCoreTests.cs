using com.quavilor.tv.CSBilling.Core;
using Xunit;

namespace Program.Tests
{
    /// <summary>CSBilling.Core's rules, driven the way the billing program calls them.</summary>
    [Collection("Host")]
    public class CSBillingCoreTests
    {
        [Fact]
        public void FeedbackCodeIsTheLeadingDigitOfTheServerCode()
        {
            Assert.Equal(3, FeedbackReturnModeManager.GetFeedbackReturnCode("3110001"));
            Assert.Equal(0, FeedbackReturnModeManager.GetFeedbackReturnCode("SB_0009"));
        }
    }
}
