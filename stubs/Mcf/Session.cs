// Stand-in for the native framework's session: open and close, connection requests between the
// sessions of this process (accept, deny, busy), peer and session status, fail reasons, messages
// from one session to its connected peer, and file offers (file info, response, status).
using System;
using System.Collections.Generic;

namespace McfNative
{
    internal sealed class SessionRec
    {
        internal const int PeerConnected = 0, PeerConnecting = 1, PeerDisconnected = 2;
        internal const int Busy = 0, Idle = 1;
        internal const int ReasonNone = 0, ReasonDeviceNotFound = 5, ReasonPeerBusy = 9, ReasonPeerNoSession = 10, ReasonPeerReject = 12;

        internal IntPtr Handle;
        internal ServiceRec Service;
        internal readonly Dictionary<string, int> Peers = new Dictionary<string, int>();
        internal readonly Dictionary<string, PolicyRec> Pending = new Dictionary<string, PolicyRec>();
        internal int FailReason;
        internal int AppFailReason;
        internal int WiFiType;
        internal int Role = -1;

        internal Action<IntPtr, int, IntPtr> StatusChanged;
        internal Action<IntPtr, string, int, IntPtr> PeerStatusChanged;
        internal Action<IntPtr, string, IntPtr, IntPtr> ConnectionRequestReceived;
        internal Action<IntPtr, string, IntPtr, uint, IntPtr> MessageReceived;
        internal Action<IntPtr, IntPtr, IntPtr> FileInfoReceived;
        internal readonly Dictionary<string, IntPtr> UserData = new Dictionary<string, IntPtr>();

        internal string Address;

        internal IntPtr Data(string key)
        {
            lock (Host.Sync) { return UserData.TryGetValue(key, out IntPtr d) ? d : IntPtr.Zero; }
        }
    }

    public static class Session
    {
        private const int WiFiTypeAp = 0x01, WiFiTypeP2p = 0x04, WiFiTypeInfra = 0x20, NetworkTypeWiFiDirect = 2;
        private const int RoleSta = 0, RoleGroupOwner = 1, RoleGroupClient = 2;
        private const int ConfirmAccept = 0, ConfirmBusy = 2;

        private static SessionRec Rec(IntPtr h) => Host.Get<SessionRec>(h);

        internal static SessionRec ByAddress(string address) => Host.ServiceByAddress(address)?.Session;

        public static int Open(IntPtr service, out IntPtr session)
        {
            session = IntPtr.Zero;
            var s = Host.Get<ServiceRec>(service);
            if (s == null) return Errors.InvalidParameter;
            if (s.State != ServiceRec.Ready || s.Device == null) return Errors.InvalidOperation;
            if (s.Session != null) return Errors.NotSupported;
            var rec = new SessionRec { Service = s, Address = s.Device.Address };
            session = rec.Handle = Host.Add(rec);
            lock (Host.Sync) { s.Session = rec; }
            // A session that opens reports that it is idle (no peer yet).
            Host.Post(() => rec.StatusChanged?.Invoke(rec.Handle, SessionRec.Idle, rec.Data("status")));
            return Errors.None;
        }

        public static int Close(IntPtr session)
        {
            var s = Rec(session);
            if (s == null) return Errors.InvalidParameter;
            DisconnectAll(session);
            lock (Host.Sync) { if (s.Service.Session == s) s.Service.Session = null; }
            Host.Remove(session);
            return Errors.None;
        }

        private static int Set(IntPtr handle, string key, IntPtr userData, Action<SessionRec> set)
        {
            var s = Rec(handle);
            if (s == null) return Errors.InvalidParameter;
            lock (Host.Sync) { set(s); s.UserData[key] = userData; }
            return Errors.None;
        }

        public static int SetStatusChangedCb(IntPtr h, Action<IntPtr, int, IntPtr> cb, IntPtr d) => Set(h, "status", d, s => s.StatusChanged = cb);
        public static int UnsetStatusChangedCb(IntPtr h) => Set(h, "status", IntPtr.Zero, s => s.StatusChanged = null);
        public static int SetPeerStatusChangedCb(IntPtr h, Action<IntPtr, string, int, IntPtr> cb, IntPtr d) => Set(h, "peer", d, s => s.PeerStatusChanged = cb);
        public static int UnsetPeerStatusChangedCb(IntPtr h) => Set(h, "peer", IntPtr.Zero, s => s.PeerStatusChanged = null);
        public static int SetConnectionRequestReceivedCb(IntPtr h, Action<IntPtr, string, IntPtr, IntPtr> cb, IntPtr d) => Set(h, "request", d, s => s.ConnectionRequestReceived = cb);
        public static int UnsetConnectionRequestReceivedCb(IntPtr h) => Set(h, "request", IntPtr.Zero, s => s.ConnectionRequestReceived = null);
        public static int SetMessageReceivedCb(IntPtr h, Action<IntPtr, string, IntPtr, uint, IntPtr> cb, IntPtr d) => Set(h, "message", d, s => s.MessageReceived = cb);
        public static int UnsetMessageReceivedCb(IntPtr h) => Set(h, "message", IntPtr.Zero, s => s.MessageReceived = null);
        public static int SetFileInfoReceivedCb(IntPtr h, Action<IntPtr, IntPtr, IntPtr> cb, IntPtr d) => Set(h, "file", d, s => s.FileInfoReceived = cb);
        public static int UnsetFileInfoReceivedCb(IntPtr h) => Set(h, "file", IntPtr.Zero, s => s.FileInfoReceived = null);

