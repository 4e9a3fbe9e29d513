// Stand-in for another device on the network (a PC, a phone) that talks to this program through the
// framework: a second Multi Control service and session of this process, driven by lines of
// standard input. "mcf peer connect" registers it and asks the first other Multi Control device
// for a connection over Wi-Fi; "mcf peer wait" registers it and accepts the connection another
// device asks for; "mcf peer send <text>" sends the text as a data message, "mcf peer input <hex
// bytes>" sends raw input, "mcf peer file <path> <info>" offers the file with that info and "mcf
// peer simple <text>" sends the text as a simple message (no session needed) to the device it
// talks to, else the first other Multi Control device. What reaches it goes to the log under MCF.
using System;
using System.Globalization;
using System.Text;
using Tizen.Applications;

namespace McfNative
{
    public static class Peer
    {
        private const int MultiControl = 7, ContextMultiControl = 1, NetworkWiFi = 1, MessageData = 0, MessageRawInput = 1;
        private static IntPtr service, session;
        private static string target;

        /// <summary>Takes the run's "mcf" input lines (called when the framework comes up).</summary>
        internal static void Listen() => MainLoop.AddCommand("mcf", OnLine);

        private static void OnLine(string line)
        {
            if (!line.StartsWith("peer ", StringComparison.Ordinal)) return;
            string command = line.Substring("peer ".Length);
            int space = command.IndexOf(' ');
            string verb = space < 0 ? command : command.Substring(0, space);
            string rest = space < 0 ? "" : command.Substring(space + 1);
            switch (verb)
            {
                case "connect": Start(true); break;
                case "wait": Start(false); break;
                case "send": Send(Encoding.UTF8.GetBytes(rest), MessageData); break;
                case "input": Send(Convert.FromHexString(rest.Replace(" ", "")), MessageRawInput); break;
                case "file": SendFile(rest); break;
                case "simple": SendSimple(Encoding.UTF8.GetBytes(rest)); break;
            }
        }

        private static void Start(bool connect)
        {
            Service.Create(MultiControl, out service);
            Service.Register(service, (h, result, d) =>
            {
                // Its Multi Control context makes it a device that the others' discovery finds.
                byte[] context = Encoding.UTF8.GetBytes("peer");
                Service.AddPersistentContext(service, ContextMultiControl, context, context.Length);
                Service.SetSimpleMessageReceivedCb(service, (from, data, len, u) => Host.Log("peer received simple " + Text(data, len)), IntPtr.Zero);
                Session.Open(service, out session);
                Session.SetPeerStatusChangedCb(session, (s, peer, status, u) => Host.Log("peer status " + peer + " " + Status(status)), IntPtr.Zero);
                Session.SetMessageReceivedCb(session, (s, peer, data, len, u) => Host.Log("peer received " + Text(data, (int)len)), IntPtr.Zero);
                Session.SetConnectionRequestReceivedCb(session, (s, peer, policy, u) =>
                {
                    target = peer;
                    Session.AcceptConnection(session, peer, policy);
                }, IntPtr.Zero);
                if (!connect) return;
                target = Other();
                if (target == null) return;
                SessionPolicy.Create(out IntPtr policy);
                SessionPolicy.SetNetworkType(policy, NetworkWiFi);
                Session.RequestConnection(session, target, policy);
                SessionPolicy.Destroy(policy);
            }, IntPtr.Zero);
        }

        private static string Other()
        {
            ServiceRec other;
            lock (Host.Sync) { other = Host.Services.Find(s => s.Handle != service && s.Type == MultiControl && s.Device != null); }
            if (other == null) Host.Log("peer: no Multi Control device found");
            return other?.Device.Address;
        }

        private static void SendSimple(byte[] data)
        {
            string to = service == IntPtr.Zero ? null : target ?? Other();
            if (to == null) return;
            SimpleMessage.Create(to, data, data.Length, out IntPtr message);
            Service.SendSimpleMessage(service, message, (h, result, u) => SimpleMessage.Destroy(message), IntPtr.Zero);
        }

        private static void Send(byte[] data, int type)
        {
            if (session == IntPtr.Zero || target == null) return;
            SessionMessage.Create(data, data.Length, out IntPtr message);
            SessionMessage.SetType(message, type);
            Session.SendMessage(session, target, message, (s, m, result, u) => SessionMessage.Destroy(m), IntPtr.Zero);
        }

        private static void SendFile(string pathAndInfo)
        {
            if (session == IntPtr.Zero || target == null) return;
            int space = pathAndInfo.IndexOf(' ');
            if (space < 0) return;
            byte[] info = Encoding.UTF8.GetBytes(pathAndInfo.Substring(space + 1));
            if (File.Create(pathAndInfo.Substring(0, space), info, info.Length, out IntPtr file) != Errors.None)
            {
                Host.Log("peer: no such file " + pathAndInfo.Substring(0, space));
                return;
            }
            Session.SendFile(session, target, file);
        }

        private static string Status(int status) =>
            status == SessionRec.PeerConnected ? "connected" : status == SessionRec.PeerConnecting ? "connecting" : "disconnected";

        /// <summary>JSON text as it is; other bytes in hex.</summary>
        private static string Text(IntPtr data, int len)
        {
            var bytes = new byte[len];
            if (len > 0) System.Runtime.InteropServices.Marshal.Copy(data, bytes, 0, len);
            return len > 0 && bytes[0] == (byte)'{' ? Encoding.UTF8.GetString(bytes).TrimEnd('\n', '\0') : Convert.ToHexString(bytes);
        }
    }
}
