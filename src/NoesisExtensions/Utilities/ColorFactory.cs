using Noesis;

namespace NoesisExtensions.Utilities
{
    /// <summary>Noesis colours from channels between 0 and 1, or from a hex string ("#RRGGBB", "RRGGBB", "#AARRGGBB").</summary>
    public static class ColorFactory
    {
        public static Color FromRgb(float r, float g, float b)
        {
            return FromRgba(r, g, b, 1f);
        }

        public static Color FromRgba(float r, float g, float b, float a)
        {
            return Color.FromScRgb(a, r, g, b);
        }

        public static Color FromRgb(string hex)
        {
            return Color.Parse(hex.StartsWith("#") ? hex : "#" + hex);
        }
    }
}
