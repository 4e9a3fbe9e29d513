/*
 * Supplies the library base with timers, returning a new CSTimerImpl for each requested
 * millisecond interval.
 */
using System.Runtime.CompilerServices;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    public class LibraryImpl : LibraryBase
    {
        public override CSTimer GetTimer(uint ms)
        {
            return new CSTimerImpl(ms);
        }
    }
}
