// Stand-in for the CoBA service library's system event manager: a sent callback runs on the main loop.
namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSEventManager
    {
        public class Object
        {
        }

        public enum Priority
        {
            LOW,
            NORMAL,
            HIGH,
        }

        public delegate void FunctionCallback<T>(T obj);

        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
        }

        public static void Send(FunctionCallback<Object> callback, Object obj = null, Priority priority = Priority.NORMAL)
        {
            Tizen.Applications.MainLoop.Post(() => callback(obj));
        }

        public static void Send<T>(FunctionCallback<T> callback, T obj, Priority priority = Priority.NORMAL)
        {
            Tizen.Applications.MainLoop.Post(() => callback(obj));
        }
    }
}
