// Stand-in for the window system's KVM service (drag and drop across a window's edge): there is no
// other screen here, so no drag starts or ends unless code raises it; calls are written to the log.
using System;
using System.Collections.Generic;

namespace Tizen.NUI.WindowSystem.Shell
{
    public class KVMService : IDisposable
    {
        public enum DropTarget
        {
            KVMWindow,
            Reject,
        }

        public KVMService(TizenShell shell, Window window)
        {
        }

        public event EventHandler DragStarted;
        public event EventHandler DragEnded;

        public IEnumerable<string> GetSourceMimetypes() => new List<string>();

        public void ReceiveDragData(string mimeType) => Log.Write("I", "KVM", "receive drag data " + mimeType);

        public void PerformDrop(DropTarget target) => Log.Write("I", "KVM", "drop " + target);

        public void CancelDrag() => Log.Write("I", "KVM", "cancel drag");

        public void SetSecondarySelection()
        {
        }

        public void UnsetSecondarySelection()
        {
        }

        public void Dispose()
        {
        }
    }
}
