/*
 * Pairs the DBBPIType to notify with the parent entity it applies to.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.ViewDB
{
    internal class DBBPIEventHandleResult
    {
        public DBBPIType NotifyType { get; set; }
        public ImplEntity ParentEntity { get; set; }

        public DBBPIEventHandleResult(DBBPIType type, ImplEntity parent)
        {
            NotifyType = type;
            ParentEntity = parent;
        }
    }
}
