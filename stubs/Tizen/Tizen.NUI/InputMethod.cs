// Stand-in for NUI's input method settings: the title of the keyboard's action button.
using System;

namespace Tizen.NUI
{
    public class InputMethod
    {
        public enum ActionButtonTitleType
        {
            Default,
            Done,
            Go,
            Search,
        }
    }
}
