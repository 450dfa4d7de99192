// Replaces sharpPDF (the PDF writer, not available here): an RGB colour (0-255 each).
using PdfSharp.Drawing;

namespace sharpPDF
{
    public class pdfColor
    {
        internal readonly XColor Color;

        public pdfColor(int red, int green, int blue)
        {
            Color = XColor.FromArgb(red, green, blue);
        }
    }
}
