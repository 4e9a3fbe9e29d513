// Stand-in for the CoBA business data's view database: the rows lie in the SQLite file at CCDB.PATH (as it
// is when the object is made), one table a row type, so they outlive the run and other programs read
// them; UIDs count up from 1 in each table; a parent's child list is its children's UIDs joined by '_',
// and "sorted" lists follow it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SQLite;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    public class SQLiteBusinessDB : IBusinessData
    {
        private static readonly Dictionary<string, SQLiteConnection> connections = new Dictionary<string, SQLiteConnection>();
        private readonly string path;

        /// <summary>The version of the view database's schema.</summary>
        public static int DBVersion => 1;

        public SQLiteBusinessDB(bool useCache)
        {
            path = Common.CCDB.PATH;
        }

        /// <summary>The open connection to the database file (made, with its tables, on first use).</summary>
        internal static SQLiteConnection Connection(string path)
        {
            lock (connections)
            {
                if (connections.TryGetValue(path, out SQLiteConnection open) && File.Exists(path)) return open;
                open?.Dispose();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                open = new SQLiteConnection(path);
                open.CreateTable<TableEntity>();
                open.CreateTable<TableElement>();
                open.CreateTable<TableMenuItem>();
                return connections[path] = open;
            }
        }

        private SQLiteConnection Db => Connection(path);

        private static List<int> Order(string list) =>
            (list ?? "").Split('_').Where(s => int.TryParse(s, out _)).Select(int.Parse).ToList();

        public void LoadAllCache(ControlDBHandler handler) { }
        public void ClearAllCache() { }

        public void CreateTables(string tableName)
        {
            if (tableName == nameof(TableElement)) Db.CreateTable<TableElement>();
            else if (tableName == nameof(TableMenuItem)) Db.CreateTable<TableMenuItem>();
            else Db.CreateTable<TableEntity>();
        }

        public TableEntity GetEntity(ControlDBHandler handler, int UID) => Db.Find<TableEntity>(UID);

        public List<TableEntity> GetEntityList(ControlDBHandler handler, string entityID) =>
            Db.Table<TableEntity>().Where(e => e.entityID == entityID).ToList();

        public List<TableEntity> GetEntityList(ControlDBHandler handler) => Db.Table<TableEntity>().ToList();

        public List<TableElement> GetElementList(ControlDBHandler handler) => Db.Table<TableElement>().ToList();

        public List<TableMenuItem> GetMenuItemList(ControlDBHandler handler) => Db.Table<TableMenuItem>().ToList();

        public List<TableEntity> GetSiblingEntityListOfParent(ControlDBHandler handler, int parentUID) =>
            Db.Table<TableEntity>().Where(e => e.parentUID == parentUID).ToList();

        public List<TableEntity> GetSortedSiblingEntityList(ControlDBHandler handler, int parentUID)
        {
            var order = Order(GetEntity(handler, parentUID)?.childEntityList);
            return GetSiblingEntityListOfParent(handler, parentUID).OrderBy(e => order.IndexOf(e.UID) < 0 ? int.MaxValue : order.IndexOf(e.UID)).ToList();
        }

        public List<TableElement> GetElementListOfEntity(ControlDBHandler handler, TableEntity entity)
        {
            int uid = entity.UID;
            return Db.Table<TableElement>().Where(e => e.entityUID == uid).ToList();
        }

        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, TableEntity entity) =>
            Order(entity.childElementList).Select(uid => Db.Find<TableElement>(uid)).Where(e => e != null).ToList();

        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, int entityUID)
        {
            var entity = GetEntity(handler, entityUID);
            return entity == null ? null : GetSortedChildElementList(handler, entity);
        }

        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, int entityUID, int elementUID) =>
            GetSortedChildMenuItemList(handler, GetEntity(handler, entityUID), elementUID);

        public List<TableMenuItem> GetMenuItemListOfElement(ControlDBHandler handler, int entityUID, int elementUID) =>
            Db.Table<TableMenuItem>().Where(m => m.entityUID == entityUID && m.elementUID == elementUID).ToList();

        /// <summary>Element UID 0: the entity's first element, held in its own row.</summary>
        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, TableEntity entity, int elementUID)
        {
            var element = elementUID == 0 && entity != null ? new TableElement { childMenuItemList = entity.childMenuItemList } : Db.Find<TableElement>(elementUID);
            if (element == null) return null;
            return Order(element.childMenuItemList).Select(uid => Db.Find<TableMenuItem>(uid)).Where(m => m != null).ToList();
        }

        public TableEntity CreateEntityData(ControlDBHandler handler, int parentUID, Entity entity)
        {
            var row = new TableEntity { parentUID = parentUID, entityID = entity?.ID, componentID = entity?.ID, visible = entity?.Visible ?? true, elementIndex = GetCurrentElementIndex(entity) };
            Db.Insert(row);
            return row;
        }

        public TableElement CreateElementData(ControlDBHandler handler, TableEntity entity, Element element)
        {
            bool first = !Db.Table<TableElement>().Any(e => e.entityUID == entity.UID);
            var row = new TableElement { entityUID = entity.UID, elementID = element?.ElementID, UIJson = element?.UIJson, elementFocusable = element?.Focusable ?? false };
            Db.Insert(row);
            if (first) CopyFirstElement(entity, row);
            return row;
        }

        /// <summary>The entity's row holds its first element's id, UI JSON, focusability and menu items too (as the home shell reads them).</summary>
        private void CopyFirstElement(TableEntity entity, TableElement element)
        {
            entity.elementID = element.elementID;
            entity.UIJson = element.UIJson;
            entity.elementFocusable = element.elementFocusable;
            entity.menuItemCount = element.menuItemCount;
            entity.childMenuItemList = element.childMenuItemList;
            Db.Update(entity);
        }

        public int CreateMenuItem(ControlDBHandler handler, int entityUID, int elementUID, MenuItem menuItem)
        {
            var row = new TableMenuItem { entityUID = entityUID, elementUID = elementUID, menuItemID = menuItem?.ID };
            Db.Insert(row);
            return row.UID;
        }

        public bool CompareEntity(Entity entity, TableEntity dbEntity) =>
            entity?.ID == dbEntity?.componentID && entity?.Visible == dbEntity?.visible && GetCurrentElementIndex(entity) == dbEntity?.elementIndex;
        public bool CompareElement(Element element, TableElement dbElement) =>
            element?.ElementID == dbElement?.elementID && element?.UIJson == dbElement?.UIJson && element?.Focusable == dbElement?.elementFocusable;
        public bool CompareMenuItem(MenuItem menuItem, TableMenuItem dbMenuItem) => menuItem?.ID == dbMenuItem?.menuItemID;
        public int GetCurrentElementIndex(Entity entity) => entity?.ElementIndex ?? 0;

        public void UpdateEntity(ControlDBHandler handler, TableEntity entity) => Db.Update(entity);

        public void UpdateElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, Element element = null)
        {
            if (element != null)
            {
                dbElement.elementID = element.ElementID;
                dbElement.UIJson = element.UIJson;
                dbElement.elementFocusable = element.Focusable;
            }
            Db.Update(dbElement);
            int first = Order(entity?.childElementList).DefaultIfEmpty(entity == null ? dbElement.UID : GetElementListOfEntity(handler, entity).Min(e => e.UID)).First();
            if (entity != null && first == dbElement.UID) CopyFirstElement(entity, dbElement);
        }

        public void UpdateMenuItem(ControlDBHandler handler, TableMenuItem dbMenuItem, MenuItem menuItem)
        {
            dbMenuItem.menuItemID = menuItem?.ID;
            Db.Update(dbMenuItem);
        }

        public bool DeleteEntity(ControlDBHandler handler, int UID, bool updateChildEntityList)
        {
            var row = GetEntity(handler, UID);
            if (row == null) return false;
            Db.Delete<TableEntity>(UID);
            Db.Execute("DELETE FROM TableElement WHERE entityUID = ?", UID);
            Db.Execute("DELETE FROM TableMenuItem WHERE entityUID = ?", UID);
            var parent = updateChildEntityList ? GetEntity(handler, row.parentUID) : null;
            if (parent != null)
            {
                parent.childEntityList = string.Join("_", Order(parent.childEntityList).Where(x => x != UID));
                Db.Update(parent);
            }
            return true;
        }

        public int DeleteEntityList(ControlDBHandler handler, List<int> UIDs, bool updateChildEntityList) =>
            UIDs.Count(uid => DeleteEntity(handler, uid, updateChildEntityList));

        public void DeleteAllElements(ControlDBHandler handler, TableEntity entity, bool updateEntity)
        {
            foreach (var e in GetElementListOfEntity(handler, entity)) DeleteElement(handler, entity, e, false);
            if (updateEntity)
            {
                entity.elementCount = 0;
                entity.childElementList = null;
                Db.Update(entity);
            }
        }

        public void DeleteElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, bool updateEntity)
        {
            Db.Delete<TableElement>(dbElement.UID);
            Db.Execute("DELETE FROM TableMenuItem WHERE elementUID = ?", dbElement.UID);
            if (updateEntity)
            {
                var order = Order(entity.childElementList).Where(x => x != dbElement.UID).ToList();
                entity.childElementList = string.Join("_", order);
                entity.elementCount = order.Count;
                Db.Update(entity);
            }
        }

        public void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, bool updateElement)
        {
            Db.Execute("DELETE FROM TableMenuItem WHERE entityUID = ? AND elementUID = ?", entity.UID, dbElement.UID);
            if (updateElement)
            {
                dbElement.menuItemCount = 0;
                dbElement.childMenuItemList = null;
                Db.Update(dbElement);
            }
        }

        public void DeleteMenuItem(ControlDBHandler handler, TableEntity entity, TableElement dbElement, int menuItemUID, bool updateElement)
        {
            Db.Delete<TableMenuItem>(menuItemUID);
            if (updateElement)
            {
                var order = Order(dbElement.childMenuItemList).Where(x => x != menuItemUID).ToList();
                dbElement.childMenuItemList = string.Join("_", order);
                dbElement.menuItemCount = order.Count;
                Db.Update(dbElement);
            }
        }
    }
}
