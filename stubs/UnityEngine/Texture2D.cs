// Stand-in for the Unity engine (engine not available here): textures with a real pixel buffer; PNG and
// JPEG are encoded and decoded with System.Drawing (Mono's libgdiplus). Row 0 is the bottom row, as in Unity.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum TextureFormat { RGBA32 = 4, ARGB32 = 5, RGBAHalf = 17 }

    public class Texture : Object
    {
        public virtual int width { get; protected set; }
        public virtual int height { get; protected set; }

        /// <summary>No graphics device here: there is no native texture.</summary>
        public IntPtr GetNativeTexturePtr() => IntPtr.Zero;
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        /// <summary>
        /// Empty here, whereas in Unity it frees the texture's GPU resources.
        /// </summary>
        public void Release() { }
    }

    public class Texture2D : Texture
    {
        Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            // The format and mipChain arguments are ignored, so mipmapCount stays 1 and pixels are
            // kept as Color32, while Unity allocates the requested format and mip chain.
            Resize(width, height);
        }

        public int mipmapCount => 1;

        void Resize(int w, int h)
        {
            width = w;
            height = h;
            _pixels = new Color32[w * h];
        }

        internal override Object CloneAsset()
        {
            var copy = (Texture2D)base.CloneAsset();
            copy._pixels = (Color32[])_pixels.Clone();
            return copy;
        }

        /// <summary>
        /// Coordinates out of range are always clamped here, while Unity clamps or repeats them
        /// according to the wrap mode, which repeats by default.
        /// </summary>
        int Index(int x, int y) => Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1);

        public Color GetPixel(int x, int y) => _pixels[Index(x, y)];
        public void SetPixel(int x, int y, Color color) => _pixels[Index(x, y)] = color;

        /// <summary>Reads from the screen. Nothing is rendered here, so the screen is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height)
                        _pixels[(destY + y) * width + destX + x] = new Color32(0, 0, 0, 255);
        }

        /// <summary>
        /// Empty here, unlike Unity, which uploads to the GPU: SetPixel already writes into the
        /// buffer that GetPixel and the encoders read.
        /// </summary>
        public void Apply() { }

        public byte[] EncodeToPNG() => Encode(ImageFormat.Png, 100);
        public byte[] EncodeToJPG() => Encode(ImageFormat.Jpeg, 75);

        byte[] Encode(ImageFormat imageFormat, int quality)
        {
            using (var bmp = new Bitmap(Math.Max(width, 1), Math.Max(height, 1), PixelFormat.Format32bppArgb))
            using (var ms = new MemoryStream())
            {
                BitmapData data = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
                var row = new byte[width * 4];
                for (int y = 0; y < height; y++)
                {
                    for (int x = 0; x < width; x++)
                    {
                        Color32 c = _pixels[(height - 1 - y) * width + x];
                        row[x * 4] = c.b; row[x * 4 + 1] = c.g; row[x * 4 + 2] = c.r; row[x * 4 + 3] = c.a;
                    }
                    Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                }
                bmp.UnlockBits(data);
                if (imageFormat == ImageFormat.Jpeg)
                {
                    var codec = Array.Find(ImageCodecInfo.GetImageEncoders(), e => e.FormatID == ImageFormat.Jpeg.Guid);
                    var parameters = new EncoderParameters(1);
                    parameters.Param[0] = new EncoderParameter(System.Drawing.Imaging.Encoder.Quality, (long)quality);
                    bmp.Save(ms, codec, parameters);
                }
                else
                    bmp.Save(ms, imageFormat);
                return ms.ToArray();
            }
        }

        /// <summary>Decodes PNG or JPEG data into this texture (resized to the image); false if it is no image.</summary>
        public bool LoadImage(byte[] data, bool markNonReadable = false)
        {
            // markNonReadable is ignored, so the pixels stay readable, whereas Unity drops the CPU
            // copy when it is true.
            try
            {
                using (var src = new Bitmap(new MemoryStream(data)))
                using (var bmp = new Bitmap(src.Width, src.Height, PixelFormat.Format32bppArgb))
                {
                    using (Graphics g = Graphics.FromImage(bmp))
                        g.DrawImage(src, new Rectangle(0, 0, src.Width, src.Height));
                    Resize(bmp.Width, bmp.Height);
                    BitmapData bits = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                    var row = new byte[width * 4];
                    for (int y = 0; y < height; y++)
                    {
                        Marshal.Copy(bits.Scan0 + y * bits.Stride, row, 0, row.Length);
                        for (int x = 0; x < width; x++)
                            _pixels[(height - 1 - y) * width + x] = new Color32(row[x * 4 + 2], row[x * 4 + 1], row[x * 4], row[x * 4 + 3]);
                    }
                    bmp.UnlockBits(bits);
                }
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }

    public static class ScreenCapture
    {
        /// <summary>Writes a PNG of the screen (black: nothing is rendered here); a relative name goes to persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            var tex = new Texture2D(Screen.width, Screen.height);
            tex.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            File.WriteAllBytes(Path.IsPathRooted(filename) ? filename : Path.Combine(Application.persistentDataPath, filename), tex.EncodeToPNG());
        }
    }
}
