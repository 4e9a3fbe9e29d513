using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Page;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Where focus goes when the home shows: the tile focused at the last pause, else the first
    /// item of the category the launch request asked for.
    /// </summary>
    public static class FocusPosition
    {
        public static Tile LastFocusComponent { get; set; }

        /// <summary>
        /// The category that takes focus first when the home shows, or null.
        /// </summary>
        public static string CategoryIdByPriority { get; set; }

        public static void SetFocusOnShow()
        {
            var tile = LastFocusComponent;
            if (tile == null || !tile.Visible)
            {
                ViewEventHandler.GetInstance().SendViewEvent(ViewEvent.SetInitialPosition, true);
                return;
            }
            CurrentState.FocusedTile = tile;
        }
    }
}
