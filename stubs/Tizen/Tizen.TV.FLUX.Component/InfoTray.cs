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

        public List<string> ResourceUrlList { get; set; }
    }
}
