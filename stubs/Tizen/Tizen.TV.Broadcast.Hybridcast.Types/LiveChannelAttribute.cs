// Stand-in for the hybrid broadcast live channel attributes: the channel number.
namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public class LiveChannelAttribute
    {
        public int Major { get; set; }
        public int Minor { get; set; }
    }
}
