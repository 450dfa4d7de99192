// Replaces sharpPDF (the PDF writer, not available here): a page drawn through PDFsharp's XGraphics.
// Positions are sharpPDF's (origin bottom left, y upwards): text at its baseline, images and paragraphs from
// their bottom left and top left corners; addImage takes the height before the width.
using PdfSharp.Drawing;
using sharpPDF.Collections;
using sharpPDF.Elements;
using sharpPDF.Enumerators;
using sharpPDF.Fonts;

namespace sharpPDF
{
    public class pdfBasePage
    {
        internal readonly XGraphics Graphics;
        private readonly float _height;

        internal pdfBasePage(XGraphics graphics, float height)
        {
            Graphics = graphics;
            _height = height;
        }

        public void addText(string text, float x, float y, pdfAbstractFont font, int fontSize)
        {
            addText(text, x, y, font, fontSize, new pdfColor(0, 0, 0));
        }

        private void addText(string text, float x, float y, pdfAbstractFont font, int fontSize, pdfColor color)
        {
            Graphics.DrawString(text, font.Get(fontSize), new XSolidBrush(color.Color), x, _height - y);
        }

        public void addCenteredText(string text, float x, float y, pdfAbstractFont font, int fontSize, pdfColor color)
        {
            addText(text, x - font.getWordWidth(text, fontSize) / 2, y, font, fontSize, color);
        }

        public void addCenteredText(string text, float x, float y, pdfAbstractFont font, int fontSize)
        {
            addCenteredText(text, x, y, font, fontSize, new pdfColor(0, 0, 0));
        }

        public void addTextAlignedToRight(string text, float x, float y, pdfAbstractFont font, int fontSize)
        {
            addText(text, x - font.getWordWidth(text, fontSize), y, font, fontSize);
        }

        public void addParagraph(string text, float x, float y, pdfAbstractFont font, int fontSize, int lineHeight, int width)
        {
            var lines = textAdapter.formatParagraph(ref text, fontSize, font, width, 0, lineHeight, predefinedAlignment.csLeft);
            addParagraphWthMaxLineNumber(lines, x, y, font, fontSize, lineHeight, width, lines.Count);
        }

        public void addParagraphWthMaxLineNumber(paragraphLineList lines, float x, float y, pdfAbstractFont font, int fontSize, int lineHeight, int width, int maxLines)
        {
            for (int i = 0; i < lines.Count && i < maxLines; i++)
            {
                addText(lines[i].StrLine, x, y - (i + 1) * lineHeight, font, fontSize);
            }
        }

        public void addImage(pdfImageReference image, float x, float y, float height, float width)
        {
            Graphics.DrawImage(image.Image, x, _height - y - height, width, height);
        }

        public void drawLine(float x1, float y1, float x2, float y2)
        {
            drawLine(x1, y1, x2, y2, new pdfColor(0, 0, 0), 1);
        }

        public void drawLine(float x1, float y1, float x2, float y2, pdfColor color, int width)
        {
            drawLine(x1, y1, x2, y2, predefinedLineStyle.csNormal, color, width);
        }

        public void drawLine(float x1, float y1, float x2, float y2, predefinedLineStyle style, pdfColor color, int width)
        {
            var pen = new XPen(color.Color, width) { DashStyle = style == predefinedLineStyle.csOutlinedBig ? XDashStyle.Dash : XDashStyle.Solid };
            Graphics.DrawLine(pen, x1, _height - y1, x2, _height - y2);
        }

        public void drawCircle(float x, float y, float radius, pdfColor strokeColor, pdfColor fillColor)
        {
            Graphics.DrawEllipse(new XPen(strokeColor.Color), new XSolidBrush(fillColor.Color), x - radius, _height - y - radius, 2 * radius, 2 * radius);
        }
    }

    public class pdfPage : pdfBasePage
    {
        internal pdfPage(XGraphics graphics, float height) : base(graphics, height)
        {
        }
    }
}
