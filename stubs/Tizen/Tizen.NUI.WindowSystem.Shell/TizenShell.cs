// Stand-in for the window system's shell connection.
using System;

namespace Tizen.NUI.WindowSystem.Shell
{
    public class TizenShell : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
