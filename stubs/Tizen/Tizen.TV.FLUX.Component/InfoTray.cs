// Stand-in for the TV UI framework's info tray: a row of small badge images; loads no image.
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    public class InfoTray : Component
    {
        public InfoTray(string preset)
        {
            Preset = preset;
        }

        /// <summary>A tray of badges of the given width.</summary>
        public InfoTray(int width, string preset) : this(preset)
        {
            UnitSizeWidth = width;
        }

        public List<string> ResourceUrlList { get; set; }

        internal override string TreeUrl => ResourceUrlList == null ? null : string.Join(",", ResourceUrlList);
    }
}
