// Stand-in for Xfinium.Pdf's string drawing options, written from the report modules' calls.
namespace Xfinium.Pdf.Graphics
{
    /// <summary>How a string looks: font, fill brush and outline pen.</summary>
    public class PdfStringAppearanceOptions
    {
        public PdfFont Font { get; set; }
        public PdfBrush Brush { get; set; }
        public PdfPen Pen { get; set; }
    }

    /// <summary>Where a string goes: the top-left corner of the text, in points from the page's
    /// top-left corner.</summary>
    public class PdfStringLayoutOptions
    {
        public double X { get; set; }
        public double Y { get; set; }
    }
}
