// Local replacement of the home-screen content service, on 127.0.0.1:PORT (dotnet HomeContentServer.dll PORT).
// POST /homescreen/service/v1/content keeps the posted JSON and answers {"rsp":{"stat":"ok","data":LINK}};
// GET LINK gives the kept JSON back. It writes "listening" on standard output when ready.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace HomeContentServer
{
    public static class Program
    {
        private const string ContentPath = "/homescreen/service/v1/content";

        public static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + args[0] + "/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("listening " + prefix);
            var contents = new List<string>();
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                HttpListenerRequest request = context.Request;
                string path = request.Url.AbsolutePath;
                int status = 404;
                string body = "{\"rsp\":{\"stat\":\"fail\",\"err\":{\"code\":\"404\"}}}";
                if (request.HttpMethod == "POST" && path == ContentPath)
                {
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        contents.Add(reader.ReadToEnd());
                    }
                    status = 200;
                    body = "{\"rsp\":{\"stat\":\"ok\",\"data\":\"" + prefix.TrimEnd('/') + ContentPath + "/" + contents.Count + "\"}}";
                }
                else if (request.HttpMethod == "GET" && path.StartsWith(ContentPath + "/", StringComparison.Ordinal)
                    && int.TryParse(path.Substring(ContentPath.Length + 1), out int id) && id >= 1 && id <= contents.Count)
                {
                    status = 200;
                    body = contents[id - 1];
                }
                Console.WriteLine(request.HttpMethod + " " + request.Url.PathAndQuery + " " + status);
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.StatusCode = status;
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }
    }
}
