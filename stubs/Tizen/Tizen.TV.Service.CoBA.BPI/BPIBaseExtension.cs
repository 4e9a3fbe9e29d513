// Stand-in for the CoBA business-plug-in interface's extension calls of a view database implementation.
using System.Collections.Generic;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.BPI
{
    public abstract class BPIBaseExtension
    {
        public delegate void InvokeReplyCallback(string command, Dictionary<string, string> values);
        public delegate void CommonEventCallback(Dictionary<string, string> values);

        public virtual bool RequestMenu(object obj) => false;
        public virtual void RequestLoadPage(object obj) { }
        public virtual bool IsServiceReady(string command) => false;
        public virtual bool InvokeService(string command, Dictionary<string, string> values) => false;
        public virtual void SetReplyCallback(InvokeReplyCallback handler) { }
        public virtual void UpdateAll() { }
        public virtual void OnSelectedDone(object obj) { }
        public virtual void SetCommonEventCallback(CommonEventCallback handler) { }
        public virtual void SetNotFoundEntityHandler(NotFoundEntityHandler handler) { }
        public virtual void SetMenuSelectedHandler(MenuSelectedHandler handler) { }
        public virtual void ClearChild(object curr) { }
        public virtual void SyncChildList(object curr) { }
        public virtual void TransactionBegin() { }
        public virtual void TransactionEnd() { }
        public virtual void GetPosition(object curr, out int layerIndex, out int itemIndex) { layerIndex = -1; itemIndex = -1; }
        public virtual void GetFocusInfo(object curr, out int layerIndex, out int itemIndex) { layerIndex = -1; itemIndex = -1; }
        public virtual void DBReset() { }
        public virtual void SendCommonEvent(Bundle bundle) { }
    }
}
