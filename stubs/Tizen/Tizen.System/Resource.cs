// Stand-in for the platform's CPU resource manager: registrations are written to the log.
using System;

namespace Tizen.System
{
    public class ResourcePidInfo
    {
        public int Pid { get; set; }
        public IntPtr Tid { get; set; }
        public int TidCount { get; set; }
    }

    /// <summary>
    /// Both calls only log and return 0; Tizen's versions pass the request to the platform's
    /// resource manager.
    /// </summary>
    public static class Resource
    {
        public static int ResourceRegisterCpuInheritanceDestination(string destination, ResourcePidInfo pidInfo)
        {
            Log.Write("D", "RESOURCE", "register cpu inheritance destination " + destination);
            return 0;
        }

        public static int ResourceUnregisterCpuInheritanceDestination(string destination)
        {
            Log.Write("D", "RESOURCE", "unregister cpu inheritance destination " + destination);
            return 0;
        }
    }
}
