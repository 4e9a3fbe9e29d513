using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The library the home gives the business plug-ins: timers on the UI loop.
    /// </summary>
    public class LibraryImpl : LibraryBase
    {
        public override CSTimer GetTimer(uint ms)
        {
            return new CSTimer(ms);
        }
    }
}
