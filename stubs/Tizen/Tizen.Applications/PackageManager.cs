// Stand-in for the platform's package manager: a package's version is the device store's
// "package/<id>/version".
namespace Tizen.Applications
{
    public static class PackageManager
    {
        public static PackageInformation GetPackage(string packageId) => new PackageInformation(packageId);
    }

    public class PackageInformation : Package
    {
        internal PackageInformation(string id) : base(id)
        {
        }
    }
}
