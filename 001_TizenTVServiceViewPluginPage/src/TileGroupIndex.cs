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
}
