// Stand-in for the platform's ApplicationInfo.
namespace Tizen.Applications
{
    public class ApplicationInfo : global::System.IDisposable
    {
        /// <summary>The app's package: the device store's "app/&lt;id&gt;/package", else the app id.</summary>
        public string PackageId => DeviceStore.Contains("app/" + ApplicationId + "/package") ? DeviceStore.GetString("app/" + ApplicationId + "/package") : ApplicationId;


        public ApplicationInfo(string applicationId)
        {
            ApplicationId = applicationId;
        }

        public string ApplicationId { get; }

        /// <summary>The app's name as the device store's "package/&lt;id&gt;/label" has it.</summary>
        public string Label => DeviceStore.GetString("package/" + ApplicationId + "/label");
        /// <summary>The package's metadata: device store "package/<id>/metadata/<key>" values are read when asked for.</summary>
        public global::System.Collections.Generic.IDictionary<string, string> Metadata
        {
            get
            {
                var data = new global::System.Collections.Generic.Dictionary<string, string>();
                foreach (string key in new[] { "http://quavilor.com/tv/metadata/search.format" })
                {
                    string store = "package/" + ApplicationId + "/metadata/" + key;
                    if (DeviceStore.Contains(store)) data[key] = DeviceStore.GetString(store);
                }
                return data;
            }
        }

        public string SharedResourcePath => DeviceStore.Contains("package/" + ApplicationId + "/version")
            ? global::System.IO.Path.Combine(global::System.AppContext.BaseDirectory, "shared", "res") + global::System.IO.Path.DirectorySeparatorChar
            : "";

        public void Dispose()
        {
        }
    }
}
