// Stand-in for the CoBA service library's package manager agent: every package's root folder is the program's own folder.
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public class PackageManagerAgent : Singleton<PackageManagerAgent>
    {
        public string Path(string packageId) => AppContext.BaseDirectory.TrimEnd('/');
    }
}
