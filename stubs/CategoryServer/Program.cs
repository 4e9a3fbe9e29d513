// Local replacement of the home's category server, on 127.0.0.1:PORT (dotnet CategoryServer.dll PORT DATAFILE).
// DATAFILE holds the catalogue: {"categories":[{"id":"d/media.category","countries":["KR",…],"models":[…]},…]}
// (an empty or missing list matches every value). GET /home/v1/categories/firstscreen/cachekey?countrycode=C&
// modelid=M&firmcode=…&resolution=…&timestamp=… answers {"categories":[{"id":…},…]}: the catalogue's
// categories for that country and model, in its order; a request without modelid or timestamp is answered
// 400, another path 404. It writes "listening" on standard output when ready.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace CategoryServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + args[0] + "/";
            JsonArray catalogue = JsonNode.Parse(File.ReadAllText(args[1]))["categories"].AsArray();
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                int status = 404;
                string body = "{\"error\":\"not found\"}";
                if (request.HttpMethod == "GET" && request.Url.AbsolutePath == "/home/v1/categories/firstscreen/cachekey")
                {
                    string model = request.QueryString["modelid"];
                    string country = request.QueryString["countrycode"] ?? "";
                    if (string.IsNullOrEmpty(model) || string.IsNullOrEmpty(request.QueryString["timestamp"]))
                    {
                        status = 400;
                        body = "{\"error\":\"modelid and timestamp are required\"}";
                    }
                    else
                    {
                        var found = new JsonArray();
                        foreach (JsonNode category in catalogue.Where(c => Matches(c["countries"], country) && Matches(c["models"], model)))
                        {
                            found.Add(new JsonObject { ["id"] = category["id"].GetValue<string>() });
                        }
                        status = 200;
                        body = new JsonObject { ["categories"] = found }.ToJsonString();
                    }
                }
                Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " " + status);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private static bool Matches(JsonNode list, string value)
        {
            var values = list?.AsArray().Select(v => v.GetValue<string>()).ToList();
            return values == null || values.Count == 0 || values.Contains(value);
        }
    }
}
