// Stand-in for the native framework's file transfer: a file offer (path, size, info, sequence)
// sent to a connected peer's session arrives there as file info; the peer's response saves a copy
// at the path it gives, and both sides hear the file's status through their status callbacks.
using System;
using System.Collections.Generic;
using System.IO;

namespace McfNative
{
    internal sealed class Transfer
    {
        internal string Path;
        internal byte[] Info;
        internal long Size;
        internal int Sequence = -1;
        internal SessionRec From;
        internal SessionRec To;
        internal bool Done;
        internal readonly List<Watch> Watches = new List<Watch>();

        internal sealed class Watch
        {
            internal IntPtr Session;
            internal IntPtr File;
            internal Action<IntPtr, IntPtr, int, double, IntPtr> Callback;
            internal IntPtr UserData;
        }
    }

    internal sealed class FileRef
    {
        internal Transfer Transfer;
    }

    public static class File
    {
        private const int Requesting = 1, Sending = 4, Canceled = 7, Success = 8, Failed = 9, Downloading = 11, Downloaded = 12;
        private static int sequence;

        private static Transfer Of(IntPtr file) => Host.Get<FileRef>(file)?.Transfer;

        public static int Create(string path, byte[] info, int len, out IntPtr file)
        {
            file = IntPtr.Zero;
            if (string.IsNullOrEmpty(path)) return Errors.InvalidParameter;
            if (!System.IO.File.Exists(path)) return Errors.IOError;
            var t = new Transfer { Path = path, Info = Objects.Copy(info, len), Size = new FileInfo(path).Length };
            file = Host.Add(new FileRef { Transfer = t });
            return Errors.None;
        }

        public static int Clone(IntPtr file, out IntPtr clone)
        {
            clone = IntPtr.Zero;
            var t = Of(file);
            if (t == null) return Errors.InvalidParameter;
            clone = Host.Add(new FileRef { Transfer = t });
            return Errors.None;
        }

        public static int Destroy(IntPtr file)
        {
            var t = Of(file);
            if (t == null) return Errors.InvalidParameter;
            lock (Host.Sync) { t.Watches.RemoveAll(w => w.File == file); }
            Host.Remove(file);
            return Errors.None;
        }

        public static int GetSequence(IntPtr file, out int seq)
        {
            var t = Of(file);
            seq = t?.Sequence ?? -1;
            return t == null ? Errors.InvalidParameter : Errors.None;
        }

        public static int GetSize(IntPtr file, out long size)
        {
            var t = Of(file);
            size = t?.Size ?? 0;
            return t == null ? Errors.InvalidParameter : Errors.None;
        }

        public static int GetInfo(IntPtr file, out IntPtr info, out int len)
        {
            info = IntPtr.Zero;
            len = 0;
            var t = Of(file);
            if (t == null) return Errors.InvalidParameter;
            info = Memory.Bytes(t.Info, out len);
            return Errors.None;
        }

        public static int SetFileStatusUpdatedCb(IntPtr session, IntPtr file, Action<IntPtr, IntPtr, int, double, IntPtr> callback, IntPtr userData)
        {
            var t = Of(file);
            if (t == null || Host.Get<SessionRec>(session) == null) return Errors.InvalidParameter;
            lock (Host.Sync)
            {
                t.Watches.RemoveAll(w => w.File == file);
                t.Watches.Add(new Transfer.Watch { Session = session, File = file, Callback = callback, UserData = userData });
            }
            return Errors.None;
        }

        public static int UnsetFileStatusUpdatedCb(IntPtr session, IntPtr file)
        {
            var t = Of(file);
            if (t == null) return Errors.InvalidParameter;
            lock (Host.Sync) { t.Watches.RemoveAll(w => w.File == file); }
            return Errors.None;
        }

        public static int CancelFile(IntPtr session, IntPtr file)
        {
            var t = Of(file);
            if (t == null || Host.Get<SessionRec>(session) == null) return Errors.InvalidParameter;
            if (t.Done) return Errors.InvalidOperation;
            t.Done = true;
            Host.Log("file canceled " + t.Path);
            Status(t, t.From, Canceled, 0);
            Status(t, t.To, Canceled, 0);
            return Errors.None;
        }

        internal static int Send(SessionRec s, string peer, IntPtr file)
        {
            var t = Of(file);
            if (s == null || t == null || string.IsNullOrEmpty(peer)) return Errors.InvalidParameter;
            if (t.From != null) return Errors.InvalidOperation;
            var other = Session.ByAddress(peer);
            if (other == null || !Session.IsConnected(s, peer)) return Errors.InvalidOperation;
            lock (Host.Sync)
            {
                t.From = s;
                t.To = other;
                t.Sequence = ++sequence;
            }
            Host.Log("file offer " + s.Address + " -> " + peer + " " + t.Path);
            Status(t, s, Requesting, 0);
            Host.Post(() => Host.WithTemp(new FileRef { Transfer = t }, fh => other.FileInfoReceived?.Invoke(other.Handle, fh, other.Data("file"))));
            return Errors.None;
        }

        /// <summary>Saves a copy of the offered file at the path. The confirm value asks for the platform's
        /// own confirmation first (Yes) or not (No); the stand-in shows none, so both receive.
        /// A receiver refuses an offer with CancelFile.</summary>
        internal static int Respond(SessionRec s, IntPtr file, int confirm, string path)
        {
            var t = Of(file);
            if (s == null || t == null || string.IsNullOrEmpty(path)) return Errors.InvalidParameter;
            if (t.To != s || t.Done) return Errors.InvalidOperation;
            t.Done = true;
            Status(t, t.From, Sending, 0);
            Status(t, s, Downloading, 0);
            Host.Post(() =>
            {
                try
                {
                    string dir = System.IO.Path.GetDirectoryName(path);
                    if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                    System.IO.File.Copy(t.Path, path, true);
                    Host.Log("file received " + s.Address + " " + path);
                    Status(t, s, Downloaded, 100);
                    Status(t, t.From, Success, 100);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    Status(t, s, Failed, 0);
                    Status(t, t.From, Failed, 0);
                }
            });
            return Errors.None;
        }

        private static void Status(Transfer t, SessionRec side, int status, double progress)
        {
            if (side == null) return;
            Host.Post(() =>
            {
                List<Transfer.Watch> watches;
                lock (Host.Sync) { watches = t.Watches.FindAll(w => w.Session == side.Handle); }
                foreach (var w in watches) w.Callback(w.Session, w.File, status, progress, w.UserData);
            });
        }
    }
}
