// Stand-in for the service-provider metadata server: listens on 127.0.0.1 and answers from its
// catalogue (per country: "configuration" per build year, "regions", and "lineups", each lineup with
// the "zipcodes" it serves) as the request's path asks: /meta/v1/<country>/configuration/<year>,
// /meta/v1/<country>/regions, /meta/v1/<country>/lineups (all) and /meta/v1/<country>/lineups/<zip>
// (those serving that zip code; none: 404 with the error envelope {"rsp":{"stat":"fail","err":{…,"msg":"Data not found"}}}).
// An unknown country, year or path is 404. It keeps each request line.
// As a program: dotnet ProviderMetaServer.dll [catalogue.json] [port] prints its address and serves.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace ProviderMetaServer
{
    public sealed class ProviderMeta : IDisposable
    {
        private readonly TcpListener listener;
        private readonly JsonObject catalogue;
        private readonly List<string> requests = new List<string>();

        private ProviderMeta(string catalogueJson, int port)
        {
            catalogue = JsonNode.Parse(catalogueJson).AsObject();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Starts the server on a free port with the catalogue (JSON) it answers from.</summary>
        public static ProviderMeta Start(string catalogueJson, int port = 0) => new ProviderMeta(catalogueJson, port);

        /// <summary>The address to give the program ("http://127.0.0.1:PORT").</summary>
        public string Address => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>The request lines received so far, for example "GET /meta/v1/US/lineups/10001? HTTP/1.1".</summary>
        public List<string> Requests
        {
            get { lock (requests) { return new List<string>(requests); } }
        }

        private static void Main(string[] args)
        {
            string file = args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "catalogue.json");
            using var server = Start(File.ReadAllText(file), args.Length > 1 ? int.Parse(args[1]) : 0);
            Console.WriteLine(server.Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>The body for a path, or null when the catalogue has nothing there.</summary>
        private JsonNode Find(string path)
        {
            string[] parts = path.Trim('/').Split('/');
            if (parts.Length < 4 || parts[0] != "meta" || parts[1] != "v1" || !(catalogue[parts[2]] is JsonObject country)) return null;
            switch (parts[3])
            {
                case "configuration" when parts.Length == 5:
                    return country["configuration"]?[parts[4]];
                case "regions" when parts.Length == 4:
                    return country["regions"];
                case "lineups" when parts.Length == 4:
                    return country["lineups"] ?? new JsonArray();
                case "lineups" when parts.Length == 5:
                    var lineups = (country["lineups"] as JsonArray ?? new JsonArray())
                        .Where(l => (l["zipcodes"] as JsonArray)?.Any(z => z?.ToString() == parts[4]) == true).ToArray();
                    return lineups.Length > 0 ? new JsonArray(lineups.Select(l => l.DeepClone()).ToArray())
                        : JsonNode.Parse("{\"rsp\":{\"stat\":\"fail\",\"err\":{\"code\":\"404\",\"msg\":\"Data not found\"}}}");
            }
            return null;
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch (Exception) { return; }
                using (client)
                {
                    try { Answer(client.GetStream()); } catch (IOException) { }
                }
            }
        }

        private void Answer(NetworkStream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            string requestLine = reader.ReadLine() ?? "";
            string line;
            while (!string.IsNullOrEmpty(line = reader.ReadLine()))
            {
            }
            lock (requests)
            {
                requests.Add(requestLine);
            }
            string[] parts = requestLine.Split(' ');
            string path = parts.Length > 1 ? parts[1].Split('?')[0] : "";
            JsonNode found = parts[0] == "GET" ? Find(path) : null;
            byte[] body = Encoding.UTF8.GetBytes(found?.ToJsonString() ?? "{}");
            byte[] head = Encoding.ASCII.GetBytes((found != null && !(found is JsonObject error && error.ContainsKey("rsp")) ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
