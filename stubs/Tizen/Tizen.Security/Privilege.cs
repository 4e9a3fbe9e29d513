// Stand-in for the platform's privilege information: a privilege's display name is its own name.
using Tizen.Applications;

namespace Tizen.Security
{
    public static class Privilege
    {
        public static string GetDisplayName(string apiVersion, string privilege, PackageType packageType)
        {
            return privilege;
        }
    }
}
