// Stand-in for NoesisGUI (the UI library is not available here): value types, brushes, geometry, transforms, textures.
// Nothing is rendered: these only hold their values (Geometry keeps the path string it was parsed from).
using System;
using System.Globalization;
using System.Linq;

namespace Noesis
{
    public enum Visibility { Visible, Hidden, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    /// <summary>
    /// Only Single is defined here; the library's SelectionMode also has Multiple and Extended.
    /// </summary>
    public enum SelectionMode { Single }

    internal static class Floats
    {
        public static float[] Parse(string s) => s.Split(new[] { ',', ' ' }, StringSplitOptions.RemoveEmptyEntries)
            .Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
    }

    public struct Point
    {
        public Point(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }

        public static Vector operator -(Point a, Point b) => new Vector(a.X - b.X, a.Y - b.Y);
        public static Point operator -(Point a, Vector b) => new Point(a.X - b.X, a.Y - b.Y);
        public static bool operator ==(Point a, Point b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(Point a, Point b) => !(a == b);
        public override bool Equals(object obj) => obj is Point p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() << 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }

    public struct Vector
    {
        public Vector(float x, float y) { X = x; Y = y; }
        public float X { get; set; }
        public float Y { get; set; }
        public static Vector operator +(Vector a, Vector b) => new Vector(a.X + b.X, a.Y + b.Y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0},{1}", X, Y);
    }

    public struct Size
    {
        public Size(float width, float height) { Width = width; Height = height; }
        public float Width { get; set; }
        public float Height { get; set; }
    }

    public struct Thickness
    {
        public Thickness(float uniform) : this(uniform, uniform, uniform, uniform) { }
        public Thickness(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Right { get; set; }
        public float Bottom { get; set; }

        public static Thickness Parse(string s)
        {
            var f = Floats.Parse(s);
            return f.Length == 1 ? new Thickness(f[0]) : f.Length == 2 ? new Thickness(f[0], f[1], f[0], f[1]) : new Thickness(f[0], f[1], f[2], f[3]);
        }
    }

    public enum FontWeight { Normal = 400, Bold = 700 }

    /// <summary>A colour with channels from 0 to 1.</summary>
    public struct Color
    {
        public float A { get; set; }
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }

        public static Color FromArgb(int a, int r, int g, int b) => new Color { A = a / 255f, R = r / 255f, G = g / 255f, B = b / 255f };
        public static Color FromRgb(int r, int g, int b) => FromArgb(255, r, g, b);
        public static Color FromScRgb(float a, float r, float g, float b) => new Color { A = a, R = r, G = g, B = b };

        public static Color Parse(string s)
        {
            s = s.Trim();
            if (!s.StartsWith("#"))
            {
                var named = typeof(Colors).GetProperty(s, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.IgnoreCase);
                if (named == null) throw new FormatException("Unknown color '" + s + "'");
                return (Color)named.GetValue(null);
            }
            // The hex digits are read as one number, with alpha 255 when there are six digits or
            // fewer. Short forms are not expanded digit by digit as XAML colour strings are, so
            // #F00 gives R 0, G 15, B 0.
            uint v = uint.Parse(s.Substring(1), NumberStyles.HexNumber);
            if (s.Length <= 7) v |= 0xFF000000;
            return FromArgb((int)(v >> 24), (int)(v >> 16) & 255, (int)(v >> 8) & 255, (int)v & 255);
        }

    }

    /// <summary>
    /// Only three named colours exist here, and Color.Parse accepts only these names; the library's
    /// Colors has the full named set.
    /// </summary>
    public static class Colors
    {
        public static Color Black => Color.FromRgb(0, 0, 0);
        public static Color White => Color.FromRgb(255, 255, 255);
        public static Color Gray => Color.FromRgb(128, 128, 128);
    }

    public class Animatable : DependencyObject { }

    public abstract class Brush : Animatable
    {
        public static Brush Parse(string s) => new SolidColorBrush(Color.Parse(s));
    }

    public class SolidColorBrush : Brush
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register("Color", typeof(Color), typeof(SolidColorBrush));
        public SolidColorBrush() { }
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get => (Color)GetValue(ColorProperty); set => SetValue(ColorProperty, value); }
    }

    public class Geometry : Animatable
    {
        public string Data { get; private set; }
        public static Geometry Parse(string source) => new Geometry { Data = source };
        public override string ToString() => Data;
    }

    public abstract class Transform : Animatable { }

    public class TranslateTransform : Transform
    {
        public static readonly DependencyProperty XProperty = DependencyProperty.Register("X", typeof(float), typeof(TranslateTransform));
        public static readonly DependencyProperty YProperty = DependencyProperty.Register("Y", typeof(float), typeof(TranslateTransform));
        public float X { get => (float)GetValue(XProperty); set => SetValue(XProperty, value); }
        public float Y { get => (float)GetValue(YProperty); set => SetValue(YProperty, value); }
    }

    public abstract class ImageSource : Animatable { }

    /// <summary>A native texture handle (from Noesis_WrapTexture) or nothing.</summary>
    public class Texture
    {
        /// <summary>
        /// Both arguments are ignored and nothing is kept, unlike the library's Texture, which
        /// wraps the native pointer.
        /// </summary>
        public Texture(IntPtr nativePointer, bool memoryOwn) { }
    }

    /// <summary>An image source holding a Unity texture or a Noesis texture.</summary>
    public class TextureSource : ImageSource
    {
        public TextureSource(UnityEngine.Texture texture) { UnityTexture = texture; }
        /// <summary>
        /// The Noesis texture is dropped, so UnityTexture stays null.
        /// </summary>
        public TextureSource(Texture texture) { }
        public UnityEngine.Texture UnityTexture { get; set; }
    }

}
