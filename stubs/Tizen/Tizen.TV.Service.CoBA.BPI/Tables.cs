// Stand-in for the CoBA business-plug-in interface's database rows: entity, element and menu item (tables of
// the view database file, each keyed by its UID).
namespace Tizen.TV.Service.CoBA.BPI
{
    [global::System.Serializable]
    public class TableEntity
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int UID { get; set; }
        public int parentUID { get; set; }
        public string entityID { get; set; }
        public string componentID { get; set; }
        public bool visible { get; set; }
        public int elementCount { get; set; }
        public int elementIndex { get; set; }
        public string childElementList { get; set; }
        public int menuItemCount { get; set; }
        public string childMenuItemList { get; set; }
        public string childEntityList { get; set; }
        public string elementID { get; set; }
        public string UIJson { get; set; }
        public bool elementFocusable { get; set; }
    }

    [global::System.Serializable]
    public class TableElement
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int UID { get; set; }
        public int entityUID { get; set; }
        public string elementID { get; set; }
        public string UIJson { get; set; }
        public bool elementFocusable { get; set; }
        public int menuItemCount { get; set; }
        public string childMenuItemList { get; set; }
    }

    [global::System.Serializable]
    public class TableMenuItem
    {
        [SQLite.PrimaryKey, SQLite.AutoIncrement]
        public int UID { get; set; }
        public int entityUID { get; set; }
        public int elementUID { get; set; }
        public string menuItemID { get; set; }
    }
}
