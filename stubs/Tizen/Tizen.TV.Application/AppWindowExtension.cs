// Stand-in for the TV application window extension: WindowAppeared is raised when the window of an app
// appears; no other app's window appears here.
using System;

namespace Tizen.TV.Application
{
    public class AppWindowEventArgs : EventArgs
    {
        public string ApplicationId { get; set; }
    }

    public static class AppWindowExtension
    {
        public static event EventHandler<AppWindowEventArgs> WindowAppeared;
    }
}
