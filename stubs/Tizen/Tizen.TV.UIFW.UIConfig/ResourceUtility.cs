// Stand-in for the UI configuration's resource lookup: a file of another package's shared resources.
namespace Tizen.TV.UIFW.UIConfig
{
    public static class ResourceUtility
    {
        public static string GetResourcePath(string packageId, string fileName)
        {
            return "/usr/apps/" + packageId + "/shared/res/" + fileName;
        }
    }
}
