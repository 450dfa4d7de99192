// Replaces sharpPDF (the PDF writer, not available here): the pixel size of an image (JPEG as the previews are), read by PDFsharp.
using System.IO;
using PdfSharp.Drawing;

namespace sharpPDF
{
    public static class JPEGUtils
    {
        public static Size GetJpegImageSize(byte[] image)
        {
            using (var xImage = XImage.FromStream(new MemoryStream(image)))
            {
                return new Size { w = xImage.PixelWidth, h = xImage.PixelHeight };
            }
        }
    }

    public struct Size
    {
        public int w;
        public int h;
    }
}
