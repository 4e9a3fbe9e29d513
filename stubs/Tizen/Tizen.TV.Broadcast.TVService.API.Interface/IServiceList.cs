// Stand-in for the TV service's channel list: the scanned services.
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Interface
{
    public interface IServiceList
    {
        int GetServiceList(out List<ServiceInfo> services);
    }
}
