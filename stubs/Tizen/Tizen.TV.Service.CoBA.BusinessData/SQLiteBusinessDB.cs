// Stand-in for the CoBA business data's view database: the rows are kept in memory for the run; UIDs count up
// from 1; a parent's child list is its children's UIDs joined by '_', and "sorted" lists follow it.
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    public class SQLiteBusinessDB : IBusinessData
    {
        private readonly Dictionary<int, TableEntity> entities = new Dictionary<int, TableEntity>();
        private readonly Dictionary<int, TableElement> elements = new Dictionary<int, TableElement>();
        private readonly Dictionary<int, TableMenuItem> menuItems = new Dictionary<int, TableMenuItem>();
        private int lastUID;

        /// <summary>The version of the view database's schema.</summary>
        public static int DBVersion => 1;

        public SQLiteBusinessDB(bool useCache)
        {
        }

        private static List<int> Order(string list) =>
            (list ?? "").Split('_').Where(s => int.TryParse(s, out _)).Select(int.Parse).ToList();

        public void LoadAllCache(ControlDBHandler handler) { }
        public void ClearAllCache() { }
        public void CreateTables(string tableName) { }

        public TableEntity GetEntity(ControlDBHandler handler, int UID) => entities.TryGetValue(UID, out var e) ? e : null;

        public List<TableEntity> GetEntityList(ControlDBHandler handler, string entityID) =>
            entities.Values.Where(e => e.entityID == entityID).ToList();

        public List<TableEntity> GetEntityList(ControlDBHandler handler) => entities.Values.ToList();

        public List<TableElement> GetElementList(ControlDBHandler handler) => elements.Values.ToList();

        public List<TableMenuItem> GetMenuItemList(ControlDBHandler handler) => menuItems.Values.ToList();

        public List<TableEntity> GetSiblingEntityListOfParent(ControlDBHandler handler, int parentUID) =>
            entities.Values.Where(e => e.parentUID == parentUID).ToList();

        public List<TableEntity> GetSortedSiblingEntityList(ControlDBHandler handler, int parentUID)
        {
            var order = Order(GetEntity(handler, parentUID)?.childEntityList);
            return GetSiblingEntityListOfParent(handler, parentUID).OrderBy(e => order.IndexOf(e.UID) < 0 ? int.MaxValue : order.IndexOf(e.UID)).ToList();
        }

        public List<TableElement> GetElementListOfEntity(ControlDBHandler handler, TableEntity entity) =>
            elements.Values.Where(e => e.entityUID == entity.UID).ToList();

        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, TableEntity entity)
        {
            var order = Order(entity.childElementList);
            return order.Where(elements.ContainsKey).Select(uid => elements[uid]).ToList();
        }

        public List<TableElement> GetSortedChildElementList(ControlDBHandler handler, int entityUID)
        {
            var entity = GetEntity(handler, entityUID);
            return entity == null ? null : GetSortedChildElementList(handler, entity);
        }

        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, int entityUID, int elementUID) =>
            GetSortedChildMenuItemList(handler, GetEntity(handler, entityUID), elementUID);

        public List<TableMenuItem> GetMenuItemListOfElement(ControlDBHandler handler, int entityUID, int elementUID) =>
            menuItems.Values.Where(m => m.entityUID == entityUID && m.elementUID == elementUID).ToList();

        public List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, TableEntity entity, int elementUID)
        {
            if (!elements.TryGetValue(elementUID, out var element)) return null;
            return Order(element.childMenuItemList).Where(menuItems.ContainsKey).Select(uid => menuItems[uid]).ToList();
        }

        public TableEntity CreateEntityData(ControlDBHandler handler, int parentUID, Entity entity)
        {
            var row = new TableEntity { UID = ++lastUID, parentUID = parentUID, entityID = entity?.ID, componentID = entity?.ID, visible = true };
            entities[row.UID] = row;
            return row;
        }

        public TableElement CreateElementData(ControlDBHandler handler, TableEntity entity, Element element)
        {
            var row = new TableElement { UID = ++lastUID, entityUID = entity.UID, elementID = element?.ElementID };
            elements[row.UID] = row;
            return row;
        }

        public int CreateMenuItem(ControlDBHandler handler, int entityUID, int elementUID, MenuItem menuItem)
        {
            var row = new TableMenuItem { UID = ++lastUID, entityUID = entityUID, elementUID = elementUID, menuItemID = menuItem?.ID };
            menuItems[row.UID] = row;
            return row.UID;
        }

        public bool CompareEntity(Entity entity, TableEntity dbEntity) => entity?.ID == dbEntity?.entityID && entity?.Visible == dbEntity?.visible;
        public bool CompareElement(Element element, TableElement dbElement) => element?.ElementID == dbElement?.elementID;
        public bool CompareMenuItem(MenuItem menuItem, TableMenuItem dbMenuItem) => menuItem?.ID == dbMenuItem?.menuItemID;
        public int GetCurrentElementIndex(Entity entity) => entity?.ElementIndex ?? 0;

        public void UpdateEntity(ControlDBHandler handler, TableEntity entity) => entities[entity.UID] = entity;

        public void UpdateElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, Element element = null)
        {
            if (element != null) dbElement.elementID = element.ElementID;
            elements[dbElement.UID] = dbElement;
        }

        public void UpdateMenuItem(ControlDBHandler handler, TableMenuItem dbMenuItem, MenuItem menuItem)
        {
            dbMenuItem.menuItemID = menuItem?.ID;
            menuItems[dbMenuItem.UID] = dbMenuItem;
        }

        public bool DeleteEntity(ControlDBHandler handler, int UID, bool updateChildEntityList)
        {
            if (!entities.TryGetValue(UID, out var row)) return false;
            entities.Remove(UID);
            foreach (var e in elements.Values.Where(x => x.entityUID == UID).ToList()) elements.Remove(e.UID);
            foreach (var m in menuItems.Values.Where(x => x.entityUID == UID).ToList()) menuItems.Remove(m.UID);
            if (updateChildEntityList && entities.TryGetValue(row.parentUID, out var parent))
            {
                parent.childEntityList = string.Join("_", Order(parent.childEntityList).Where(x => x != UID));
            }
            return true;
        }

        public int DeleteEntityList(ControlDBHandler handler, List<int> UIDs, bool updateChildEntityList) =>
            UIDs.Count(uid => DeleteEntity(handler, uid, updateChildEntityList));

        public void DeleteAllElements(ControlDBHandler handler, TableEntity entity, bool updateEntity)
        {
            foreach (var e in GetElementListOfEntity(handler, entity)) DeleteElement(handler, entity, e, false);
            if (updateEntity) { entity.elementCount = 0; entity.childElementList = null; }
        }

        public void DeleteElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, bool updateEntity)
        {
            elements.Remove(dbElement.UID);
            foreach (var m in menuItems.Values.Where(x => x.elementUID == dbElement.UID).ToList()) menuItems.Remove(m.UID);
            if (updateEntity)
            {
                var order = Order(entity.childElementList).Where(x => x != dbElement.UID).ToList();
                entity.childElementList = string.Join("_", order);
                entity.elementCount = order.Count;
            }
        }

        public void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, bool updateElement)
        {
            foreach (var m in GetMenuItemListOfElement(handler, entity.UID, dbElement.UID)) menuItems.Remove(m.UID);
            if (updateElement) { dbElement.menuItemCount = 0; dbElement.childMenuItemList = null; }
        }

        public void DeleteMenuItem(ControlDBHandler handler, TableEntity entity, TableElement dbElement, int menuItemUID, bool updateElement)
        {
            menuItems.Remove(menuItemUID);
            if (updateElement)
            {
                var order = Order(dbElement.childMenuItemList).Where(x => x != menuItemUID).ToList();
                dbElement.childMenuItemList = string.Join("_", order);
                dbElement.menuItemCount = order.Count;
            }
        }
    }
}
