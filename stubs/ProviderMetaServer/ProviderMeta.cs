// Stand-in for the service-provider metadata server: listens on 127.0.0.1 (a free port), answers a
// GET whose path (without the query) the test gave a body for with 200 and that JSON body, any other
// with 404, and keeps each request line it got.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace ProviderMetaServer
{
    public sealed class ProviderMeta : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, string> answers;
        private readonly List<string> requests = new List<string>();

        private ProviderMeta(Dictionary<string, string> answers)
        {
            this.answers = answers;
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>Starts the server with the body to give for each path, for example "/meta/v1/US/configuration/2024".</summary>
        public static ProviderMeta Start(Dictionary<string, string> answers) => new ProviderMeta(answers);

        /// <summary>The address to give the program ("http://127.0.0.1:PORT").</summary>
        public string Address => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>The request lines received so far, for example "GET /meta/v1/US/lineups/10001? HTTP/1.1".</summary>
        public List<string> Requests
        {
            get { lock (requests) { return new List<string>(requests); } }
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
            bool found = answers.TryGetValue(path, out string text);
            byte[] body = Encoding.UTF8.GetBytes(found ? text : "{}");
            byte[] head = Encoding.ASCII.GetBytes((found ? "HTTP/1.1 200 OK" : "HTTP/1.1 404 Not Found") + "\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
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
