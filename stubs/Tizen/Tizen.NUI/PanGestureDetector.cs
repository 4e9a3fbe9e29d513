// Stand-in for NUI's pan gesture detector: views are attached to it; Detected fires when code
// raises it, or on the input line "pan VIEW DX DY": a drag of the attached view whose name, or the
// end of whose resource URL, is VIEW, by (DX, DY) pixels (started, moved, finished).
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class PanGestureDetector : BaseHandle
    {
        private static readonly List<PanGestureDetector> detectors = new List<PanGestureDetector>();
        private readonly List<View> attached = new List<View>();

        public PanGestureDetector()
        {
            if (detectors.Count == 0) Tizen.Applications.MainLoop.AddCommand("pan", Pan);
            detectors.Add(this);
        }

        private static void Pan(string line)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length != 3) return;
            foreach (var detector in detectors.ToArray())
            {
                View view = detector.attached.Find(v => !v.Disposed && (v.Name == words[0] || (v.TreeUrl ?? "").EndsWith(words[0], StringComparison.Ordinal)));
                if (view == null) continue;
                var moved = new Vector2(float.Parse(words[1]), float.Parse(words[2]));
                foreach (var (state, displacement) in new[] { (Gesture.StateType.Started, new Vector2(0, 0)), (Gesture.StateType.Continuing, moved), (Gesture.StateType.Finished, new Vector2(0, 0)) })
                {
                    detector.Detected?.Invoke(detector, new DetectedEventArgs { View = view, PanGesture = new PanGesture { State = state, ScreenDisplacement = displacement, Displacement = displacement } });
                }
                return;
            }
        }

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }
            public PanGesture PanGesture { get; set; } = new PanGesture();
        }

        public event EventHandler<DetectedEventArgs> Detected;

        public void Attach(View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }
}
