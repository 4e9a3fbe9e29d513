// Stand-in for the CoBA service library's elapsed-time logger: logs how long its scope took.
using System;
using System.Diagnostics;

namespace Tizen.TV.Service.CoBA.Common
{
    public class CheckTime : IDisposable
    {
        private readonly string name;
        private readonly Stopwatch watch = Stopwatch.StartNew();

        public CheckTime(string name, string tag) : this(name + " " + tag)
        {
        }

        public CheckTime(string name, string function, string file, int line) : this(name)
        {
        }

        public CheckTime(string name = "", bool needLogging = false)
        {
            this.name = name;
        }

        /// <summary>Logs the time taken up to this step.</summary>
        public void Check(string step)
        {
            Log.Write("D", "CHECKTIME", name + " " + step + " " + watch.ElapsedMilliseconds + " ms");
        }

        public void Check() => Check("");

        public void Dispose()
        {
            Log.Write("D", "CHECKTIME", name + " " + watch.ElapsedMilliseconds + " ms");
        }
    }
}
