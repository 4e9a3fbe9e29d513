// Stand-in for the CoBA business-plug-in library's base: the services an implementation gives the plug-ins.
namespace Tizen.TV.Service.CoBA.BPI.Library
{
    public abstract class LibraryBase
    {
        public abstract CSTimer GetTimer(uint ms);
    }
}
