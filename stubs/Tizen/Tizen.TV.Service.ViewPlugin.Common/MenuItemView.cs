// Stand-in for the view-plug-in framework's menu item view: the image and text of a menu item, laid into a
// list's text tile and bound to the item's data.
using System;
using Tizen.TV.FLUX.Component;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class MenuItemView : IDisposable
    {
        public enum MenuItemComponent
        {
            DeviceImage,
            DeviceText,
        }

        private MenuLayout layout;
        private ImageBox image;
        private TextBox text;
        private MenuItemData data;

        /// <summary>Lays the item's image and text into the tile, for the given row.</summary>
        public void Create(TextTileBase item, int index)
        {
            layout?.Unparent();
            layout = new MenuLayout { Name = "TileLayout", index = index };
            image = new ImageBox { Name = "DeviceImage" };
            text = new TextBox { Name = "DeviceText" };
            layout.Add(image);
            layout.Add(text);
            item?.Add(layout);
        }

        public void BindData(MenuItemData data)
        {
            this.data = data;
        }

        /// <summary>Shows the bound data's image and title.</summary>
        public void UpdateView()
        {
            if (image != null) image.ResourceUrl = data?.TitleImage ?? string.Empty;
            if (text != null) text.Text = data?.Title ?? string.Empty;
        }

        public Component GetComponent(MenuItemComponent component)
        {
            return component == MenuItemComponent.DeviceImage ? image : text;
        }

        public MenuItemData.MenuItemState GetState() => data?.State ?? MenuItemData.MenuItemState.NONE;

        public void Enable()
        {
            if (layout != null) layout.Disabled = false;
        }

        public void Disable()
        {
            if (layout != null) layout.Disabled = true;
        }

        public void Dispose()
        {
            layout?.Unparent();
            layout = null;
        }
    }

    /// <summary>The layout a menu item view puts into a text tile, with the row it was made for.</summary>
    public class MenuLayout : Layout
    {
        public int index;
    }
}
