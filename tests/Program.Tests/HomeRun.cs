using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text.Json;
using System.Threading;
using SQLite;
using Tizen.TV.Service.CoBA.BPI;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// Home programs (011, 025) share their device folders under /home/owner/apps_rw, so they run one at a time.
    /// </summary>
    [CollectionDefinition("Home", DisableParallelization = true)]
    public class HomeCollection
    {
    }

    /// <summary>
    /// A run of a CoBA home program with 005 loaded: its package folder emptied first (unless kept), its own IPC
    /// runtime folder, and the home shell's port (com.quavilor.tv.csfs, DGP_STUB) listened on in this process,
    /// recording each call that arrives. Entities() reads the view database file the run left.
    /// </summary>
    public sealed class HomeRun
    {
        public const string ShellSettings = "memory/eden/share_firstscreen_done=1\nmemory/volt/smarthub_reset_state=1";
        public ProgramRun Run { get; private set; }
        public List<JsonElement> Calls { get; } = new List<JsonElement>();
        public string Package { get; private set; }

        public static string Folder(string package) => "/home/owner/apps_rw/" + package + "/";

        /// <summary>A program's CoBA stub at that path, listened on in this process: each line the first caller sends is
        /// added to sent.</summary>
        public static Socket Stub(string path, List<string> sent)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var listener = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            listener.Bind(new UnixDomainSocketEndPoint(path));
            listener.Listen(4);
            new Thread(() =>
            {
                try
                {
                    using var reader = new StreamReader(new NetworkStream(listener.Accept(), true));
                    for (string line; (line = reader.ReadLine()) != null;) lock (sent) sent.Add(line);
                }
                catch (Exception) { }
            }) { IsBackground = true }.Start();
            return listener;
        }

        public static HomeRun Start(string part, string assembly, string package, string input, IDictionary<string, string> settings, bool keep = false, params string[] args)
        {
            var home = new HomeRun { Package = package };
            if (!keep && Directory.Exists(Folder(package))) Directory.Delete(Folder(package), true);
            return home.Launch(part, assembly, input, settings, args);
        }

        /// <summary>Another run of the program over what the runs before left.</summary>
        /// <param name="inputAfter">When given, the input is written once the log shows this text.</param>
        /// <param name="onLog">When given, called with each line of the log as it comes.</param>
        public HomeRun Restart(string part, string assembly, string input, IDictionary<string, string> settings, string inputAfter = null, Action<string> onLog = null) =>
            new HomeRun { Package = Package }.Launch(part, assembly, input, settings, new string[0], inputAfter, onLog);

        private HomeRun Launch(string part, string assembly, string input, IDictionary<string, string> settings, string[] args, string inputAfter = null, Action<string> onLog = null)
        {
            var home = this;
            string ipc = Path.Combine(Path.GetTempPath(), "coba-ipc-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            string port = Path.Combine(ipc, "com.quavilor.tv.csfs", "DGP_STUB");
            Directory.CreateDirectory(Path.GetDirectoryName(port));
            using var shell = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            shell.Bind(new UnixDomainSocketEndPoint(port));
            shell.Listen(4);
            var listener = new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        Socket client = shell.Accept();
                        new Thread(() =>
                        {
                            var stream = new NetworkStream(client, true);
                            using var reader = new StreamReader(stream);
                            var writer = new StreamWriter(stream) { AutoFlush = true };
                            string line;
                            while ((line = reader.ReadLine()) != null)
                            {
                                JsonElement call = JsonDocument.Parse(line).RootElement;
                                lock (home.Calls) home.Calls.Add(call);
                                // A synchronous call is answered with an empty bundle.
                                if (call.GetProperty("sync").GetBoolean()) writer.WriteLine("{\"reply\":" + call.GetProperty("id").GetInt64() + ",\"bundle\":{}}");
                            }
                        }) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true };
            listener.Start();
            var all = new Dictionary<string, string>();
            foreach (string line in ShellSettings.Split('\n')) all[line.Split('=')[0]] = line.Split('=')[1];
            foreach (var pair in settings ?? new Dictionary<string, string>()) all[pair.Key] = pair.Value;
            home.Run = ProgramRun.Start(part, assembly, args, input, all, inputAfter, environment: new Dictionary<string, string> { ["COBA_IPC_DIR"] = ipc }, onLog: onLog);
            Thread.Sleep(200);
            shell.Close();
            Directory.Delete(ipc, true);
            return home;
        }

        /// <summary>The calls that arrived at the home shell's port with that function name, in order.</summary>
        public List<JsonElement> CallsOf(string function)
        {
            lock (Calls) return Calls.Where(c => c.GetProperty("call").GetString() == function).ToList();
        }

        /// <summary>The entity rows of the view database file, by UID.</summary>
        public List<TableEntity> Entities()
        {
            using var db = new SQLiteConnection(Folder(Package) + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
            return db.Table<TableEntity>().OrderBy(e => e.UID).ToList();
        }

        /// <summary>The entity ids of the children of the row with that entity id, in their stored order.</summary>
        public List<string> Children(string entityId)
        {
            var rows = Entities();
            TableEntity parent = rows.First(e => e.entityID == entityId);
            return (parent.childEntityList ?? "").Split('_', StringSplitOptions.RemoveEmptyEntries)
                .Select(uid => rows.FirstOrDefault(e => e.UID == int.Parse(uid))?.entityID).ToList();
        }

        /// <summary>The UIJson of the elements of the row with that entity id.</summary>
        public List<string> Elements(string entityId)
        {
            using var db = new SQLiteConnection(Folder(Package) + "shared/trusted/sqlite.db", SQLiteOpenFlags.ReadOnly);
            int uid = db.Table<TableEntity>().First(e => e.entityID == entityId).UID;
            return db.Table<TableElement>().Where(e => e.entityUID == uid).ToList().Select(e => e.UIJson).ToList();
        }
    }
}
