// Stand-in for the platform's package: its version is the device store's "package/<id>/version".
namespace Tizen.Applications
{
    public class Package
    {
        internal Package(string id)
        {
            Id = id;
        }

        public string Id { get; }
        public string Version => DeviceStore.GetString("package/" + Id + "/version");
    }
}
