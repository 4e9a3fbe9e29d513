using Tizen.Applications;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// A receiver of the calls that other processes make to the home through IPC_Stub.
    /// </summary>
    public interface IReceived
    {
        void Received(string process, string funcName, Bundle data);
    }
}
