// Stand-in for Xfinium.Pdf's logical structure element (tagged PDF), written from the report
// modules' calls. Cells carry it as a marker; the stand-in writes untagged PDF.
namespace Xfinium.Pdf.LogicalStructure
{
    /// <summary>A node of a tagged PDF's structure tree.</summary>
    public class PdfStructureElement
    {
    }
}
