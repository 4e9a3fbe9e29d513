// Stand-in for the UI configuration's resource lookup: a file of another package's shared resources.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class ResourceUtility
    {
        /// <summary>A 4K (high-dimension) screen when the device store says "systeminfo/high_dimension=true".</summary>
        public static bool IsHighDimension => DeviceStore.GetBool("systeminfo/high_dimension");

        public enum ResourceSizes
        {
            ImagePath1K,
            ImagePath4K,
        }

        /// <summary>A common (framework) image's path for a screen size.</summary>
        public static string GetCommonResourcePath(string name, ResourceSizes size)
        {
            return "/usr/share/fluxui/res/" + (size == ResourceSizes.ImagePath4K ? "4k/" : "1k/") + name + ".png";
        }

        public static string GetResourcePath(string packageId, string fileName)
        {
            return "/usr/apps/" + packageId + "/shared/res/" + fileName;
        }
    }
}
