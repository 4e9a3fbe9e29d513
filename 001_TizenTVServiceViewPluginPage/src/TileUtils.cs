using System.Collections;
using System.Collections.Generic;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin.Page
{
    /// <summary>
    /// Tile helpers for the log.
    /// </summary>
    public static class TileUtils
    {
        /// <summary>
        /// Describes tiles, tile view models and (nested) lists of them by tile id: "[a, [b, c]]".
        /// </summary>
        public static string Describe(this object data)
        {
            switch (data)
            {
                case null:
                    return "null";
                case Tile tile:
                    return tile.ID;
                case TileViewModel tileViewModel:
                    return tileViewModel.Tile?.ID ?? "null";
                case string text:
                    return text;
                case IEnumerable list:
                    List<string> parts = new List<string>();
                    foreach (object item in list)
                    {
                        parts.Add(Describe(item));
                    }
                    return "[" + string.Join(", ", parts) + "]";
                default:
                    return data.ToString();
            }
        }
    }
}
