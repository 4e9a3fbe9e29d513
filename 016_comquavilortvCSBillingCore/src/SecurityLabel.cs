using System.IO;

namespace com.quavilor.tv.CSBilling.Core
{
    /// <summary>
    /// The process's security label (the Cynara client id). A kernel without a security module
    /// answers no label; the client is then empty and Cynara still decides the check.
    /// </summary>
    internal static class SecurityLabel
    {
        internal static string Current
        {
            get
            {
                try
                {
                    return File.ReadAllText("/proc/self/attr/current");
                }
                catch (IOException)
                {
                    return "";
                }
            }
        }
    }
}
