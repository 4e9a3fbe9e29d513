// Stand-in for the CoBA custom IPC's stub: listens on the program's port (a local socket, see IpcWire) and
// creates the service type for each connection; each call runs the service's function on the main loop,
// and a synchronous call gets the function's bundle back. The input line "ipc PORT FUNCTION k=v…"
// delivers a call to this program's own stub on that port (sender "input", or APP for a word "@APP").
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC.Stub
{
    public class Stub : IDisposable
    {
        private static readonly List<Stub> listening = new List<Stub>();
        private readonly string port;
        private Type serviceType;
        private Socket socket;
        private ServiceBase inputService;

        public Stub(string port)
        {
            this.port = port;
            AddInputLine();
        }

        public void Listen(Type serviceType)
        {
            string path = IpcWire.PathOf(DB.PACKAGE_NAME, port);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Delete(path);
            socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            socket.Bind(new UnixDomainSocketEndPoint(path));
            socket.Listen(16);
            this.serviceType = serviceType;
            lock (listening) { listening.Add(this); }
            Log.Write("I", "IPC", "listen " + DB.PACKAGE_NAME + " port=" + port);
            Socket server = socket;
            new Thread(() => Accept(server)) { IsBackground = true }.Start();
        }

        public bool IsListening() => serviceType != null;

        public void Dispose()
        {
            lock (listening) { listening.Remove(this); }
            serviceType = null;
            socket?.Dispose();
            socket = null;
        }

        private void Accept(Socket server)
        {
            while (true)
            {
                Socket client;
                try { client = server.Accept(); }
                catch (Exception) { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        private void Serve(Socket client)
        {
            var service = (ServiceBase)Activator.CreateInstance(serviceType);
            MainLoop.Post(service.OnConnected);
            using var stream = new NetworkStream(client, true);
            var reader = new StreamReader(stream);
            var writer = new StreamWriter(stream) { AutoFlush = true };
            while (true)
            {
                string line;
                try { line = reader.ReadLine(); } catch (IOException) { line = null; }
                if (line == null) break;
                JsonElement call = JsonDocument.Parse(line).RootElement;
                Bundle bundle = IpcWire.ReadBundle(call);
                string function = call.GetProperty("call").GetString();
                string sender = call.GetProperty("sender").GetString();
                Bundle reply = null;
                var done = new ManualResetEventSlim();
                MainLoop.Post(() =>
                {
                    try { reply = Run(service, sender, function, bundle); }
                    finally { done.Set(); }
                });
                if (!call.GetProperty("sync").GetBoolean()) continue;
                done.Wait(5000);
                try { writer.WriteLine(IpcWire.Reply(call.GetProperty("id").GetInt64(), reply)); } catch (IOException) { break; }
            }
            MainLoop.Post(service.OnTerminate);
        }

        private Bundle Run(ServiceBase service, string sender, string function, Bundle bundle)
        {
            Log.Write("I", "IPC", "call " + port + " " + function + " from " + sender + " {" + bundle + "}");
            service.Sender = sender;
            try { return service.Invoke(function, bundle); }
            catch (Exception e)
            {
                Log.Write("E", "IPC", function + ": " + e.Message);
                return null;
            }
        }

        /// <summary>Adds the input line "ipc PORT FUNCTION k=v… [@SENDER]" (a call to this program's own stub).</summary>
        public static void AddInputLine()
        {
            MainLoop.AddCommand("ipc", line =>
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Stub stub = null;
                lock (listening) { stub = listening.Find(s => words.Length > 1 && s.port == words[0]); }
                if (stub?.serviceType == null)
                {
                    Log.Write("E", "IPC", "no stub listens on " + (words.Length > 0 ? words[0] : ""));
                    return;
                }
                var bundle = new Bundle();
                string sender = "input";
                for (int i = 2; i < words.Length; i++)
                {
                    if (words[i][0] == '@') sender = words[i].Substring(1);
                    int eq = words[i].IndexOf('=');
                    if (eq > 0) bundle.AddItem(words[i].Substring(0, eq), words[i].Substring(eq + 1));
                }
                stub.inputService ??= (ServiceBase)Activator.CreateInstance(stub.serviceType);
                stub.Run(stub.inputService, sender, words[1], bundle);
            });
        }
    }
}
