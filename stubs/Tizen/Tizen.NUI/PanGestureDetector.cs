// Stand-in for NUI's pan gesture detector: views are attached to it; Detected fires when code
// raises it (there is no touch screen here).
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class PanGestureDetector : BaseHandle
    {
        private readonly List<View> attached = new List<View>();

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }
            public PanGesture PanGesture { get; set; } = new PanGesture();
        }

        public event EventHandler<DetectedEventArgs> Detected;

        public void Attach(View view) => attached.Add(view);

        public void Detach(View view) => attached.Remove(view);

        public void DetachAll() => attached.Clear();
    }
}
