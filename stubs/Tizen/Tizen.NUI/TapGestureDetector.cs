// Stand-in for NUI's TapGestureDetector: remembers the views it is attached to; no touch gestures come in here.
using System;

namespace Tizen.NUI
{
    public class TapGestureDetector : BaseHandle
    {
        private readonly global::System.Collections.Generic.List<Tizen.NUI.BaseComponents.View> attached = new global::System.Collections.Generic.List<Tizen.NUI.BaseComponents.View>();

        public void Attach(Tizen.NUI.BaseComponents.View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }
}
