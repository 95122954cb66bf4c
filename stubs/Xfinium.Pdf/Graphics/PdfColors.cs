// Stand-in for Xfinium.Pdf's colours, brushes and pens (Xfinium.Pdf.Graphics), written from the
// report modules' calls. The values are handed on to PDFsharp when a document is saved.
using PdfSharp.Drawing;

namespace Xfinium.Pdf.Graphics
{
    /// <summary>A colour a brush or pen paints with.</summary>
    public abstract class PdfColor
    {
        internal abstract XColor ToXColor();
    }

    /// <summary>An RGB colour with 0–255 channels.</summary>
    public class PdfRgbColor : PdfColor
    {
        public PdfRgbColor(byte r, byte g, byte b)
        {
            R = r;
            G = g;
            B = b;
        }

        internal byte R { get; }
        internal byte G { get; }
        internal byte B { get; }

        public static PdfRgbColor Black => new PdfRgbColor(0, 0, 0);

        internal override XColor ToXColor() => XColor.FromArgb(R, G, B);
    }

    /// <summary>Fills shapes and text with one colour.</summary>
    public class PdfBrush
    {
        internal PdfBrush()
        {
            Color = PdfRgbColor.Black;
        }

        public PdfBrush(PdfColor color)
        {
            Color = color;
        }

        internal PdfColor Color { get; }

        /// <summary>Null when the brush paints nothing (no colour).</summary>
        internal XBrush ToXBrush() => Color == null ? null : new XSolidBrush(Color.ToXColor());
    }

    /// <summary>Strokes lines and outlines.</summary>
    public class PdfPen
    {
        public PdfPen()
        {
            Color = PdfRgbColor.Black;
            Width = 1;
        }

        public PdfPen(PdfColor color, double width)
        {
            Color = color;
            Width = width;
        }

        public PdfColor Color { get; set; }
        public double Width { get; set; }
        public double[] DashPattern { get; set; }
        public double DashOffset { get; set; }

        /// <summary>Null when the pen draws nothing (no colour or no width).</summary>
        internal XPen ToXPen()
        {
            if (Color == null || Width <= 0)
            {
                return null;
            }

            var pen = new XPen(Color.ToXColor(), Width);
            if (DashPattern != null && DashPattern.Length > 0)
            {
                // PDFsharp measures dashes in pen widths; Xfinium's pattern is in points.
                var pattern = new double[DashPattern.Length];
                for (int i = 0; i < pattern.Length; i++)
                {
                    pattern[i] = DashPattern[i] / Width;
                }
                pen.DashPattern = pattern;
                pen.DashOffset = DashOffset / Width;
            }
            return pen;
        }
    }
}
