// Stand-in for the search servers: listens on 127.0.0.1 (a free port), answers a GET whose path
// starts with one of the given paths ("/search", "/autocomplete", "/recommend", "/domains") with
// the JSON given for it (the longest matching path wins), other requests with 404, and keeps each
// request line it got.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SearchServer
{
    public sealed class SearchServerHost : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<string, string> answers;
        private readonly List<string> requests = new List<string>();

        private SearchServerHost(Dictionary<string, string> answers)
        {
            this.answers = answers;
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public static SearchServerHost Start(Dictionary<string, string> answers) => new SearchServerHost(answers);

        /// <summary>The address to give the program, for example "http://127.0.0.1:40123".</summary>
        public string Url => "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port;

        /// <summary>The request lines received so far, for example "GET /search?keyword=news HTTP/1.1".</summary>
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
                new Thread(() =>
                {
                    using (client)
                    {
                        try { Answer(client.GetStream()); } catch (IOException) { }
                    }
                }) { IsBackground = true }.Start();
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
            string path = parts.Length > 1 ? parts[1] : "";
            string key = answers.Keys.Where(k => path.StartsWith(k, StringComparison.Ordinal)).OrderByDescending(k => k.Length).FirstOrDefault();
            byte[] body = Encoding.UTF8.GetBytes(key == null ? "{}" : answers[key]);
            string status = key == null ? "404 Not Found" : "200 OK";
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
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
