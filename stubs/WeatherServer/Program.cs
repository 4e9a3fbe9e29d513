// Local replacement of the weather service, on 127.0.0.1:PORT (dotnet WeatherServer.dll PORT DATAFILE).
// GET /ciel/voice/v3/weather?...&sig=...&location_name=NAME answers, gzip-compressed, the member NAME of
// the JSON object in DATAFILE ("" is the TV's own place); a request without a signature or for a place
// the file does not have is answered 400. It writes "listening" on standard output when ready.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace WeatherServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + args[0] + "/";
            JsonObject places = JsonNode.Parse(File.ReadAllText(args[1])).AsObject();
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                string place = request.QueryString["location_name"] ?? "";
                int status = 400;
                string body = "{\"rsp\":{\"stat\":\"fail\",\"err\":{\"code\":\"400\",\"message\":\"unknown location\"}}}";
                if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/ciel/voice/v3/weather"
                    && !string.IsNullOrEmpty(request.QueryString["sig"]) && places.ContainsKey(place))
                {
                    status = 200;
                    body = places[place].ToJsonString();
                }
                Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " " + status);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.AddHeader("Content-Encoding", "gzip");
                using (var gzip = new GZipStream(context.Response.OutputStream, CompressionLevel.Fastest))
                {
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                context.Response.Close();
            }
        }
    }
}
