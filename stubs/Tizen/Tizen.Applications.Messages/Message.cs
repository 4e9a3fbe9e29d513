// Stand-in for the platform's message service: Listen(type) creates the program's service object;
// a client's message arrives as a standard input line "send key=value" and is handed to its Send.
using System;

namespace Tizen.Applications.Messages
{
    public class Message : IDisposable
    {
        public delegate void NotifyCB(Bundle msg);

        private static Message listening;
        private ServiceBase service;

        static Message()
        {
            MainLoop.AddCommand("send", Deliver);
        }

        public abstract class ServiceBase
        {
            public abstract void OnCreate();
            public abstract void OnTerminate();
            public abstract int Register(string name, NotifyCB cb);
            public abstract void Send(Bundle msg);
            public abstract void Unregister();
        }

        public void Listen(Type serviceType)
        {
            service = (ServiceBase)Activator.CreateInstance(serviceType);
            service.OnCreate();
            listening = this;
        }

        private static void Deliver(string command)
        {
            var bundle = new Bundle();
            string pair = command.Trim();
            int eq = pair.IndexOf('=');
            if (eq > 0) bundle.AddItem(pair.Substring(0, eq), pair.Substring(eq + 1));
            if (listening?.service == null) Log.Write("W", "MESSAGE", "no message service");
            else listening.service.Send(bundle);
        }

        public void Dispose()
        {
            if (service != null) service.OnTerminate();
            service = null;
            if (listening == this) listening = null;
        }
    }
}
