// Stand-in for the TV service's channel (service) record: its id, channel number and program source id.
namespace Tizen.TV.Broadcast.TVService.Types
{
    public class ServiceInfo
    {
        public ulong ServiceId { get; set; }
        public int Major { get; set; }
        public int Minor { get; set; }
        public string ProgramSourceId { get; set; } = "";
    }
}
