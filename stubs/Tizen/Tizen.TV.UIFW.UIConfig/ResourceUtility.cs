// Stand-in for the UI configuration's resource lookup: a file of another package's shared resources.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class ResourceUtility
    {
        public enum ResourceSizes
        {
            SMALL,
            eSIZE_1920x1080,
            MEDIUM,
            LARGE,
            ImagePath1K,
            L,
            S_1080,
        }

        /// <summary>The path of a common platform icon of that size.</summary>
        public static string GetCommonResourcePath(string name, ResourceSizes size)
        {
            return "/usr/share/resources/common/" + size.ToString().ToLowerInvariant() + "/" + name + ".png";
        }

        /// <summary>A 4K (high-dimension) screen when the device store says "systeminfo/high_dimension=true".</summary>
        public static bool IsHighDimension => DeviceStore.GetBool("systeminfo/high_dimension");

        /// <summary>Resources are looked up for the FLUX framework.</summary>
        public static bool IsFlux { get; set; }

        public static string GetResourcePath(string packageId, string fileName)
        {
            return "/usr/apps/" + packageId + "/shared/res/" + fileName;
        }
    }
}
