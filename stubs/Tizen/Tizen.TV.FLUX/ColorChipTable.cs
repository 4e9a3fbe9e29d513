// Stand-in for the TV UI framework's colour chip table: loads a chip table file (JSON) and keeps
// it; nothing is drawn.
using System.IO;
using System.Text.Json;

namespace Tizen.TV.FLUX
{
    public class ColorChipTable
    {
        public static ColorChipTable Instance { get; } = new ColorChipTable();

        public string Table { get; private set; }

        public void UpdateColorChipTable(string path)
        {
            string text = File.ReadAllText(path);
            using (JsonDocument.Parse(text)) { }
            Table = text;
        }
    }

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
