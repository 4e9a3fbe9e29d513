/*
 * Records five millisecond marks on one Stopwatch that starts when the object is built, so every
 * mark is the time since construction. SendBootingInfo logs them all as one line, but only the
 * first time it runs.
 */
using System.Diagnostics;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The times of the home's start steps since the process started, logged once at the first pause.
    /// </summary>
    public class BootingKPI
    {
        private readonly Stopwatch clock = Stopwatch.StartNew();
        /// <summary>
        /// A mark that is never set stays 0 and is logged as 0.
        /// </summary>
        private long mainStart, mainEnd, createStart, createEnd, show;
        private bool sent = false;

        public void SetMainStart() => mainStart = clock.ElapsedMilliseconds;
        public void SetMainEnd() => mainEnd = clock.ElapsedMilliseconds;
        public void SetCreateStart() => createStart = clock.ElapsedMilliseconds;
        public void SetCreateEnd() => createEnd = clock.ElapsedMilliseconds;
        public void SetShow() => show = clock.ElapsedMilliseconds;

        public void SendBootingInfo()
        {
            // sent limits the log to a single line; every later call returns here.
            if (sent)
            {
                return;
            }
            sent = true;
            FSLogger.InfoC($"BootingKPI main={mainStart}-{mainEnd} create={createStart}-{createEnd} show={show}");
        }
    }
}
