// Stand-in for the CoBA business data's access to the view database's entity, element and menu item rows.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    public interface IBusinessData
    {
        void LoadAllCache(ControlDBHandler handler);
        void ClearAllCache();
        void CreateTables(string tableName);
        TableEntity GetEntity(ControlDBHandler handler, int UID);
        List<TableEntity> GetEntityList(ControlDBHandler handler, string entityID);
        List<TableEntity> GetEntityList(ControlDBHandler handler);
        List<TableElement> GetElementList(ControlDBHandler handler);
        List<TableMenuItem> GetMenuItemList(ControlDBHandler handler);
        List<TableEntity> GetSiblingEntityListOfParent(ControlDBHandler handler, int parentUID);
        List<TableEntity> GetSortedSiblingEntityList(ControlDBHandler handler, int parentUID);
        List<TableElement> GetElementListOfEntity(ControlDBHandler handler, TableEntity entity);
        List<TableElement> GetSortedChildElementList(ControlDBHandler handler, TableEntity entity);
        List<TableElement> GetSortedChildElementList(ControlDBHandler handler, int entityUID);
        List<TableMenuItem> GetMenuItemListOfElement(ControlDBHandler handler, int entityUID, int elementUID);
        List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, TableEntity entity, int elementUID);
        List<TableMenuItem> GetSortedChildMenuItemList(ControlDBHandler handler, int entityUID, int elementUID);
        TableEntity CreateEntityData(ControlDBHandler handler, int parentUID, Entity entity);
        TableElement CreateElementData(ControlDBHandler handler, TableEntity entity, Element element);
        int CreateMenuItem(ControlDBHandler handler, int entityUID, int elementUID, MenuItem menuItem);
        bool CompareEntity(Entity entity, TableEntity dbEntity);
        bool CompareElement(Element element, TableElement dbElement);
        bool CompareMenuItem(MenuItem menuItem, TableMenuItem dbMenuItem);
        int GetCurrentElementIndex(Entity entity);
        void UpdateEntity(ControlDBHandler handler, TableEntity entity);
        void UpdateElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, Element element = null);
        void UpdateMenuItem(ControlDBHandler handler, TableMenuItem dbMenuItem, MenuItem menuItem);
        bool DeleteEntity(ControlDBHandler handler, int UID, bool updateChildEntityList);
        int DeleteEntityList(ControlDBHandler handler, List<int> UIDs, bool updateChildEntityList);
        void DeleteAllElements(ControlDBHandler handler, TableEntity entity, bool updateEntity);
        void DeleteElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, bool updateEntity);
        void DeleteAllMenuItemsOfElement(ControlDBHandler handler, TableEntity entity, TableElement dbElement, bool updateElement);
        void DeleteMenuItem(ControlDBHandler handler, TableEntity entity, TableElement dbElement, int menuItemUID, bool updateElement);
    }
}
