// Stand-in for the CoBA service library's system event manager: nothing to connect to here.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSEventManager
    {
        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
        }
    }
}
