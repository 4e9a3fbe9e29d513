// Stand-in for the TV service's data of one service (channel): values by tag.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.Types
{
    public class ServiceData : IDisposable
    {
        private readonly Dictionary<ServiceDataTag, object> values = new Dictionary<ServiceDataTag, object>();

        public object Get(ServiceDataTag tag) => values.TryGetValue(tag, out var value) ? value : null;

        internal void Set(ServiceDataTag tag, object value) => values[tag] = value;

        public void Dispose()
        {
        }
    }
}
