// Stand-in for Xfinium.Pdf's formatted text (Xfinium.Pdf.Graphics.FormattedContent), written from
// the report modules' calls: paragraphs of text blocks, each block with its own font and colours.
using System.Collections.Generic;

namespace Xfinium.Pdf.Graphics.FormattedContent
{
    /// <summary>Paragraphs laid out one under the other.</summary>
    public class PdfFormattedContent
    {
        public List<PdfFormattedParagraph> Paragraphs { get; } = new List<PdfFormattedParagraph>();
    }

    /// <summary>How LineSpacing is read: a multiple of the font's line height, or points.</summary>
    public enum PdfFormattedParagraphLineSpacing
    {
        Multiple,
        Fixed
    }

    /// <summary>A paragraph: text blocks wrapped into lines.</summary>
    public class PdfFormattedParagraph
    {
        public List<PdfFormattedTextBlock> Blocks { get; } = new List<PdfFormattedTextBlock>();
        public PdfBrush BackgroundColor { get; set; }
        public PdfStringHorizontalAlign HorizontalAlign { get; set; } = PdfStringHorizontalAlign.Left;
        public double FirstLineIndent { get; set; }
        public double LeftIndentation { get; set; }
        public double RightIndentation { get; set; }

        /// <summary>Read by LineSpacingMode; 0 (unset) means single spacing.</summary>
        public double LineSpacing { get; set; }
        public PdfFormattedParagraphLineSpacing LineSpacingMode { get; set; }
        public double SpacingBefore { get; set; }
        public double SpacingAfter { get; set; }
    }

    /// <summary>A run of text in one font and colour.</summary>
    public class PdfFormattedTextBlock
    {
        private PdfFont _font;

        public string Text { get; set; }
        public PdfBrush TextColor { get; set; }
        public PdfBrush BackgroundColor { get; set; }

        /// <summary>The font's size and style are taken as they are when it is set.</summary>
        public PdfFont Font
        {
            get => _font;
            set
            {
                _font = value;
                FontSpec = value?.Snapshot();
            }
        }

        internal FontSpec FontSpec { get; private set; }
    }
}
