// Stand-in for the CoBA service library's server request: the server's address is the device store's
// "coba/server" (for example http://127.0.0.1:8080); the request goes there with the API path and the
// parameters as the query. With no server set, it fails as with no network.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    public enum RequestMethodType
    {
        Get,
        Post,
    }

    public class RequestDataPackage
    {
        public string API { get; set; }
        public SortedDictionary<string, string> Parameter { get; set; }
    }

    public class HttpRequest
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public async Task<string> RequestData(RequestDataPackage data, RequestMethodType method, string path)
        {
            string server = DeviceStore.GetString("coba/server");
            if (string.IsNullOrEmpty(server)) throw new HttpRequestException("no server");
            string query = data?.Parameter == null ? "" : "?" + string.Join("&", data.Parameter.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
            string url = server.TrimEnd('/') + path + query;
            Tizen.Applications.MainLoop.BeginWork();
            try
            {
                using (var request = new HttpRequestMessage(method == RequestMethodType.Post ? HttpMethod.Post : HttpMethod.Get, url))
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    response.EnsureSuccessStatusCode();
                    return await response.Content.ReadAsStringAsync();
                }
            }
            finally
            {
                Tizen.Applications.MainLoop.EndWork();
            }
        }
    }
}
