/*
 * Plain data holder with three settable properties and no behavior.
 */
namespace Tizen.TV.Service.ViewPlugin.Page
{
    internal class Extension
    {
        public string btn_text { get; set; }
        public bool support_marker { get; set; }
        public string subtitle_tts { get; set; }
    }
}
