// Stand-in for NUI's LongPressGestureDetector: remembers the views it is attached to; no touch gestures come in here.
using System;

namespace Tizen.NUI
{
    public class LongPressGestureDetector : BaseHandle
    {
        public class DetectedEventArgs : EventArgs
        {
            public LongPressGesture LongPressGesture { get; set; }
        }

        /// <summary>Raised when a longpress gesture is detected on an attached view; none come in here.</summary>
        public event EventHandler<DetectedEventArgs> Detected;

        private readonly global::System.Collections.Generic.List<Tizen.NUI.BaseComponents.View> attached = new global::System.Collections.Generic.List<Tizen.NUI.BaseComponents.View>();

        public void Attach(Tizen.NUI.BaseComponents.View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }
}
