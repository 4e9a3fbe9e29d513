// Stand-in for the CoBA business data's loaded rows of an entity: its elements and their menu items.
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.CoBA.BusinessData
{
    [global::System.Serializable]
    public class EntityData
    {
        public TableEntity entityData;
        public List<ElementData> elementDataList;
    }

    [global::System.Serializable]
    public class ElementData
    {
        public TableElement elementData;
        public List<TableMenuItem> menuItemDataList;
    }
}