        private static int Get(IntPtr h, Func<SessionRec, int> get, out int value)
        {
            var s = Rec(h);
            value = s == null ? 0 : get(s);
            return s == null ? Errors.InvalidParameter : Errors.None;
        }

        public static int GetFailReason(IntPtr h, out int reason) => Get(h, s => s.FailReason, out reason);
        public static int GetAppSpecificFailReason(IntPtr h, out int reason) => Get(h, s => s.AppFailReason, out reason);
        public static int GetConnectedWifiType(IntPtr h, out int type) => Get(h, s => s.WiFiType, out type);
        public static int GetNetworkRole(IntPtr h, out int role) => Get(h, s => s.Role, out role);

        /// <summary>The peers are sessions of this process, so a connected peer's address is this machine's.</summary>
        public static int GetPeerIp(IntPtr h, string peer, out IntPtr ip)
        {
            ip = IntPtr.Zero;
            var s = Rec(h);
            if (s == null) return Errors.InvalidParameter;
            lock (Host.Sync) { if (!s.Peers.TryGetValue(peer, out int st) || st != SessionRec.PeerConnected) return Errors.NoData; }
            ip = Memory.String("127.0.0.1");
            return Errors.None;
        }

        private static void PeerStatus(SessionRec s, string peer, int status)
        {
            bool busy = false, idle = false;
            lock (Host.Sync)
            {
                int before = CountConnected(s);
                if (status == SessionRec.PeerDisconnected) s.Peers.Remove(peer); else s.Peers[peer] = status;
                int after = CountConnected(s);
                busy = before == 0 && after > 0;
                idle = before > 0 && after == 0;
            }
            Host.Post(() =>
            {
                s.PeerStatusChanged?.Invoke(s.Handle, peer, status, s.Data("peer"));
                if (busy) s.StatusChanged?.Invoke(s.Handle, SessionRec.Busy, s.Data("status"));
                if (idle) s.StatusChanged?.Invoke(s.Handle, SessionRec.Idle, s.Data("status"));
            });
        }

        private static int CountConnected(SessionRec s)
        {
            int n = 0;
            foreach (int st in s.Peers.Values) if (st == SessionRec.PeerConnected) n++;
            return n;
        }

        private static void Fail(SessionRec s, string peer, int reason, int appReason)
        {
            lock (Host.Sync) { s.FailReason = reason; s.AppFailReason = appReason; }
            PeerStatus(s, peer, SessionRec.PeerDisconnected);
        }

        public static int RequestConnection(IntPtr h, string peer, IntPtr policy)
        {
            var s = Rec(h);
            var p = Host.Get<PolicyRec>(policy);
            if (s == null || p == null || string.IsNullOrEmpty(peer)) return Errors.InvalidParameter;
            lock (Host.Sync) { if (s.Peers.ContainsKey(peer)) return Errors.InvalidOperation; }
            Host.Log("request connection " + s.Address + " -> " + peer);
            PeerStatus(s, peer, SessionRec.PeerConnecting);
            var peerService = Host.ServiceByAddress(peer);
            var other = peerService?.Session;
            if (other == null)
            {
                Fail(s, peer, peerService == null ? SessionRec.ReasonDeviceNotFound : SessionRec.ReasonPeerNoSession, 0);
                return Errors.None;
            }
            // The receiver hears which interface the request needs, and whether it is already on it:
            // Wi-Fi Direct needs none in common, the access point needs the same one on both devices.
            PolicyRec copy = p.Copy();
            bool direct = p.NetworkType == NetworkTypeWiFiDirect;
            copy.RequiredWiFi = direct ? WiFiTypeP2p : WiFiTypeAp;
            copy.InterfaceConnected = direct || s.Service.Device?.Ap == peerService.Device.Ap;
            lock (Host.Sync) { other.Pending[s.Address] = copy; }
            Host.Post(() => Host.WithTemp(copy.Copy(), ph => other.ConnectionRequestReceived?.Invoke(other.Handle, s.Address, ph, other.Data("request"))));
            return Errors.None;
        }

        public static int ResponseConnection(IntPtr h, string peer, int confirm, IntPtr policy) =>
            confirm == ConfirmAccept ? AcceptConnection(h, peer, policy) : DenyConnection(h, peer, confirm, policy);

