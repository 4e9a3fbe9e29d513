// Stand-in for the multi-brand remote (MBR) service: a channel sent to the set-top box is written to
// standard error.
namespace Tizen.TV.System.Mbr
{
    public static class Mbr
    {
        public static int SendChannelNumberWithSourceType(int major, int minor, int sourceType)
        {
            Log.Write("I", "MBR", "send channel major=" + major + " minor=" + minor + " source=" + sourceType);
            return 0;
        }
    }
}
