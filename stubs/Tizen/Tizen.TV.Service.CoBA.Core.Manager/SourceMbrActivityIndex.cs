// Stand-in for the CoBA core's index of the set-top-box (MBR) activity a source tile plays.
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public enum SourceMbrActivityIndex
    {
        Undefined = -1,
    }
}
