// Stand-in for NUI's drag and drop service: a drag started is written to the log; drop targets get
// DragEvents when code raises them. The drag in progress ends when the (virtual) mouse's left
// button is released: its source hears Finish and the KVM services DragEnded.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class DragAndDrop
    {
        public delegate void SourceEventHandler(DragSourceEventType sourceEventType);

        public delegate void DragAndDropWindowEventHandler(object sender, DragEvent dragEvent);

        private readonly List<KeyValuePair<Window, DragAndDropWindowEventHandler>> listeners = new List<KeyValuePair<Window, DragAndDropWindowEventHandler>>();

        public static DragAndDrop Instance { get; } = new DragAndDrop();

        public void StartDragAndDrop(View sourceView, View shadowView, DragData dragData, SourceEventHandler callback)
        {
            Log.Write("I", "DND", "start drag " + dragData.MimeType + " " + dragData.Data);
            dragging = callback ?? (e => { });
            callback?.Invoke(DragSourceEventType.Start);
        }

        private SourceEventHandler dragging;

        internal void EndDrag()
        {
            SourceEventHandler source = dragging;
            if (source == null) return;
            dragging = null;
            Log.Write("I", "DND", "end drag");
            source(DragSourceEventType.Finish);
            Tizen.NUI.WindowSystem.Shell.KVMService.RaiseDragEnded();
        }

        public void AddListener(Window target, DragAndDropWindowEventHandler callback) => listeners.Add(new KeyValuePair<Window, DragAndDropWindowEventHandler>(target, callback));

        public void RemoveListener(Window target, DragAndDropWindowEventHandler callback) => listeners.RemoveAll(p => p.Key == target && p.Value == callback);
    }

    public class EncodedImageBuffer : IDisposable
    {
        private static int count;
        private readonly int id;

        public EncodedImageBuffer(global::System.IO.Stream stream)
        {
            id = ++count;
        }

        public ImageUrl GenerateUrl() => new ImageUrl("enbuf://" + id);

        public void Dispose()
        {
        }
    }

    public class ImageUrl
    {
        private readonly string url;

        public ImageUrl(string url)
        {
            this.url = url;
        }

        public override string ToString() => url;
    }
}
