// Stand-in for NUI's LongPressGestureDetector: remembers the views it is attached to; no touch gestures come in here.
using System;

namespace Tizen.NUI
{
    public class LongPressGestureDetector : BaseHandle
    {
        private readonly global::System.Collections.Generic.List<Tizen.NUI.BaseComponents.View> attached = new global::System.Collections.Generic.List<Tizen.NUI.BaseComponents.View>();

        public void Attach(Tizen.NUI.BaseComponents.View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }
}
