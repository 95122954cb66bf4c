// Part of the Xfinium.Pdf stand-in: the layout that turns a flow document's content into pages.
// Everything is cut into rows (a line of text, an image, a table row) that are placed top to bottom
// and start a new page when the current one is full.
using System;
using System.Collections.Generic;
using System.Linq;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Xfinium.Pdf.FlowDocument
{
    internal sealed class LayoutRow
    {
        public double Height;
        public Action<PdfGraphics, double, double> Draw;
        public (int Level, string Title)? Bookmark;
    }

    internal sealed class FlowLayout
    {
        private readonly double _width;
        private readonly double _height;
        private readonly PdfFlowContentMargins _margins;
        private readonly bool _bookmarks;

        private PdfPage _page;
        private double _y;
        private double _bottom;
        private bool _hasContent;
        private List<PdfFlowContent> _header;
        private List<PdfFlowContent> _footer;

        public FlowLayout(double width, double height, PdfFlowContentMargins margins, bool bookmarks)
        {
            _width = width;
            _height = height;
            _margins = margins ?? new PdfFlowContentMargins();
            _bookmarks = bookmarks;
        }

        public List<PdfPage> Pages { get; } = new List<PdfPage>();

        private double Left => _margins.Left;
        private double ContentWidth => Math.Max(1, _width - _margins.Left - _margins.Right);

        public void Place(FlowItem item)
        {
            if (item.SetHeader || item.SetFooter)
            {
                if (item.SetHeader) _header = item.Header;
                if (item.SetFooter) _footer = item.Footer;
                // A page with nothing on it yet is made again with the new header and footer.
                if (_page != null && !_hasContent)
                {
                    Pages.Remove(_page);
                    _page = null;
                }
            }

            if (item.PageBreak)
            {
                if (_page != null && _hasContent)
                {
                    _page = null;
                }
                return;
            }

            if (item.Content != null)
            {
                PlaceContent(item.Content);
            }
        }

        private void NewPage()
        {
            _page = new PdfPage(_width, _height);
            Pages.Add(_page);
            _hasContent = false;
            _y = _margins.Top;
            _bottom = _height - _margins.Bottom;

            var graphics = _page.Graphics;
            if (_header != null)
            {
                foreach (var content in _header.Where(c => c != null))
                {
                    _y += DrawBlock(content, graphics, Left, _y, ContentWidth);
                }
            }

            if (_footer != null)
            {
                double footerHeight = _footer.Where(c => c != null).Sum(c => MeasureBlock(c, ContentWidth));
                double y = _bottom - footerHeight;
                foreach (var content in _footer.Where(c => c != null))
                {
                    y += DrawBlock(content, graphics, Left, y, ContentWidth);
                }
                _bottom -= footerHeight;
            }
        }

        private void EnsurePage()
        {
            if (_page == null)
            {
                NewPage();
            }
        }

        private void PlaceRow(LayoutRow row, double x)
        {
            EnsurePage();
            if (_y + row.Height > _bottom + 0.01 && _hasContent)
            {
                NewPage();
            }
            row.Draw?.Invoke(_page.Graphics, x, _y);
            if (row.Bookmark.HasValue && _bookmarks)
            {
                _page.Bookmarks.Add(row.Bookmark.Value);
            }
            _y += row.Height;
            _hasContent = true;
        }

        private void PlaceContent(PdfFlowContent content)
        {
            EnsurePage();
            var margins = content.InnerMargins ?? new PdfFlowContentMargins();
            double x = Left + margins.Left;
            double width = Math.Max(1, ContentWidth - margins.Left - margins.Right);
            _y += margins.Top;

            if (content is PdfFlowTableContent table)
            {
                PlaceTable(table, x, width);
            }
            else
            {
                foreach (var row in RowsOf(content, width, _bottom - _margins.Top))
                {
                    PlaceRow(row, x);
                }
            }

            _y += margins.Bottom;
        }

        private void PlaceTable(PdfFlowTableContent table, double x, double width)
        {
            if (table.Columns <= 0)
            {
                return;
            }

            var headerRows = table.HeaderRows.Select(r => TableRow(r, table.Columns, width)).ToList();
            var dataRows = table.Rows.Select(r => TableRow(r, table.Columns, width)).ToList();
            double headerHeight = headerRows.Sum(r => r.Height);
            double firstHeight = headerHeight + (dataRows.Count > 0 ? dataRows[0].Height : 0);

            if (_y + firstHeight > _bottom + 0.01 && _hasContent)
            {
                NewPage();
            }
            foreach (var row in headerRows) PlaceRow(row, x);

            foreach (var row in dataRows)
            {
                if (_y + row.Height > _bottom + 0.01 && _hasContent)
                {
                    // The table goes on over the page, under its header rows again.
                    NewPage();
                    foreach (var header in headerRows) PlaceRow(header, x);
                }
                PlaceRow(row, x);
            }
        }

        // ---- content in a box (cells, headers, footers) -------------------------------------

        private static double MeasureBlock(PdfFlowContent content, double width)
        {
            var margins = content.InnerMargins ?? new PdfFlowContentMargins();
            double inner = Math.Max(1, width - margins.Left - margins.Right);
            return margins.Top + RowsOf(content, inner, double.MaxValue).Sum(r => r.Height) + margins.Bottom;
        }

        private static double DrawBlock(PdfFlowContent content, PdfGraphics graphics, double x, double y, double width)
        {
            var margins = content.InnerMargins ?? new PdfFlowContentMargins();
            double inner = Math.Max(1, width - margins.Left - margins.Right);
            double top = y + margins.Top;
            foreach (var row in RowsOf(content, inner, double.MaxValue))
            {
                row.Draw?.Invoke(graphics, x + margins.Left, top);
                top += row.Height;
            }
            return top + margins.Bottom - y;
        }

        private static IEnumerable<LayoutRow> RowsOf(PdfFlowContent content, double width, double maxHeight)
        {
            switch (content)
            {
                case PdfFlowTextContent text:
                    return TextRows(text, width);
                case PdfFlowImageContent image:
                    return new[] { ImageRow(image, width, maxHeight) };
                case PdfFlowTableContent table:
                    if (table.Columns <= 0) return Array.Empty<LayoutRow>();
                    return table.HeaderRows.Concat(table.Rows).Select(r => TableRow(r, table.Columns, width)).ToList();
                default:
                    return Array.Empty<LayoutRow>();
            }
        }

        // ---- images ---------------------------------------------------------------------------

        private static LayoutRow ImageRow(PdfFlowImageContent content, double width, double maxHeight)
        {
            double w = Math.Max(0, content.Width);
            double h = Math.Max(0, content.Height);
            // An image wider than the space, or taller than a page, is scaled down to fit.
            double scale = 1;
            if (w > width && w > 0) scale = width / w;
            if (h * scale > maxHeight && h > 0) scale = maxHeight / h;
            w *= scale;
            h *= scale;

            double offset = 0;
            switch (content.HorizontalAlign)
            {
                case PdfGraphicAlign.Center: offset = (width - w) / 2; break;
                case PdfGraphicAlign.Far: offset = width - w; break;
            }

            var image = content.Image;
            return new LayoutRow
            {
                Height = h,
                Draw = (g, x, y) => g.DrawImage(image, x + offset, y, w, h)
            };
        }

        // ---- tables -----------------------------------------------------------------------------

        private static LayoutRow TableRow(PdfFlowTableRow row, int columns, double width)
        {
            double columnWidth = width / columns;
            var placed = new List<(PdfFlowTableCell Cell, double X, double Width, double Height)>();
            int column = 0;
            foreach (var cell in row.Cells)
            {
                if (cell == null) continue;
                if (column >= columns) break;
                int span = (int)Math.Max(1u, cell.ColSpan);
                span = Math.Min(span, columns - column);
                double cellWidth = span * columnWidth;
                var margins = cell.InnerMargins ?? new PdfFlowContentMargins();
                double inner = Math.Max(1, cellWidth - margins.Left - margins.Right);
                double height = margins.Top + margins.Bottom
                    + cell.GetContents().Where(c => c != null).Sum(c => MeasureBlock(c, inner));
                placed.Add((cell, column * columnWidth, cellWidth, height));
                column += span;
            }

            double rowHeight = Math.Max(row.MinHeight, placed.Count == 0 ? 0 : placed.Max(p => p.Height));
            var background = row.Background;
            return new LayoutRow
            {
                Height = rowHeight,
                Draw = (g, x, y) =>
                {
                    if (background != null)
                    {
                        g.DrawRectangle(null, background, x, y, width, rowHeight);
                    }
                    foreach (var (cell, cellX, cellWidth, _) in placed)
                    {
                        DrawCell(g, cell, x + cellX, y, cellWidth, rowHeight);
                    }
                }
            };
        }

        private static void DrawCell(PdfGraphics g, PdfFlowTableCell cell, double x, double y, double width, double height)
        {
            if (cell.Background != null)
            {
                g.DrawRectangle(null, cell.Background, x, y, width, height);
            }

            var margins = cell.InnerMargins ?? new PdfFlowContentMargins();
            double inner = Math.Max(1, width - margins.Left - margins.Right);
            double top = y + margins.Top;
            foreach (var content in cell.GetContents().Where(c => c != null))
            {
                top += DrawBlock(content, g, x + margins.Left, top, inner);
            }

            var borders = cell.Borders;
            if (borders != null)
            {
                if (borders.Top != null) g.DrawLine(borders.Top, x, y, x + width, y);
                if (borders.Bottom != null) g.DrawLine(borders.Bottom, x, y + height, x + width, y + height);
                if (borders.Left != null) g.DrawLine(borders.Left, x, y, x, y + height);
                if (borders.Right != null) g.DrawLine(borders.Right, x + width, y, x + width, y + height);
            }
        }

        // ---- text ---------------------------------------------------------------------------

        private sealed class Piece
        {
            public string Text;
            public FontSpec Font;
            public PdfBrush TextBrush;
            public PdfBrush Background;
        }

        private sealed class Word
        {
            public bool SpaceBefore;
            public bool Break;
            public readonly List<Piece> Pieces = new List<Piece>();
        }

        private sealed class Fragment
        {
            public string Text;
            public FontSpec Font;
            public PdfBrush TextBrush;
            public PdfBrush Background;
            public double X;
            public double Width;
        }

        private sealed class Line
        {
            public readonly List<Fragment> Fragments = new List<Fragment>();
            public double Width;
            public FontSpec EmptyFont;
        }

        private static IEnumerable<LayoutRow> TextRows(PdfFlowTextContent content, double width)
        {
            var rows = new List<LayoutRow>();
            bool first = true;
            foreach (var paragraph in content.Content.Paragraphs)
            {
                if (paragraph == null) continue;
                var paragraphRows = ParagraphRows(paragraph, width);
                if (first && content is PdfFlowHeadingContent heading && paragraphRows.Count > 0)
                {
                    string title = string.Join("", content.Content.Paragraphs
                        .Where(p => p != null)
                        .SelectMany(p => p.Blocks)
                        .Select(b => b?.Text ?? "")).Trim();
                    paragraphRows[0].Bookmark = (Math.Max(1, heading.Level), title);
                    first = false;
                }
                rows.AddRange(paragraphRows);
            }
            return rows;
        }

        private static List<LayoutRow> ParagraphRows(PdfFormattedParagraph paragraph, double width)
        {
            var rows = new List<LayoutRow>();
            if (paragraph.SpacingBefore > 0)
            {
                rows.Add(new LayoutRow { Height = paragraph.SpacingBefore });
            }

            double availableOther = Math.Max(1, width - paragraph.LeftIndentation - paragraph.RightIndentation);
            double availableFirst = Math.Max(1, availableOther - paragraph.FirstLineIndent);
            var lines = Wrap(paragraph, availableFirst, availableOther);
            var background = paragraph.BackgroundColor;

            for (int i = 0; i < lines.Count; i++)
            {
                var line = lines[i];
                double natural = line.Fragments.Count == 0
                    ? TextMeasure.LineHeight(line.EmptyFont)
                    : line.Fragments.Max(f => TextMeasure.LineHeight(f.Font));
                double height = natural;
                if (paragraph.LineSpacingMode == PdfFormattedParagraphLineSpacing.Fixed)
                {
                    if (paragraph.LineSpacing > 0) height = paragraph.LineSpacing;
                }
                else if (paragraph.LineSpacing > 0)
                {
                    height = natural * paragraph.LineSpacing;
                }

                double indent = paragraph.LeftIndentation + (i == 0 ? paragraph.FirstLineIndent : 0);
                double available = i == 0 ? availableFirst : availableOther;
                double align = 0;
                switch (paragraph.HorizontalAlign)
                {
                    case PdfStringHorizontalAlign.Center: align = Math.Max(0, (available - line.Width) / 2); break;
                    case PdfStringHorizontalAlign.Right: align = Math.Max(0, available - line.Width); break;
                }

                rows.Add(new LayoutRow
                {
                    Height = height,
                    Draw = (g, x, y) =>
                    {
                        if (background != null)
                        {
                            g.DrawRectangle(null, background, x, y, width, height);
                        }
                        foreach (var fragment in line.Fragments)
                        {
                            double fx = x + indent + align + fragment.X;
                            if (fragment.Background != null)
                            {
                                g.DrawRectangle(null, fragment.Background, fx, y, fragment.Width, height);
                            }
                            double drop = natural - TextMeasure.LineHeight(fragment.Font);
                            // Text with no colour of its own is black.
                            g.DrawText(fragment.Text, fragment.Font, fragment.TextBrush ?? new PdfBrush(), fx, y + drop);
                        }
                    }
                });
            }

            if (paragraph.SpacingAfter > 0)
            {
                rows.Add(new LayoutRow { Height = paragraph.SpacingAfter });
            }
            return rows;
        }

        private static List<Word> Words(PdfFormattedParagraph paragraph)
        {
            var words = new List<Word>();
            Word current = null;
            bool space = false;
            foreach (var block in paragraph.Blocks)
            {
                if (block == null) continue;
                var font = block.FontSpec ?? FontSpec.Default;
                string text = (block.Text ?? "").Replace("\r\n", "\n");
                int i = 0;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (c == '\n')
                    {
                        current = null;
                        words.Add(new Word { Break = true });
                        space = false;
                        i++;
                        continue;
                    }
                    if (char.IsWhiteSpace(c))
                    {
                        current = null;
                        space = true;
                        i++;
                        continue;
                    }
                    int j = i;
                    while (j < text.Length && !char.IsWhiteSpace(text[j])) j++;
                    if (current == null)
                    {
                        current = new Word { SpaceBefore = space };
                        words.Add(current);
                        space = false;
                    }
                    current.Pieces.Add(new Piece
                    {
                        Text = text.Substring(i, j - i),
                        Font = font,
                        TextBrush = block.TextColor,
                        Background = block.BackgroundColor
                    });
                    i = j;
                }
            }
            return words;
        }

        private static List<Line> Wrap(PdfFormattedParagraph paragraph, double availableFirst, double availableOther)
        {
            var emptyFont = paragraph.Blocks.FirstOrDefault(b => b?.FontSpec != null)?.FontSpec ?? FontSpec.Default;
            var lines = new List<Line>();
            var line = new Line { EmptyFont = emptyFont };
            double available = availableFirst;

            foreach (var word in Words(paragraph))
            {
                if (word.Break)
                {
                    lines.Add(line);
                    line = new Line { EmptyFont = emptyFont };
                    available = availableOther;
                    continue;
                }

                double wordWidth = word.Pieces.Sum(p => TextMeasure.Measure(p.Text, p.Font).Width);
                double spaceWidth = line.Fragments.Count > 0 && word.SpaceBefore
                    ? TextMeasure.Measure(" ", word.Pieces[0].Font).Width
                    : 0;

                if (line.Fragments.Count > 0 && line.Width + spaceWidth + wordWidth > available)
                {
                    lines.Add(line);
                    line = new Line { EmptyFont = emptyFont };
                    available = availableOther;
                    spaceWidth = 0;
                }

                if (line.Fragments.Count == 0 && wordWidth > available)
                {
                    // A word longer than a whole line is cut where the line is full.
                    foreach (var piece in word.Pieces)
                    {
                        string rest = piece.Text;
                        while (rest.Length > 0)
                        {
                            int take = rest.Length;
                            while (take > 1 && line.Width + TextMeasure.Measure(rest.Substring(0, take), piece.Font).Width > available)
                            {
                                take--;
                            }
                            if (line.Fragments.Count > 0 && line.Width + TextMeasure.Measure(rest.Substring(0, take), piece.Font).Width > available)
                            {
                                lines.Add(line);
                                line = new Line { EmptyFont = emptyFont };
                                available = availableOther;
                                continue;
                            }
                            Append(line, piece, rest.Substring(0, take), false);
                            rest = rest.Substring(take);
                        }
                    }
                    continue;
                }

                bool firstPiece = true;
                foreach (var piece in word.Pieces)
                {
                    Append(line, piece, piece.Text, firstPiece && spaceWidth > 0);
                    firstPiece = false;
                }
            }

            lines.Add(line);
            return lines;
        }

        private static void Append(Line line, Piece piece, string text, bool space)
        {
            var last = line.Fragments.Count > 0 ? line.Fragments[line.Fragments.Count - 1] : null;
            if (last != null && last.Font == piece.Font && last.TextBrush == piece.TextBrush && last.Background == piece.Background)
            {
                last.Text += (space ? " " : "") + text;
                last.Width = TextMeasure.Measure(last.Text, last.Font).Width;
            }
            else
            {
                double x = line.Width + (space ? TextMeasure.Measure(" ", piece.Font).Width : 0);
                last = new Fragment
                {
                    Text = text,
                    Font = piece.Font,
                    TextBrush = piece.TextBrush,
                    Background = piece.Background,
                    X = x,
                    Width = TextMeasure.Measure(text, piece.Font).Width
                };
                line.Fragments.Add(last);
            }
            line.Width = last.X + last.Width;
        }
    }
}
