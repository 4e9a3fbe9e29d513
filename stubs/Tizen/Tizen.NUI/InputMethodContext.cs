// Stand-in for NUI's input method context: where the input panel is anchored.
using System;

namespace Tizen.NUI
{
    public class InputMethodContext
    {
        public enum InputPanelAlign
        {
            TopLeft,
            TopCenter,
            TopRight,
        }
    }
}
