/*
 * Per-instance Mcf state: service and session start as null, and the device ID starts as "EMPTY".
 */
using Quavilor.Tizen.Mcf;

namespace MultiControlApp.MCF
{
    internal class McfAgentStatic
    {
        //Mcf
        public Service McfService = null;
        public Session McfSession = null;
        public string MyDeviceID = "EMPTY";
        public readonly object sendLock = new object();
    }
}
