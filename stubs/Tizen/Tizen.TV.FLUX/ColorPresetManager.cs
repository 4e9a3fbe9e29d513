// Stand-in for the TV UI framework's colour preset manager: loads a preset table file (JSON) and
// keeps it; nothing is drawn.
using System.IO;
using System.Text.Json;

namespace Tizen.TV.FLUX
{
    public static class ColorPresetManager
    {
        public static string Table { get; private set; }

        public static void UpdateColorPresetTable(string path)
        {
            string text = File.ReadAllText(path);
            using (JsonDocument.Parse(text)) { }
            Table = text;
        }
    }
}
