// Stand-in for the TV service's resizable desktop window frame (flip products): a header and a footer
// around the window's content; the sizes are kept, nothing is drawn.
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.Common
{
    public class DesktopWindow : IBorderInterface, IDisposable
    {
        public bool KeepRatio { get; set; }
        public UnitSize MinimumUnitSize { get; set; }
        public Layout Header { get; set; }
        public Layout Footer { get; set; }

        /// <summary>Puts the header and the footer on the window.</summary>
        public void UpdateLayout()
        {
            if (Header != null && Header.GetParent() == null) Window.Instance.Add(Header);
            if (Footer != null && Footer.GetParent() == null) Window.Instance.Add(Footer);
        }

        public void Dispose()
        {
        }
    }
}
