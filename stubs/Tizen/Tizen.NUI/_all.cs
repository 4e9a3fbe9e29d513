using System;

namespace Tizen.NUI
{
//> Stand-in for NUI's Extents: start, end, top and bottom margins.
    public class Extents
    {
        public Extents(int start, int end, int top, int bottom)
        {
            Start = start;
            End = end;
            Top = top;
            Bottom = bottom;
        }

        public int Start { get; set; }
        public int End { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }
    }

//> Stand-in for NUI's vertical alignment of a cell.
    public enum VerticalAlignmentType
    {
        Top,
        Center,
        Bottom,
    }

//> Stand-in for NUI's horizontal alignment of a cell.
    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right,
    }

//> Stand-in for NUI's Vector2.
    public class Vector2
    {
        public Vector2(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

//> Stand-in for NUI's Vector3.
    public class Vector3
    {
        public Vector3(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
    }

//> Stand-in for NUI's Vector4.
    public class Vector4
    {
        public Vector4(float x, float y, float z, float w)
        {
            X = x;
            Y = y;
            Z = z;
            W = w;
        }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }
    }

//> Stand-in for NUI's TapGestureDetector: remembers the views it is attached to; no touch gestures come in here.
    public class TapGestureDetector : BaseHandle
    {
        private readonly System.Collections.Generic.List<Tizen.NUI.BaseComponents.View> attached = new System.Collections.Generic.List<Tizen.NUI.BaseComponents.View>();

        public void Attach(Tizen.NUI.BaseComponents.View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }

//> Stand-in for NUI's PanGestureDetector: remembers the views it is attached to; no touch gestures come in here.
    public class PanGestureDetector : BaseHandle
    {
        private readonly System.Collections.Generic.List<Tizen.NUI.BaseComponents.View> attached = new System.Collections.Generic.List<Tizen.NUI.BaseComponents.View>();

        public void Attach(Tizen.NUI.BaseComponents.View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }

//> Stand-in for NUI's LongPressGestureDetector: remembers the views it is attached to; no touch gestures come in here.
    public class LongPressGestureDetector : BaseHandle
    {
        private readonly System.Collections.Generic.List<Tizen.NUI.BaseComponents.View> attached = new System.Collections.Generic.List<Tizen.NUI.BaseComponents.View>();

        public void Attach(Tizen.NUI.BaseComponents.View view) => attached.Add(view);

        public void DetachAll() => attached.Clear();
    }
}
