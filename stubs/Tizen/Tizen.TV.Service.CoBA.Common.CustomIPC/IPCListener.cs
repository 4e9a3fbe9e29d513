// Stand-in for the CoBA custom IPC's listener of a service.
namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    public interface IPCListener
    {
    }
}
