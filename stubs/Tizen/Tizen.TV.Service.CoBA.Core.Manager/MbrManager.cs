// Stand-in for the CoBA core's universal-remote (MBR) manager: nothing to connect to here.
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class MbrManager
    {
    }
}
