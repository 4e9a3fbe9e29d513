namespace Tizen.TV.Service.CommonStore
{
    /// <summary>
    /// A tile of the app grid: the app's icon and title, and its install state unless the grid is
    /// a game pack.
    /// </summary>
    public class GridAppItemView : AppImageTileBasicView
    {
        private readonly bool isGameRentalPack;
        private ListItemModel model = null;

        public GridAppItemView(bool isGameRentalPack) : base(BasicItemType.Type_C_ImageTileBasic_02_Setting)
        {
            this.isGameRentalPack = isGameRentalPack;
            Focusable = true;
        }

        public void LoadItem(object data)
        {
            model = data as ListItemModel;
            if (model == null)
            {
                return;
            }
            ItemData = model;
            Name = model.Id;
            MainImageResourceURL = model.Icon;
            if (!isGameRentalPack)
            {
                SetAppID(model.Id);
            }
        }

        public override void UnloadItem()
        {
            DestroyView();
            model = null;
        }

        public string GetAppID()
        {
            return model?.Id ?? "";
        }
    }
}
