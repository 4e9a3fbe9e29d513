// Stand-in for the CoBA service library's elapsed-time logger: logs how long its scope took.
using System;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    public class CheckTime : IDisposable
    {
        private readonly string name;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public CheckTime(string name)
        {
            this.name = name;
        }

        public void Dispose()
        {
            Log.Write("D", "CHECKTIME", name + " " + watch.ElapsedMilliseconds + " ms");
        }
    }
}
