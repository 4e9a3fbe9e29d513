// Stand-in for the TV service's desktop window header: an information area for an icon and a title.
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Common
{
    public class WindowHeader : Layout
    {
        public WindowHeader(string preset) : base(LayoutTypes.LinearHorizontal)
        {
            Preset = preset;
            InformationArea = new Layout(LayoutTypes.LinearHorizontal) { Name = "InformationArea" };
            Add(InformationArea);
        }

        public int UnitHeight { get; set; }

        public Layout InformationArea { get; }
    }
}
