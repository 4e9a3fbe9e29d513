// Stand-in for the CoBA core's universal-remote (MBR) manager: a channel key for a set-top box goes to the MBR stand-in.
namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public class MbrManager
    {
        /// <summary>Sends the channel number to the set-top box on that source.</summary>
        public void SendSTBChannelKey(Tizen.TV.Broadcast.TVService.Types.Source source, int major, int minor)
        {
            Tizen.TV.System.Mbr.Mbr.SendChannelNumberWithSourceType(major, minor, (int)source);
        }
    }
}
