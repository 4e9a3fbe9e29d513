namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// A focus request: whether it restores the last focus, how the target is chosen, the target's
    /// group and item, the tile asked for (none: by index) and the key that caused it ("none" when
    /// no key did).
    /// </summary>
    public class FocusData
    {
        public bool LastFocus { get; set; }
        public SetFocusType FocusType { get; set; }
        public int GroupIndex { get; set; }
        public int ItemIndex { get; set; }
        public Tile FocusedTile { get; set; }
        public string KeyEvent { get; set; }

        public FocusData(bool lastFocus, SetFocusType focusType, int groupIndex, int itemIndex, Tile focusedTile = null, string keyEvent = "none")
        {
            LastFocus = lastFocus;
            FocusType = focusType;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
            FocusedTile = focusedTile;
            KeyEvent = keyEvent;
        }
    }

    /// <summary>A request to enter a mode (move, menu) for a tile at its group and item.</summary>
    public class RequestModeData
    {
        public Tile Tile { get; }
        public int GroupIndex { get; }
        public int ItemIndex { get; }
        public RequestMode Mode { get; }
        public bool Timeout { get; }

        public RequestModeData(Tile tile, int groupIndex, int itemIndex, RequestMode mode, bool timeout = false)
        {
            Tile = tile;
            GroupIndex = groupIndex;
            ItemIndex = itemIndex;
            Mode = mode;
            Timeout = timeout;
        }
    }
}
