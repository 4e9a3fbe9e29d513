// Stand-in for the TV service's source control: switches the input source (and the service on it).
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public interface ISourceControl : IDisposable
    {
        int SetSource(Source source, string option);
        int SetSource(Source source, ulong serviceId, string option);
    }
}
