// Stand-in for the TV service's input source type: the values are the platform's source numbers.
namespace Tizen.TV.Broadcast.TVService.Types
{
    public enum Source
    {
    }
}
