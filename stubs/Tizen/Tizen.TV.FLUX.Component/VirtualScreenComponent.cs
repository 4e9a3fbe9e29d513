// Stand-in for the TV UI framework's virtual-screen component: a tile area that shows an app's virtual
// screen; nothing is drawn.
namespace Tizen.TV.FLUX.Component
{
    public class VirtualScreenComponent : Component
    {
        public VirtualScreenComponent(string preset, int virtualScreenId, string stateName, bool thumbnailVisible)
        {
            Preset = preset;
            VirtualScreenId = virtualScreenId;
            StateName = stateName;
            ThumbnailVisible = thumbnailVisible;
        }

        public int VirtualScreenId { get; }
        public string StateName { get; }
        public bool ManualScreenGeometryUpdate { get; set; }
        public bool ThumbnailVisible { get; set; }
    }
}
