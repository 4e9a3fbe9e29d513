// Stand-in for the CoBA business-plug-in interface's base of a view database implementation.
namespace Tizen.TV.Service.CoBA.BPI
{
    public abstract class BPIBase
    {
    }
}
