// Stand-in for the TV service's source control.
using System;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public interface ISourceControl : IDisposable
    {
        int GetCurrentSourceInfo(ref Source source);
    }
}
