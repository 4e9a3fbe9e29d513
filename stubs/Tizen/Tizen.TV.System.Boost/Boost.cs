// Stand-in for the TV's CPU boost service: a boost request is written to the log.
namespace Tizen.TV.System.Boost
{
    public enum BoostTypeFramework
    {
        BoostTypeNone,
        BoostTypeOsp,
        CSFS,
        Csfs,
        Generic,
        COBA,
    }

    public enum BoostCsfsEvent
    {
        BoostCsfsEventNone,
        Rendering,
        LaunchRequest,
        KeyInput,
        CSFS_VIEWPLUGIN_ENTRANCE_LAUNCH_METHOD,
    }

    public struct BoostCsfsInfo
    {
        public BoostParent parent;
        public BoostCsfsEvent csfsEvent;
        public uint boostingTimeMs;
    }

    public enum BoostGenericEvent
    {
        ANY,
        KEEP,
        CLEAR,
    }

    public enum BoostCgorup
    {
        Top,
        Fg,
    }

    public enum BoostSchedLevel
    {
        Normal,
        Ultra,
    }

    public struct BoostGenericInfo
    {
        public BoostParent parent;
        public BoostGenericEvent genericEvent;
        public BoostCgorup group;
        public BoostSchedLevel sched;
        public uint boostingTimeMs;
    }

    public enum BoostKeyEvent
    {
        BoostKeyEventNone,
        BoostKeyEventMovement,
    }

    public struct BoostParent
    {
        public BoostTypeFramework frameworkType;
    }

    public struct BoostKeyInfo
    {
        public BoostParent parent;
        public BoostKeyEvent keyEvent;
    }

    public class Boost
    {
        public int BoostRequestByPid(int pid, out BoostGenericInfo info)
        {
            info = default;
            Log.Write("I", "BOOST", "boost pid " + pid);
            return 0;
        }

        public int BoostRequestByPid(int pid, out BoostCsfsInfo info)
        {
            info = default;
            Log.Write("I", "BOOST", "boost pid " + pid);
            return 0;
        }

        public int BoostRequestByAppId(string appId, int pid, ref BoostKeyInfo info)
        {
            Log.Write("I", "BOOST", "boost " + appId + " " + info.keyEvent);
            return 0;
        }

        public int BoostRequestByAppId(string appId, int pid, out BoostCsfsInfo info)
        {
            info = default;
            Log.Write("I", "BOOST", "boost " + appId + " " + info.csfsEvent);
            return 0;
        }
    }
}
