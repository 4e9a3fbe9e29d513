// Stand-in for the UI configuration's color chip table: no table is loaded here, so a chip's color
// is the device store's "colorchip/<name>" ("r,g,b,a" from 0 to 1), else transparent.
using Tizen.NUI;

namespace Tizen.TV.UIFW.UIConfig
{
    public class ColorChipTable
    {
        public static ColorChipTable Instance { get; } = new ColorChipTable();

        /// <summary>The custom table a program loads; its file is not read here.</summary>
        public string CustomTable { get; private set; }

        public void UpdateColorChipTable(string path) => CustomTable = path;

        public bool ExistColorChip(string name) => DeviceStore.GetString("colorchip/" + name) != "";

        public Color GetColor(string name)
        {
            string[] parts = DeviceStore.GetString("colorchip/" + name).Split(',');
            if (parts.Length != 4) return new Color(0, 0, 0, 0);
            float[] v = new float[4];
            for (int i = 0; i < 4; i++) float.TryParse(parts[i], global::System.Globalization.NumberStyles.Float, global::System.Globalization.CultureInfo.InvariantCulture, out v[i]);
            return new Color(v[0], v[1], v[2], v[3]);
        }
    }
}
