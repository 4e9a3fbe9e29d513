using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// The page tile the home view shows now.
    /// </summary>
    public static class CurrentStateManager
    {
        public static Tile SelectedPageTile { get; set; }
    }
}
