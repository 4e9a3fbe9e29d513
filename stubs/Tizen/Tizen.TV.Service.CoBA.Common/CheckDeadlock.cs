// Stand-in for the CoBA service library's deadlock watch over a scope: nothing to watch here.
using System;

namespace Tizen.TV.Service.CoBA.Common
{
    public class CheckDeadlock : IDisposable
    {
        public CheckDeadlock(string name)
        {
        }

        public CheckDeadlock(string name, string function)
        {
        }

        public CheckDeadlock(string name, string function, string file, int line)
        {
        }

        public void Dispose()
        {
        }
    }
}
