// Stand-in for the TV UI framework's list item click event argument.
using System;

namespace Tizen.TV.FLUX.Component
{
    public class ItemClickEventArgs : EventArgs
    {
        public Component ItemView { get; set; }
        public int GroupIndex { get; set; }
        public int ItemIndex { get; set; }
            /// <summary>"Execute" for a Return on the item.</summary>
        public string Type { get; set; } = "Execute";
}
}
