// Stand-in for the platform's package manager: a package's version is the device store's
// "package/<id>/version".
namespace Tizen.Applications
{
    public static class PackageManager
    {
        public static PackageInformation GetPackage(string packageId) => new PackageInformation(packageId);
    }

    public enum PackageType
    {
        UNKNOWN,
        Tpk,
        Wgt,
    }

    public class PackageInformation
    {
        internal PackageInformation(string id)
        {
            Id = id;
        }

        public string Id { get; }
        public string Version => DeviceStore.GetString("package/" + Id + "/version");

        public string IconPath => DeviceStore.GetString("package/" + Id + "/icon");
        public string RootPath => DeviceStore.GetString("package/" + Id + "/root");
        public bool IsPreloaded => DeviceStore.GetBool("package/" + Id + "/preloaded");
        public bool IsRemovable => DeviceStore.GetBool("package/" + Id + "/removable");
        public int InstalledTime => DeviceStore.GetInt("package/" + Id + "/installed_time");
    }
}
