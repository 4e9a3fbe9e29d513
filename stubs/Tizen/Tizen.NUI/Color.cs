// Stand-in for NUI's Color.
namespace Tizen.NUI
{
    public class Color
    {
        /// <summary>A colour from hex text: #RRGGBB or #RRGGBBAA.</summary>
        public Color(string hex)
        {
            string text = (hex ?? "").TrimStart('#');
            float Part(int i) => text.Length >= i + 2 && int.TryParse(text.Substring(i, 2), global::System.Globalization.NumberStyles.HexNumber, null, out int v) ? v / 255f : 0f;
            R = Part(0);
            G = Part(2);
            B = Part(4);
            A = text.Length >= 8 ? Part(6) : 1f;
        }

        public Color(float r, float g, float b, float a)
        {
            R = r; G = g; B = b; A = a;
        }

        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        public static readonly Color Black = new Color(0, 0, 0, 1);
        public static readonly Color White = new Color(1, 1, 1, 1);
        public static readonly Color Red = new Color(1, 0, 0, 1);
        public static readonly Color Green = new Color(0, 1, 0, 1);
    }
}
