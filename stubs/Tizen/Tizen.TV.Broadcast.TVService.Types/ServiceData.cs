// Stand-in for the TV service's data of one service (channel): values by tag.
using System;
using System.Collections.Generic;

namespace Tizen.TV.Broadcast.TVService.Types
{
    public class ServiceData : IDisposable
    {
        private readonly Dictionary<ServiceDataTag, object> values = new Dictionary<ServiceDataTag, object>();

        public object Get(ServiceDataTag tag) => values.TryGetValue(tag, out var value) ? value : null;

        /// <summary>The channel's lock, kept under SERVICE_DATA_TAG_LOCKED; unset reads as unlocked.</summary>
        public LockedMode GetLockedMode() => Get(ServiceDataTag.SERVICE_DATA_TAG_LOCKED) is LockedMode mode ? mode : LockedMode.UNLOCKED;

        internal void Set(ServiceDataTag tag, object value) => values[tag] = value;

        public void Dispose()
        {
        }
    }
}
