// Stand-in for the platform's launch reply results and reply callback.
namespace Tizen.Applications
{
    public enum AppControlReplyResult
    {
        AppStarted = 1,
        Succeeded = 0,
        Failed = -1,
        Canceled = -2,
    }

    public delegate void AppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result);
}
