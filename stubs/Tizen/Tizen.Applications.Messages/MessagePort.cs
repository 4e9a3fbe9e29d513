// Stand-in for the platform's message port: a local port listens for messages that the stand-in host
// reads from standard input as "port NAME key=value"; a send to another app's port is written to the log.
using System;
using System.Collections.Generic;

namespace Tizen.Applications.Messages
{
    public class MessagePort : IDisposable
    {
        private static readonly List<MessagePort> listening = new List<MessagePort>();

        static MessagePort()
        {
            MainLoop.AddCommand("port", Deliver);
        }

        public MessagePort(string portName, bool trusted)
        {
            PortName = portName;
            Trusted = trusted;
        }

        public string PortName { get; }
        public bool Trusted { get; }
        public bool Listening { get; private set; }

        public event EventHandler<MessageReceivedEventArgs> MessageReceived;

        public void Listen()
        {
            Listening = true;
            lock (listening) { listening.Add(this); }
        }

        public void StopListening()
        {
            Listening = false;
            lock (listening) { listening.Remove(this); }
        }

        public void Send(Bundle message, string remoteAppId, string remotePortName)
        {
            Send(message, remoteAppId, remotePortName, false);
        }

        /// <summary>
        /// The trusted flag is ignored and the bundle only goes to the log; Tizen's MessagePort
        /// hands it to the named port of the remote app, and a trusted send there only reaches apps
        /// signed with the same certificate.
        /// </summary>
        public void Send(Bundle message, string remoteAppId, string remotePortName, bool trusted)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            Log.Write("I", "MESSAGEPORT", "send app=" + remoteAppId + " port=" + remotePortName + " {" + message + "}");
        }

        /// <summary>Gives a message to this program's listening port of that name ("NAME key=value").</summary>
        public static void Deliver(string command)
        {
            string text = command.Trim();
            int space = text.IndexOf(' ');
            string name = space < 0 ? text : text.Substring(0, space);
            var bundle = new Bundle();
            if (space > 0)
            {
                string pair = text.Substring(space + 1);
                int eq = pair.IndexOf('=');
                if (eq > 0) bundle.AddItem(pair.Substring(0, eq), pair.Substring(eq + 1));
            }
            List<MessagePort> ports;
            lock (listening) { ports = listening.FindAll(p => p.PortName == name); }
            if (ports.Count == 0) Log.Write("W", "MESSAGEPORT", "no local port " + name);
            foreach (var port in ports)
            {
                // Remote always has an empty app id and port name here, whereas on Tizen it
                // describes the port of the app that sent the message.
                port.MessageReceived?.Invoke(port, new MessageReceivedEventArgs { Message = bundle, Remote = new RemotePort("", "", false) });
            }
        }

        public void Dispose()
        {
            StopListening();
        }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public Bundle Message { get; set; }
        public RemotePort Remote { get; set; }
    }

    public class RemotePort
    {
        public RemotePort(string appId, string portName, bool trusted)
        {
            AppId = appId;
            PortName = portName;
            Trusted = trusted;
        }

        public string AppId { get; }
        public string PortName { get; }
        public bool Trusted { get; }
    }
}
