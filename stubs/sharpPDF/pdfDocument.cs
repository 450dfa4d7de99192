// Replaces sharpPDF (the PDF writer, not available here): the members PdfService calls, handing the PDF writing on to PDFsharp.
// sharpPDF's coordinates are points (1/72 inch) with the origin at the page's bottom left and y growing upwards.
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using sharpPDF.Elements;
using sharpPDF.Fonts;

namespace sharpPDF
{
    public class pdfDocument
    {
        private readonly PdfDocument _document = new PdfDocument();
        private readonly Dictionary<string, pdfAbstractFont> _fonts = new Dictionary<string, pdfAbstractFont>();
        private readonly Dictionary<string, pdfImageReference> _images = new Dictionary<string, pdfImageReference>();
        private readonly List<pdfPage> _pages = new List<pdfPage>();

        public pdfDocument(string title, string author)
        {
            _document.Info.Title = title;
            _document.Info.Author = author;
        }

        public void addTrueTypeFont(string fontFilePath, string fontReferenceName)
        {
            _fonts[fontReferenceName] = new pdfAbstractFont(fontFilePath);
        }

        public pdfAbstractFont getFontReference(string fontReferenceName)
        {
            return _fonts[fontReferenceName];
        }

        public void addImageReference(byte[] image, string imageName)
        {
            _images[imageName] = new pdfImageReference(XImage.FromStream(new MemoryStream(image)));
        }

        public pdfImageReference getImageReference(string imageName)
        {
            return _images[imageName];
        }

        public pdfPage addPage(int height, int width)
        {
            var page = _document.AddPage();
            page.Width = XUnit.FromPoint(width);
            page.Height = XUnit.FromPoint(height);
            var result = new pdfPage(XGraphics.FromPdfPage(page), height);
            _pages.Add(result);
            return result;
        }

        public void createPDF(string outputFile)
        {
            _pages.ForEach(p => p.Graphics.Dispose());
            _document.Save(outputFile);
        }
    }
}
