// Stand-in for the view-plug-in framework's resource manager: the local file of an entity's image; the images of a
// run are local already, so the path is the one given.
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ResourceManager
    {
        private static ResourceManager instance;

        public static ResourceManager GetInstance() => instance ??= new ResourceManager();

        public void GetLocalPath(Entity entity, string focused, string unfocused, out string focusedPath, out string unfocusedPath)
        {
            focusedPath = focused;
            unfocusedPath = unfocused;
        }

        public void GetLocalPath(Entity entity, string url, out string path)
        {
            path = url;
        }
    }
}
