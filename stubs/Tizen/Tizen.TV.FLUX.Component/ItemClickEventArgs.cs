// Stand-in for the TV UI framework's list item click event argument (ListBase.ItemClickEventArgs,
// also reachable by its short name).
using System;

namespace Tizen.TV.FLUX.Component
{
    public class ItemClickEventArgs : ListBase.ItemClickEventArgs
    {
    }

    public partial class ListBase
    {
        public class ItemClickEventArgs : EventArgs
        {
            public Component ItemView { get; set; }
            public int GroupIndex { get; set; }
            public int ItemIndex { get; set; }
        }
    }
}
