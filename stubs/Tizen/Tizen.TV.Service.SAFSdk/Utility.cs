// Stand-in for the SAF SDK's utility holder: the JSON options its plug-ins serialize with.
using System.Text.Json;

namespace Tizen.TV.Service.SAFSdk
{
    public static class Utility
    {
        public static JsonSerializerOptions JsonSerializerOptions { get; } = new JsonSerializerOptions();
    }
}
