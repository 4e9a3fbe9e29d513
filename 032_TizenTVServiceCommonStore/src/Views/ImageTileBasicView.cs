using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// An app tile with a main image, in one of the basic tile kinds (download row, setting list,
    /// related apps).
    /// </summary>
    public class ImageTileBasicView : ImageTileBasic
    {
        public enum BasicItemType
        {
            Type_C_ImageTileBasic_01_Download,
            Type_C_ImageTileBasic_02_Setting,
            Type_C_ImageTileBasic_01_Related,
        }

        protected BasicItemType itemType;

        public bool IsMainImageLoadFail = false;

        public ImageTileBasicView(BasicItemType type) : base(type == BasicItemType.Type_C_ImageTileBasic_02_Setting ? "C_ImageTileBasic_02" : "C_ImageTileBasic_01")
        {
            itemType = type;
        }

        public virtual void UnloadItem()
        {
        }

        public virtual void DestroyView()
        {
        }
    }
}
