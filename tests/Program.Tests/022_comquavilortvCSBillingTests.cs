using System.Collections.Generic;
using Xunit;

namespace Program.Tests
{
    /// <summary>The billing program's launches, each from its start with a launch request.</summary>
    public class CSBillingTests
    {
        private static ProgramRun Run(params string[] args)
        {
            var settings = new Dictionary<string, string> { ["db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree"] = "1" };
            return ProgramRun.Start("022_comquavilortvCSBilling", "com.quavilor.tv.CSBilling", args, "", settings);
        }

        [Fact]
        public void PurchaseLaunchStopsAtTheBillingPrivilegeCheckAndRepliesUnpaid()
        {
            var run = Run("APP_ID=com.example.app", "SERVER_TYPE=PRD", "PAY_DETAIL={\"OrderItemID\":\"1\"}");
            Assert.Contains("APP_ID: com.example.app, PAY_DETAIL: {\"OrderItemID\":\"1\"}, SERVER_TYPE: PRD", run.Err);
            Assert.Contains("Fail to Init RequestManager", run.Err);
            Assert.Contains("Any launch type not matched", run.Err);
            Assert.Contains("pay state: WinExit", run.Err);
            Assert.Contains("reply Succeeded extra={PAY_RESULT=163, PAY_DETAIL=}", run.Err);
            Assert.DoesNotContain("View", run.Out.Replace("Window", ""));
        }

        [Fact]
        public void DeepLinkLaunchFailsBeforeAnyViewAndExits()
        {
            var run = Run("OPEN_DEEPLINK_TYPE=1");
            Assert.Contains("Deep link router: 1", run.Err);
            Assert.Contains("Failed to deeplink", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
            Assert.Contains("stack is empty!", run.Err);
        }

        [Fact]
        public void LaunchWithoutDataGrabsKeysThenExits()
        {
            var run = Run();
            Assert.Contains("I/TVWINDOW: grab XF86Home Shared", run.Err);
            Assert.Contains("Appcontrol ExtraDataCollection Count is zero!", run.Err);
            Assert.Contains("I/APPLICATION: Exit", run.Err);
        }
    }
}
