/*
 * Bundles a DBBPIType with the parent entity and the entity it concerns, plus a settable slot for
 * the handling result.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class DBBPIEvent
    {
        public DBBPIEvent(DBBPIType type, ImplEntity parentEntity, ImplEntity entity)
        {
            Type = type; ParentEntity = parentEntity; Entity = entity;
        }
        public DBBPIType Type { get; set; }
        public ImplEntity ParentEntity { get; set; }
        public ImplEntity Entity { get; set; }
        public DBBPIEventHandleResult result { get; set; }
    }
}
