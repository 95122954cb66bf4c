// Stand-in for Xfinium.Pdf's flow document content (Xfinium.Pdf.FlowDocument): text, headings,
// images and tables that a flow document lays out onto pages. Written from the report modules'
// calls.
using System;
using System.Collections.Generic;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;
using Xfinium.Pdf.LogicalStructure;

namespace Xfinium.Pdf.FlowDocument
{
    /// <summary>Space around a piece of content or inside a cell, in points.</summary>
    public class PdfFlowContentMargins
    {
        public PdfFlowContentMargins()
        {
        }

        internal PdfFlowContentMargins(double left, double top, double right, double bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public double Top { get; set; }
        public double Bottom { get; set; }
        public double Left { get; set; }
        public double Right { get; set; }
    }

    /// <summary>The pens of a cell's four sides; a null side draws no line.</summary>
    public class PdfFlowContentBorders
    {
        public PdfPen Top { get; set; }
        public PdfPen Bottom { get; set; }
        public PdfPen Left { get; set; }
        public PdfPen Right { get; set; }
    }

    /// <summary>Something a flow document lays out.</summary>
    public abstract class PdfFlowContent
    {
        public PdfFlowContentMargins InnerMargins { get; set; } = new PdfFlowContentMargins();
    }

    /// <summary>Formatted paragraphs that wrap to the width available and may run over pages.</summary>
    public class PdfFlowTextContent : PdfFlowContent
    {
        public PdfFlowTextContent(PdfFormattedContent content)
        {
            Content = content ?? throw new ArgumentNullException(nameof(content));
        }

        internal PdfFormattedContent Content { get; }
    }

    /// <summary>Text that is also a heading: GenerateTableOfContents lists it, by level.</summary>
    public class PdfFlowHeadingContent : PdfFlowTextContent
    {
        public PdfFlowHeadingContent(PdfFormattedContent content) : base(content)
        {
        }

        public int Level { get; set; } = 1;
    }

    /// <summary>An image drawn at a given size and placed in the width available.</summary>
    public class PdfFlowImageContent : PdfFlowContent
    {
        public PdfFlowImageContent(PdfImage image, double width, double height)
        {
            Image = image ?? throw new ArgumentNullException(nameof(image));
            Width = width;
            Height = height;
        }

        internal PdfImage Image { get; }
        internal double Width { get; }
        internal double Height { get; }
        public PdfGraphicAlign HorizontalAlign { get; set; } = PdfGraphicAlign.Near;
        public PdfGraphicAlign VerticalAlign { get; set; } = PdfGraphicAlign.Near;
    }

    /// <summary>A table of equal-width columns; header rows repeat on each page it runs over.</summary>
    public class PdfFlowTableContent : PdfFlowContent
    {
        public PdfFlowTableContent(int columns)
        {
            Columns = columns;
        }

        internal int Columns { get; }
        public List<PdfFlowTableRow> HeaderRows { get; } = new List<PdfFlowTableRow>();
        public List<PdfFlowTableRow> Rows { get; } = new List<PdfFlowTableRow>();
    }

    /// <summary>One table row.</summary>
    public class PdfFlowTableRow
    {
        public List<PdfFlowTableCell> Cells { get; } = new List<PdfFlowTableCell>();
        public PdfBrush Background { get; set; }
        public bool EnableRowSplit { get; set; }
        public double MinHeight { get; set; }
    }

    /// <summary>One table cell.</summary>
    public abstract class PdfFlowTableCell
    {
        public PdfBrush Background { get; set; }
        public PdfFlowContentBorders Borders { get; set; } = new PdfFlowContentBorders();
        public uint ColSpan { get; set; } = 1;
        public uint RowSpan { get; set; } = 1;
        public PdfFlowContentMargins InnerMargins { get; set; } = new PdfFlowContentMargins();
        public PdfStructureElement StructureElement { get; set; }

        internal abstract IEnumerable<PdfFlowContent> GetContents();
    }

    /// <summary>A cell holding any number of contents, one under the other.</summary>
    public class PdfFlowTableCompositeCell : PdfFlowTableCell
    {
        public List<PdfFlowContent> Content { get; } = new List<PdfFlowContent>();

        internal override IEnumerable<PdfFlowContent> GetContents() => Content;
    }
}
