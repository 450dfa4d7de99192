// Replaces sharpPDF (the PDF writer, not available here): a TrueType font read from its file, measured and drawn by PDFsharp.
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;

namespace sharpPDF.Fonts
{
    public class pdfAbstractFont
    {
        private static readonly XGraphics measure;
        private readonly string _fontFilePath;
        private readonly Dictionary<int, XFont> _sizes = new Dictionary<int, XFont>();

        static pdfAbstractFont()
        {
            GlobalFontSettings.FontResolver = new FileFontResolver();
            measure = XGraphics.CreateMeasureContext(new XSize(595, 842), XGraphicsUnit.Point, XPageDirection.Downwards);
        }

        internal pdfAbstractFont(string fontFilePath)
        {
            _fontFilePath = Path.GetFullPath(fontFilePath);
            if (!File.Exists(_fontFilePath))
            {
                throw new FileNotFoundException("Font file not found.", fontFilePath);
            }
        }

        internal XFont Get(int fontSize)
        {
            if (!_sizes.TryGetValue(fontSize, out var font))
            {
                _sizes[fontSize] = font = new XFont(_fontFilePath, fontSize);
            }
            return font;
        }

        public float getWordWidth(string text, int fontSize)
        {
            return (float)measure.MeasureString(text, Get(fontSize)).Width;
        }

        /// <summary>The family name of each font is the path of its file.</summary>
        private class FileFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(familyName);
            }

            public byte[] GetFont(string faceName)
            {
                return File.ReadAllBytes(faceName);
            }
        }
    }
}
