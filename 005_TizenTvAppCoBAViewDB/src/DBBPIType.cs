namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// The kind of a DB BPI change. The item calls request a change by its BPI name (ADD_ITEM,
    /// INSERT_ITEM, …); DBNotifier handles it under the name of the same value (an added item is a
    /// Component, an inserted one a Combination). UpdateChild marks a parent whose child list changed.
    /// Its number is the DBBPITYPE of a "DBChanged" call; the home shell (014) compiles this file and reads
    /// it under the shell's names (UPDATE, REFRESH, …).
    /// </summary>
    internal enum DBBPIType
    {
        None,
        Component,
        Combination,
        MoveItem,
        RemoveItem,
        UpdateItem,
        ClearChild,
        SyncChildList,
        TransactionBegined,
        TransactionEnd,
        UpdateChild,

        ADD_ITEM = Component,
        INSERT_ITEM = Combination,
        MOVE_ITEM = MoveItem,
        REMOVE_ITEM = RemoveItem,
        UPDATE_ITEM = UpdateItem,
        CLEAR_CHILD = ClearChild,
        LIST_SYNC_ITEM = SyncChildList,
        TXN_BEGIN = TransactionBegined,
        TXN_END = TransactionEnd,

        ADD_CHILD = Component,
        INSERT_CHILD = Combination,
        REORDER = MoveItem,
        REMOVE_CHILD = RemoveItem,
        UPDATE = UpdateItem,
        REFRESH = UpdateChild,
    }
}
