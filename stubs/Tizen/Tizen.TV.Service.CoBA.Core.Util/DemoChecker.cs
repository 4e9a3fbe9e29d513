// Stand-in for the CoBA core's demo-mode (USB) checker: nothing to watch here.
namespace Tizen.TV.Service.CoBA.Core.Util
{
    public class DemoChecker
    {
    }
}
