// Stand-in for the platform's application framework: the base of every program, with its run
// lifecycle driven by the stand-in host (see MainLoop).
using System;

namespace Tizen.Applications
{
    public abstract class Application : IDisposable
    {
        private static Application current;
        private DirectoryInfo directoryInfo;

        public static Application Current => current;

        public DirectoryInfo DirectoryInfo => directoryInfo ?? (directoryInfo = new DirectoryInfo());

        public ApplicationInfo ApplicationInfo => new ApplicationInfo(AppId);

        /// <summary>This program's version: its assembly's.</summary>
        /// <summary>The application's name: its app id.</summary>
        public string Name => AppId;

        public string Version => GetType().Assembly.GetName().Version?.ToString() ?? "";

        /// <summary>This program's application id: the one set by the program, else its assembly name.</summary>
        internal static string AppId => current?.GetType().Assembly.GetName().Name ?? "";

        protected Application()
        {
            current = this;
        }

        public virtual void Run(string[] args)
        {
            current = this;
        }

        /// <summary>Ends the run: the main loop stops after the work it is doing.</summary>
        public virtual void Exit()
        {
            Log.Write("I", "APPLICATION", "Exit");
            MainLoop.Quit();
        }

        public virtual void Dispose()
        {
        }
    }
}
