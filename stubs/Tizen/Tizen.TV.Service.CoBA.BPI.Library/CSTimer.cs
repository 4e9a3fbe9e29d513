// Stand-in for the CoBA business-plug-in library's timer and its listener.
namespace Tizen.TV.Service.CoBA.BPI.Library
{
    public interface ITimer
    {
        bool OnTimer();
    }

    public abstract class CSTimer
    {
        public abstract void Delete();
        public abstract void SetHandler(ITimer timer);
    }
}
