namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Undefined is zero, the default value, so a tile that was never launched reads as Undefined.
    /// </summary>
    internal enum AppState
    {
        /// <summary>
        /// Tile is not launched, never runned.
        /// </summary>
        Undefined,
        /// <summary>
        /// User enter the full homeview.
        /// </summary>
        Launch,
        /// <summary>
        /// In foreground, streaming video.
        /// </summary>
        Foreground,
        /// <summary>
        /// In background, streaming video.
        /// </summary>
        Background,
        /// <summary>
        /// In foreground, no streaming video.
        /// </summary>
        Focus
    }
}
