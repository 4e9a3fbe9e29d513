// Stand-in for the view-plug-in framework's element of a tile: the texts, menu and extension data the views read.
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
