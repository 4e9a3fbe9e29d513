namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// An app tile with the title under its image (and a sub image), in one of the bottom tile
    /// kinds; it follows the install state of its app like other app tiles.
    /// </summary>
    public class AppItemBaseView : AppImageTileBasicView
    {
        public enum ItemType
        {
            Type_C_ImageTileBottom_02_Applist,
        }

        protected ItemType bottomItemType;

        public bool IsSubImageLoadFail = false;

        public AppItemBaseView(ItemType type) : base(BasicItemType.Type_C_ImageTileBasic_01_Related)
        {
            bottomItemType = type;
            Preset = "C_ImageTileBottom_02";
        }
    }
}
