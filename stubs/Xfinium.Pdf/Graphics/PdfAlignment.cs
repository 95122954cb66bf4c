// Stand-in for Xfinium.Pdf's alignment enums, written from the report modules' calls.
namespace Xfinium.Pdf.Graphics
{
    /// <summary>Horizontal placement of text in its line.</summary>
    public enum PdfStringHorizontalAlign
    {
        Left,
        Center,
        Right
    }

    /// <summary>Vertical placement of text against its anchor.</summary>
    public enum PdfStringVerticalAlign
    {
        Top,
        Middle,
        Bottom
    }

    /// <summary>Placement of a graphic in its box: Near is left/top, Far is right/bottom.</summary>
    public enum PdfGraphicAlign
    {
        Near,
        Center,
        Far
    }
}
