namespace Tizen.Tv.App.CoBA.ViewDB
{
    /// <summary>
    /// The kind of a DB BPI change. The item calls request a change by its BPI name (ADD_ITEM,
    /// INSERT_ITEM, …); DBNotifier handles it under the name of the same value (an added item is a
    /// Component, an inserted one a Combination). UpdateChild marks a parent whose child list changed.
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
    }
}
