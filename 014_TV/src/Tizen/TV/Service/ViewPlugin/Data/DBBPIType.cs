namespace Tizen.TV.Service.ViewPlugin.Data
{
    /// <summary>
    /// The kind of a view DB change that a DB process sends with "DBChanged" (its DBBPITYPE number):
    /// an updated item, or a parent whose children were added, inserted, moved, removed or changed.
    /// </summary>
    public enum DBBPIType
    {
        ADD_CHILD = 1,
        INSERT_CHILD = 2,
        REORDER = 3,
        REMOVE_CHILD = 4,
        UPDATE = 5,
        REFRESH = 10,
    }
}
