// Replaces sharpPDF (the PDF writer, not available here): the alignments and line styles PdfService names.
namespace sharpPDF.Enumerators
{
    public enum predefinedAlignment { csLeft, csCenter }

    public enum predefinedLineStyle { csNormal, csOutlinedBig }
}
