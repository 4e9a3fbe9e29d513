// Stand-in for the window system's KVM service (drag and drop across a window's edge): there is no
// other screen here, so no drag starts unless code raises it; a drag ends when the drag and drop
// service's drag in progress ends; calls are written to the log.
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

        private static readonly List<KVMService> services = new List<KVMService>();

        public KVMService(TizenShell shell, Window window)
        {
            services.Add(this);
        }

        internal static void RaiseDragEnded()
        {
            foreach (var service in services.ToArray()) service.DragEnded?.Invoke(service, EventArgs.Empty);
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
            services.Remove(this);
        }
    }
}
