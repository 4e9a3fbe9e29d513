// Stand-in for the view-plug-in framework's element of a tile: the texts, menu and extension data the views read;
// a menu item chosen goes to the tile's entity.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.TV.Service.ViewPlugin.Common
{
    public class TileElement
    {
        public TileElement(Tile tile, Element element)
        {
            Tile = tile;
            Element = element;
            UIJson = element?.UIJson;
            TileFocusable = element?.Focusable ?? true;
            // The element's menu items: choosing one tells the tile's entity its index.
            MenuData = element?.Menu?.ConvertAll(m => new MenuItemData { Title = m.Title ?? m.ID });
            for (int i = 0; i < (MenuData?.Count ?? 0); i++)
            {
                int index = i;
                MenuData[i].Selected = () => tile?.ViewPluginEntity?.OnMenuSelected(index);
            }
            JObject json = null;
            try
            {
                json = string.IsNullOrEmpty(UIJson) ? null : JObject.Parse(UIJson);
            }
            catch (Newtonsoft.Json.JsonException)
            {
            }
            if (json != null)
            {
                Type = json["type"]?.Type == JTokenType.String ? (string)json["type"] : null;
                Title = (string)json["title"];
                Subtitle = (string)json["subtitle"];
                UiExtension = json["extension"] as JObject;
                UiExtensionObject = UiExtension?.ToString(Newtonsoft.Json.Formatting.None);
            }
        }

        public Tile Tile { get; }
        public Element Element { get; }
        public string Type { get; set; }
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string Subtitle2 { get; set; }
        public string TooltipMsg { get; set; }
        public string UIJson { get; set; }
        /// <summary>The "extension" object of the element, as text and parsed.</summary>
        public string UiExtensionObject { get; set; }
        public JObject UiExtension { get; set; }
        public string ContentDetailObject { get; set; }
        public bool FixedPosition { get; set; }
        public bool DefaultFocus { get; set; }
        public bool TileFocusable { get; set; } = true;
        public int OnSelectLoadingTime { get; set; }
        /// <summary>The element's index among all elements and their count.</summary>
        public Tuple<int, int> IndexInAllElements { get; set; }
        public List<MenuItemData> MenuData { get; set; }
    }
}
