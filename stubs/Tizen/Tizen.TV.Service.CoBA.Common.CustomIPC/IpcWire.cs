// Stand-in for the CoBA custom IPC's transport: one local (Unix domain) socket a program's port, at
// <runtime folder>/<app id>/<port>; the runtime folder is $COBA_IPC_DIR, else /tmp/coba-ipc. A call or
// a reply is one line of JSON: {"id","call","sender","sync","bundle"} / {"reply","bundle"}; a bundle's
// string items are strings, byte items {"base64":…}, string lists arrays.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text.Json;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common.CustomIPC
{
    internal static class IpcWire
    {
        public static string PathOf(string appId, string port)
        {
            string dir = Environment.GetEnvironmentVariable("COBA_IPC_DIR");
            return Path.Combine(string.IsNullOrEmpty(dir) ? "/tmp/coba-ipc" : dir, appId ?? "", port ?? "");
        }

        /// <summary>A connected socket to the port's file; null while nobody listens there.</summary>
        public static Socket TryConnect(string path)
        {
            if (!File.Exists(path)) return null;
            var socket = new Socket(AddressFamily.Unix, SocketType.Stream, ProtocolType.Unspecified);
            try
            {
                socket.Connect(new UnixDomainSocketEndPoint(path));
                return socket;
            }
            catch (SocketException)
            {
                socket.Dispose();
                return null;
            }
        }

        public static string Call(long id, string function, string sender, bool sync, Bundle bundle)
        {
            return Write(w =>
            {
                w.WriteNumber("id", id);
                w.WriteString("call", function);
                w.WriteString("sender", sender);
                w.WriteBoolean("sync", sync);
                WriteBundle(w, bundle);
            });
        }

        public static string Reply(long id, Bundle bundle) => Write(w => { w.WriteNumber("reply", id); WriteBundle(w, bundle); });

        private static string Write(Action<Utf8JsonWriter> body)
        {
            using var stream = new MemoryStream();
            using (var w = new Utf8JsonWriter(stream))
            {
                w.WriteStartObject();
                body(w);
                w.WriteEndObject();
            }
            return global::System.Text.Encoding.UTF8.GetString(stream.ToArray());
        }

        private static void WriteBundle(Utf8JsonWriter w, Bundle bundle)
        {
            w.WriteStartObject("bundle");
            foreach (string key in bundle?.Keys ?? new string[0])
            {
                object value = bundle.GetItem(key);
                if (value is byte[] bytes)
                {
                    w.WriteStartObject(key);
                    w.WriteBase64String("base64", bytes);
                    w.WriteEndObject();
                }
                else if (value is IEnumerable<string> list && !(value is string))
                {
                    w.WriteStartArray(key);
                    foreach (string item in list) w.WriteStringValue(item);
                    w.WriteEndArray();
                }
                else w.WriteString(key, value as string);
            }
            w.WriteEndObject();
        }

        public static Bundle ReadBundle(JsonElement message)
        {
            var bundle = new Bundle();
            if (!message.TryGetProperty("bundle", out JsonElement items)) return bundle;
            foreach (JsonProperty item in items.EnumerateObject())
            {
                if (item.Value.ValueKind == JsonValueKind.Object) bundle.AddItem(item.Name, item.Value.GetProperty("base64").GetBytesFromBase64());
                else if (item.Value.ValueKind == JsonValueKind.Array)
                {
                    var list = new List<string>();
                    foreach (JsonElement value in item.Value.EnumerateArray()) list.Add(value.GetString());
                    bundle.AddItem(item.Name, list);
                }
                else bundle.AddItem(item.Name, item.Value.GetString());
            }
            return bundle;
        }
    }
}
