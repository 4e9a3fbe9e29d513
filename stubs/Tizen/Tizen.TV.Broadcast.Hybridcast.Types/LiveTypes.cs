// Stand-in for the hybrid broadcast live API's types.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public enum LiveContentActivity
    {
        WATCH,
        RECORD,
        LiveContentActivityHybridTv,
    }

    public class LiveProgramAttribute
    {
        public string ProgramId { get; set; } = "";
    }

    public class LiveChannelAttribute
    {
        public string ChannelNumber { get; set; }
        public string ChannelName { get; set; }
        public int Major { get; set; } = -1;
        public int Minor { get; set; } = -1;
    }
}
