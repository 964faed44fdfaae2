// Stand-in for Unity's UnityEngine.Color32 and ColorUtility (plain, for running the game's scripts without the engine).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Color32 : IEquatable<Color32>
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        public bool Equals(Color32 o) => r == o.r && g == o.g && b == o.b && a == o.a;
        public override bool Equals(object o) => o is Color32 c && Equals(c);
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public static class ColorUtility
    {
        // "#RGB", "#RGBA", "#RRGGBB", "#RRGGBBAA", or a color name (red, cyan, blue, darkblue, lightblue, purple, yellow,
        // lime, fuchsia, white, silver, grey/gray, black, orange, brown, maroon, green, olive, navy, teal, aqua, magenta).

        private static string NamedHex(string name) => name switch
        {
            "red" => "#ff0000", "cyan" => "#00ffff", "aqua" => "#00ffff", "blue" => "#0000ff", "darkblue" => "#0000a0",
            "lightblue" => "#add8e6", "purple" => "#800080", "yellow" => "#ffff00", "lime" => "#00ff00", "fuchsia" => "#ff00ff",
            "magenta" => "#ff00ff", "white" => "#ffffff", "silver" => "#c0c0c0", "grey" => "#808080", "gray" => "#808080",
            "black" => "#000000", "orange" => "#ffa500", "brown" => "#a52a2a", "maroon" => "#800000", "green" => "#008000",
            "olive" => "#808000", "navy" => "#000080", "teal" => "#008080",
            _ => null,
        };

        public static string ToHtmlStringRGB(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}", c.r, c.g, c.b);
        }

        public static string ToHtmlStringRGBA(Color color)
        {
            Color32 c = color;
            return string.Format(CultureInfo.InvariantCulture, "{0:X2}{1:X2}{2:X2}{3:X2}", c.r, c.g, c.b, c.a);
        }
    }
}
