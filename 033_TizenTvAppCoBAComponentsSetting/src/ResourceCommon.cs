/*
 * Holds the fields shared by setting resource cards: title, subtitle, four icon paths, a type tag
 * and a separator flag. Strings default to empty and the flag to false.
 */
using System.Text.Json;

namespace Tizen.Tv.App.CoBA.Components.Setting;

public class ResourceCommon
{
    public string title { get; set; } = string.Empty;
    public string subtitle { get; set; } = string.Empty;
    public string focused_icon { get; set; } = string.Empty;
    public string unfocused_icon { get; set; } = string.Empty;
    public string focused_bg_icon { get; set; } = string.Empty;
    public string unfocused_bg_icon { get; set; } = string.Empty;
    public string type { get; set; } = string.Empty;
    public bool item_separator { get; set; } = false;
}
