// Stand-in for the CoBA service library's event manager: Send runs the callback on the main loop.
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSEventManager
    {
        public enum Priority { Normal, High, Critical, POST, NORMAL = Normal }

        /// <summary>What a sent callback gets: the sender's object and its parameters.</summary>
        public class Object
        {
            public object userdata;
            public object[] param;

            public Object(object userdata, params object[] param)
            {
                this.userdata = userdata;
                this.param = param;
            }
        }

        public delegate void FunctionCallback<T>(T o);

        public static bool Initialized { get; private set; }

        public static void Initialize()
        {
            Initialized = true;
        }

        public static void Send(FunctionCallback<Object> callback, Object o = null, Priority priority = Priority.Normal)
        {
            MainLoop.Post(() => callback(o));
        }

        public static void Send<T>(FunctionCallback<T> callback, T o = default, Priority priority = Priority.Normal)
        {
            MainLoop.Post(() => callback(o));
        }

        public static void Send<T>(FunctionCallback<T> callback, T o, bool checkDeadlock, Priority priority = Priority.Normal)
        {
            MainLoop.Post(() => callback(o));
        }

        public static void Send<T>(FunctionCallback<T> callback, T o, bool checkDeadlock, Priority priority, string function, string file, int line)
        {
            MainLoop.Post(() => callback(o));
        }
    }
}
