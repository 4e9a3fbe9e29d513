// Stand-in for NUI's drag and drop: the dragged data, its source events and the events a drop
// target gets.
using System;

namespace Tizen.NUI
{
    public enum DragSourceEventType
    {
        Start,
        Cancel,
        Accept,
        Finish,
    }

    public struct DragData
    {
        public string MimeType { get; set; }
        public string Data { get; set; }
    }

    public enum DragType
    {
        Enter,
        Leave,
        Move,
        Drop,
    }

    public struct DragEvent
    {
        public DragType DragType { get; set; }
        public string MimeType { get; set; }
        public string Data { get; set; }
    }
}
