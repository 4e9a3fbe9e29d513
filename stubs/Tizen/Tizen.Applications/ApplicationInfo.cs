// Stand-in for the platform's ApplicationInfo.
namespace Tizen.Applications
{
    public class ApplicationInfo
    {
        public ApplicationInfo(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        /// <summary>The package's metadata: device store "package/<id>/metadata/<key>" values are read when asked for.</summary>
        public System.Collections.Generic.IDictionary<string, string> Metadata
        {
            get
            {
                var data = new System.Collections.Generic.Dictionary<string, string>();
                foreach (string key in new[] { "http://quavilor.com/tv/metadata/search.format" })
                {
                    string store = "package/" + ApplicationId + "/metadata/" + key;
                    if (DeviceStore.Contains(store)) data[key] = DeviceStore.GetString(store);
                }
                return data;
            }
        }

        public string SharedResourcePath => DeviceStore.Contains("package/" + ApplicationId + "/version")
            ? System.IO.Path.Combine(System.AppContext.BaseDirectory, "shared", "res") + System.IO.Path.DirectorySeparatorChar
            : "";

        public void Dispose()
        {
        }
    }
}
