// Replaces sharpPDF (the PDF writer, not available here): the lines of a paragraph as textAdapter breaks them.
using System.Collections.Generic;

namespace sharpPDF.Collections
{
    public class paragraphLine
    {
        public string StrLine { get; }

        public paragraphLine(string strLine)
        {
            StrLine = strLine;
        }
    }

    public class paragraphLineList : List<paragraphLine>
    {
    }
}