        public static int AcceptConnection(IntPtr h, string peer, IntPtr policy)
        {
            var s = Rec(h);
            if (s == null || Host.Get<PolicyRec>(policy) == null || string.IsNullOrEmpty(peer)) return Errors.InvalidParameter;
            PolicyRec requested;
            lock (Host.Sync)
            {
                if (!s.Pending.TryGetValue(peer, out requested)) return Errors.InvalidOperation;
                s.Pending.Remove(peer);
            }
            var requester = ByAddress(peer);
            if (requester == null) return Errors.InvalidOperation;
            Host.Log("accept connection " + s.Address + " <- " + peer);
            bool direct = requested.NetworkType == NetworkTypeWiFiDirect;
            lock (Host.Sync)
            {
                foreach (var side in new[] { s, requester })
                {
                    side.FailReason = SessionRec.ReasonNone;
                    side.AppFailReason = 0;
                    side.WiFiType = direct ? WiFiTypeP2p : WiFiTypeInfra;
                }
                requester.Role = direct ? RoleGroupOwner : RoleSta;
                s.Role = direct ? RoleGroupClient : RoleSta;
            }
            PeerStatus(s, peer, SessionRec.PeerConnected);
            PeerStatus(requester, s.Address, SessionRec.PeerConnected);
            return Errors.None;
        }

        /// <summary>Busy, or any other refusal; a code of 200..255 reaches the requester as its app-specific reason.</summary>
        public static int DenyConnection(IntPtr h, string peer, int confirm, IntPtr policy)
        {
            var s = Rec(h);
            if (s == null || Host.Get<PolicyRec>(policy) == null || string.IsNullOrEmpty(peer)) return Errors.InvalidParameter;
            lock (Host.Sync)
            {
                if (!s.Pending.Remove(peer)) return Errors.InvalidOperation;
            }
            Host.Log("deny connection " + s.Address + " <- " + peer + " " + confirm);
            var requester = ByAddress(peer);
            if (requester != null)
            {
                Fail(requester, s.Address, confirm == ConfirmBusy ? SessionRec.ReasonPeerBusy : SessionRec.ReasonPeerReject, confirm >= 200 && confirm <= 255 ? confirm : 0);
            }
            return Errors.None;
        }

        public static int Disconnect(IntPtr h, string peer)
        {
            var s = Rec(h);
            if (s == null || string.IsNullOrEmpty(peer)) return Errors.InvalidParameter;
            lock (Host.Sync) { if (!s.Peers.ContainsKey(peer)) return Errors.InvalidOperation; }
            Host.Log("disconnect " + s.Address + " - " + peer);
            Fail(s, peer, SessionRec.ReasonNone, 0);
            var other = ByAddress(peer);
            if (other != null)
            {
                bool linked;
                lock (Host.Sync)
                {
                    other.Pending.Remove(s.Address);
                    linked = other.Peers.ContainsKey(s.Address);
                }
                if (linked) Fail(other, s.Address, SessionRec.ReasonNone, 0);
            }
            return Errors.None;
        }

        public static int DisconnectAll(IntPtr h)
        {
            var s = Rec(h);
            if (s == null) return Errors.InvalidParameter;
            List<string> peers;
            lock (Host.Sync) { peers = new List<string>(s.Peers.Keys); }
            foreach (string peer in peers) Disconnect(h, peer);
            return Errors.None;
        }

        /// <summary>Carries the message to the connected peer's session; the sender's callback gets the result.</summary>
        public static int SendMessage(IntPtr h, string peer, IntPtr message, Action<IntPtr, IntPtr, int, IntPtr> callback, IntPtr userData)
        {
            var s = Rec(h);
            var m = Host.Get<MessageRec>(message);
            if (s == null || m == null || string.IsNullOrEmpty(peer)) return Errors.InvalidParameter;
            lock (Host.Sync) { if (!s.Peers.TryGetValue(peer, out int st) || st != SessionRec.PeerConnected) return Errors.InvalidOperation; }
            var other = ByAddress(peer);
            if (other == null) return Errors.InvalidOperation;
            byte[] data = m.Data;
            Host.Log("message " + s.Address + " -> " + peer + " " + data.Length + " bytes");
            Host.Post(() =>
            {
                IntPtr p = Memory.Bytes(data, out int len);
                try { other.MessageReceived?.Invoke(other.Handle, s.Address, p, (uint)len, other.Data("message")); }
                finally { Memory.Free(p); }
                callback(h, message, Errors.None, userData);
            });
            return Errors.None;
        }

        public static int SendFile(IntPtr h, string peer, IntPtr file) => File.Send(Rec(h), peer, file);

        public static int ResponseReceiveFile(IntPtr h, IntPtr file, int confirm, string path, IntPtr userData) => File.Respond(Rec(h), file, confirm, path);

        internal static bool IsConnected(SessionRec s, string peer)
        {
            lock (Host.Sync) { return s.Peers.TryGetValue(peer, out int st) && st == SessionRec.PeerConnected; }
        }
    }
}
