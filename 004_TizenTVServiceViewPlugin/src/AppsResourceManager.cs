/*
 * Builds absolute image and resource file paths by joining fixed directories with a
 * caller-supplied name, or by asking ResourceUtility for the 1080-size common resource.
 */
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    public class AppsResourceManager
    {
        public static string GetImagePath()
        {
            var ret = "/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/";
            return ret;
        }
        public static string GetImagePath(string partialPath)
        {
            // No separator is added, so partialPath should be relative: "a.png" gives the 1080
            // images directory plus "/a.png".
            var ret = "/opt/usr/apps/com.quavilor.tv.store/shared/images/1080/" + partialPath;
            return ret;
        }
        public static string GetCommonImagePath(string partialPath)
        {
            var ret = "/usr/share/resources/image/" + partialPath;
            return ret;
        }

        public static string GetCommonResourcePath(string name)
        {
            VPATLogger.Error("GetCommonResourcePath name = " + name);
            var resourcePath = "";
            // Resolves the name through ResourceUtility, fixed to the S_1080 size; both input and
            // result are logged.
            resourcePath = ResourceUtility.GetCommonResourcePath(name, ResourceUtility.ResourceSizes.S_1080);
            VPATLogger.Error("GetCommonResourcePath resourcePath = " + resourcePath);
            return resourcePath;
        }

    }
}
