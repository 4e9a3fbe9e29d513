// Stand-in for the CoBA custom IPC's proxy to another app's port: it connects (see IpcWire) as soon as that
// app's stub listens, raising Connected (and Disconnected when the stub goes); each request is written to
// standard error and sent; SendSync waits up to 5 s for the stub's reply.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Proxy
{
    public class Proxy : IDisposable
    {
        private readonly string appId;
        private readonly string port;
        private readonly ConcurrentDictionary<long, TaskCompletionSource<Bundle>> waiting = new ConcurrentDictionary<long, TaskCompletionSource<Bundle>>();
        private StreamWriter writer;
        private Socket socket;
        private long lastId;
        private volatile bool disposed;

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler Rejected;

        public Proxy(string appId, string port)
        {
            this.appId = appId;
            this.port = port;
        }

        public void Connect()
        {
            Console.Error.WriteLine("IPC connect: " + appId + " port=" + port);
            new Thread(ConnectAndRead) { IsBackground = true }.Start();
        }

        private void ConnectAndRead()
        {
            string path = IpcWire.PathOf(appId, port);
            Socket connected = null;
            while (!disposed && (connected = IpcWire.TryConnect(path)) == null) Thread.Sleep(200);
            if (connected == null) return;
            var stream = new NetworkStream(connected, true);
            socket = connected;
            writer = new StreamWriter(stream) { AutoFlush = true };
            Connected?.Invoke(this, EventArgs.Empty);
            var reader = new StreamReader(stream);
            while (true)
            {
                string line;
                try { line = reader.ReadLine(); } catch (Exception) { line = null; }
                if (line == null) break;
                JsonElement reply = JsonDocument.Parse(line).RootElement;
                if (waiting.TryRemove(reply.GetProperty("reply").GetInt64(), out var pending)) pending.TrySetResult(IpcWire.ReadBundle(reply));
            }
            writer = null;
            if (!disposed) Disconnected?.Invoke(this, EventArgs.Empty);
        }

        private void Write(string line)
        {
            StreamWriter to = writer ?? throw new InvalidOperationException("not connected: " + appId + " port=" + port);
            lock (to) { to.WriteLine(line); }
        }

        public void SendAsync(string function, Bundle bundle)
        {
            Console.Error.WriteLine("IPC send: " + appId + " port=" + port + " function=" + function + " " + bundle);
            Write(IpcWire.Call(Interlocked.Increment(ref lastId), function, DB.PACKAGE_NAME, false, bundle));
        }

        /// <summary>The stub's reply; throws when it does not come within 5 s.</summary>
        public Bundle SendSync(string function, Bundle bundle)
        {
            Console.Error.WriteLine("IPC send: " + appId + " port=" + port + " function=" + function + " " + bundle);
            long id = Interlocked.Increment(ref lastId);
            var pending = new TaskCompletionSource<Bundle>();
            waiting[id] = pending;
            Write(IpcWire.Call(id, function, DB.PACKAGE_NAME, true, bundle));
            if (!pending.Task.Wait(5000)) throw new TimeoutException(function + ": no reply from " + appId);
            return pending.Task.Result;
        }

        public void Dispose()
        {
            disposed = true;
            socket?.Dispose();
        }
    }
}
