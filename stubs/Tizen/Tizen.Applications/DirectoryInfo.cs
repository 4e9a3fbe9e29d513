// Stand-in for the platform's application folders: all point into the program's output folder.
using System;
using System.IO;

namespace Tizen.Applications
{
    public class DirectoryInfo
    {
        private static string Folder(string name)
        {
            return Path.Combine(AppContext.BaseDirectory, name) + Path.DirectorySeparatorChar;
        }

        public string Resource => Folder("res");
        public string Cache => Folder("cache");
    }
}
