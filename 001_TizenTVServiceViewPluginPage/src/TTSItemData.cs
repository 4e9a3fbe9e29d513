/*
 * Carries a list's total item count and this item's zero-based index; MakeTTS speaks the index as
 * a one-based position.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    public class TTSItemData
    {
        public bool isGroup;
        public int totalCount;
        public int staticItemIndex;
        public TTSItemData(bool isGroup, int totalCount, int staticItemIndex = 0)
        {
            this.isGroup = isGroup;
            this.totalCount = totalCount;
            this.staticItemIndex = staticItemIndex;
        }
    }
}
