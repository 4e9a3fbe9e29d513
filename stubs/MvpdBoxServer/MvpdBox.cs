// Stand-in for a set-top box's local tuning service: listens on 127.0.0.1 (port 4000 by default),
// answers every request with 200 and an empty JSON object, and keeps each request line it got.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace MvpdBoxServer
{
    public sealed class MvpdBox : IDisposable
    {
        private readonly TcpListener listener;
        private readonly List<string> requests = new List<string>();
        private readonly Thread thread;

        private MvpdBox(int port)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public static MvpdBox Start(int port = 4000) => new MvpdBox(port);

        /// <summary>The request lines received so far, for example "GET /api/v1/dish/tune/7 HTTP/1.1".</summary>
        public List<string> Requests
        {
            get { lock (requests) { return new List<string>(requests); } }
        }

        /// <summary>Waits up to the given time for a request whose line contains the text.</summary>
        public bool WaitFor(string text, int milliseconds)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            lock (requests)
            {
                while (!requests.Exists(r => r.Contains(text)))
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero) return false;
                    Monitor.Wait(requests, left);
                }
                return true;
            }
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
            Console.Error.WriteLine("I/MVPDBOX: " + requestLine);
            byte[] body = Encoding.ASCII.GetBytes("{}");
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(head, 0, head.Length);
            stream.Write(body, 0, body.Length);
            stream.Flush();
            lock (requests)
            {
                requests.Add(requestLine);
                Monitor.PulseAll(requests);
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
