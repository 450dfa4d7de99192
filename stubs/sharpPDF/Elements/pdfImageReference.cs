// Replaces sharpPDF (the PDF writer, not available here): an image added once to a document and drawn on its pages.
using PdfSharp.Drawing;

namespace sharpPDF.Elements
{
    public class pdfImageReference
    {
        internal readonly XImage Image;

        internal pdfImageReference(XImage image)
        {
            Image = image;
        }
    }
}
