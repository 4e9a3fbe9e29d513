// Stand-in for the platform's AppControlOperations: the launch request operations.
namespace Tizen.Applications
{
    public static class AppControlOperations
    {
        public const string Default = "http://tizen.org/appcontrol/operation/default";
    }
}
