// Replaces sharpPDF (the PDF writer, not available here): breaks a text into lines no wider than a width in points,
// at spaces (a word wider than the line at a character) and at line breaks. With maxLines above 0 it stops there
// and leaves the rest in the text; otherwise the text is used up.
using sharpPDF.Collections;
using sharpPDF.Enumerators;
using sharpPDF.Fonts;

namespace sharpPDF
{
    public static class textAdapter
    {
        public static paragraphLineList formatParagraph(ref string text, int fontSize, pdfAbstractFont font, int width, int maxLines, int lineHeight, predefinedAlignment alignment)
        {
            var lines = new paragraphLineList();
            int start = 0;
            while (start < text.Length && (maxLines <= 0 || lines.Count < maxLines))
            {
                int end = text.IndexOf('\n', start);
                int cut = end < 0 ? text.Length : end;
                while (cut > start + 1 && font.getWordWidth(text.Substring(start, cut - start), fontSize) > width)
                {
                    int space = text.LastIndexOf(' ', cut - 1, cut - start);
                    cut = space > start ? space : cut - 1;
                }
                lines.Add(new paragraphLine(text.Substring(start, cut - start).TrimEnd()));
                start = cut < text.Length && (text[cut] == ' ' || text[cut] == '\n') ? cut + 1 : cut;
            }
            text = text.Substring(start);
            return lines;
        }
    }
}
