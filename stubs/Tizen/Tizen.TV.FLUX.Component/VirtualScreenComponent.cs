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
        public bool RoundCornerEnabled { get; set; }
        public UnitCornerRadiusSizeTypes UnitCornerRadiusSizeType { get; set; }
        /// <summary>No layout runs here, so the drawn size is the size set and the scale is one.</summary>
        public Tizen.NUI.Size CurrentSize => new Tizen.NUI.Size(Size2D.Width, Size2D.Height);
        public Tizen.NUI.Vector3 WorldScale => new Tizen.NUI.Vector3(1, 1, 1);

        public void LowerBelow(Tizen.NUI.BaseComponents.View sibling)
        {
        }
    }
}
