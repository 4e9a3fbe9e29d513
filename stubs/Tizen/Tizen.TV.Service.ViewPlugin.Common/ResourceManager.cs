// Stand-in for the view-plug-in framework's ResourceManager: gives the local path of an entity's image.
// Nothing is downloaded or resized here, so the path is the URL the entity gives.
// Stand-in for the view-plug-in framework's resource manager: the local file of an entity's image; the images of a
// run are local already, so the path is the one given.
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class ResourceManager
    {
        private static readonly ResourceManager instance = new ResourceManager();

        public static ResourceManager GetInstance() => instance;

        public void GetLocalPath(Entity entity, string url, out string localPath)
        {
            localPath = url;
        }

        public void GetLocalPath(Entity entity, string focusedUrl, string unfocusedUrl, out string focusedPath, out string unfocusedPath)
        {
            focusedPath = focusedUrl;
            unfocusedPath = unfocusedUrl;
        }

        public void GetResizedLocalPath(Entity entity, string focusedUrl, string unfocusedUrl, out string focusedPath, out string unfocusedPath, int height, int ppu)
        {
            focusedPath = focusedUrl;
            unfocusedPath = unfocusedUrl;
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
