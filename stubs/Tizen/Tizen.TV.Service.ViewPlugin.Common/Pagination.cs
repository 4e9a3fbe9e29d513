// Stand-in for the view-plug-in framework's pagination: a row of dots, one a step, the current one marked.
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class Pagination : Component
    {
        public Pagination()
        {
        }

        public Pagination(string preset)
        {
            Preset = preset;
        }

        public int TotalStep { get; set; }
        public int CurrentStep { get; set; }
        public UnitSize DotSize { get; set; }
    }
}
