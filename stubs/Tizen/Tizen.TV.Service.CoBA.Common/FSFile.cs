// Stand-in for the CoBA service library's file helpers: the .NET file calls.
using System.IO;

namespace Tizen.TV.Service.CoBA.Common
{
    public static class FSFile
    {
        public static bool Exists(string path) => File.Exists(path);
    }

    public class FSStreamReader : StreamReader
    {
        public FSStreamReader(string path) : base(path)
        {
        }
    }

    public class FSStreamWriter : StreamWriter
    {
        public FSStreamWriter(string path) : base(path)
        {
        }
    }
}
