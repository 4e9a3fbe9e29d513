namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Depths in the page model's tile tree: the home's root tile, then the pages of the right
    /// zone ("s/setting", "d/media.category", …).
    /// </summary>
    public enum TileGroupIndex
    {
        ROOT = 0,
        RIGHTZONE = 1,
    }

    /// <summary>
    /// Depths of the page model's tile tree that name a layer of tiles: System is the depth of the
    /// system pages ("s/source", "s/setting") that a system tile sits under.
    /// </summary>
    public static class Layer
    {
        public const int System = (int)TileGroupIndex.RIGHTZONE;
    }
}
