// Stand-in for Xfinium.Pdf's documents and pages (PdfDocument, PdfFixedDocument, PdfPage), written
// from the report renderer's and modules' calls. Pages keep what is drawn on them; Save hands the
// pages to PDFsharp, which writes the PDF file.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using Xfinium.Pdf.Graphics;

namespace Xfinium.Pdf
{
    /// <summary>Base of fixed and flow documents.</summary>
    public abstract class PdfDocument
    {
    }

    /// <summary>Which layer of a page later drawing goes to.</summary>
    public enum PdfPageGraphicsPosition
    {
        Foreground,
        Background
    }

    /// <summary>A document of laid-out pages.</summary>
    public class PdfFixedDocument : PdfDocument
    {
        public PdfFixedDocument()
        {
            Pages = new PdfPageCollection();
        }

        /// <summary>Reads a PDF file; its pages can be drawn on and saved again.</summary>
        public PdfFixedDocument(Stream stream) : this()
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            var copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            var source = PdfReader.Open(copy, PdfDocumentOpenMode.Import);
            for (int i = 0; i < source.PageCount; i++)
            {
                Pages.Add(new PdfPage(source.Pages[i]));
            }

            // The file's bookmarks stay with the pages they point at, so saving again keeps them.
            var sourcePages = new List<PdfSharp.Pdf.PdfPage>();
            for (int i = 0; i < source.PageCount; i++) sourcePages.Add(source.Pages[i]);
            ReadBookmarks(source.Outlines, 1, sourcePages);
        }

        private void ReadBookmarks(PdfSharp.Pdf.PdfOutlineCollection outlines, int level, List<PdfSharp.Pdf.PdfPage> sourcePages)
        {
            if (outlines == null) return;
            foreach (var outline in outlines)
            {
                int index = outline.DestinationPage == null ? -1 : sourcePages.IndexOf(outline.DestinationPage);
                if (index >= 0)
                {
                    Pages[index].Bookmarks.Add((level, outline.Title));
                }
                if (outline.HasChildren)
                {
                    ReadBookmarks(outline.Outlines, level + 1, sourcePages);
                }
            }
        }

        public PdfPageCollection Pages { get; }

        /// <summary>Writes the document as a PDF file into the stream, which stays open.</summary>
        public void Save(Stream stream)
        {
            if (stream == null) throw new ArgumentNullException(nameof(stream));

            var output = new PdfSharp.Pdf.PdfDocument();
            var context = new RenderContext();
            var outlines = new List<(int Level, PdfSharp.Pdf.PdfOutline Outline)>();

            foreach (var page in Pages)
            {
                PdfSharp.Pdf.PdfPage outPage;
                if (page.Source != null)
                {
                    outPage = output.AddPage(page.Source);
                }
                else
                {
                    outPage = output.AddPage();
                    outPage.Width = XUnit.FromPoint(page.Width);
                    outPage.Height = XUnit.FromPoint(page.Height);
                }

                if (page.Background.Count > 0)
                {
                    using var gfx = XGraphics.FromPdfPage(outPage, XGraphicsPdfPageOptions.Prepend);
                    foreach (var op in page.Background) op.Draw(gfx, context);
                }

                if (page.Foreground.Count > 0)
                {
                    using var gfx = XGraphics.FromPdfPage(outPage, XGraphicsPdfPageOptions.Append);
                    foreach (var op in page.Foreground) op.Draw(gfx, context);
                }

                // Headings laid out on this page become bookmarks, nested by level.
                foreach (var (level, title) in page.Bookmarks)
                {
                    while (outlines.Count > 0 && outlines[outlines.Count - 1].Level >= level)
                    {
                        outlines.RemoveAt(outlines.Count - 1);
                    }
                    var parent = outlines.Count == 0 ? output.Outlines : outlines[outlines.Count - 1].Outline.Outlines;
                    var outline = parent.Add(title, outPage, true);
                    outlines.Add((level, outline));
                }
            }

            output.Save(stream, false);
        }
    }

    /// <summary>The pages of a fixed document, in order.</summary>
    public class PdfPageCollection : Collection<PdfPage>
    {
    }

    /// <summary>One page: its size in points and what is drawn on it.</summary>
    public class PdfPage
    {
        internal readonly List<DrawOp> Background = new List<DrawOp>();
        internal readonly List<DrawOp> Foreground = new List<DrawOp>();
        internal readonly List<(int Level, string Title)> Bookmarks = new List<(int, string)>();

        private PdfGraphics _foregroundGraphics;
        private PdfGraphics _backgroundGraphics;
        private PdfPageGraphicsPosition _position = PdfPageGraphicsPosition.Foreground;

        internal PdfPage(double width, double height)
        {
            Width = width;
            Height = height;
        }

        internal PdfPage(PdfSharp.Pdf.PdfPage source)
        {
            Source = source;
            Width = source.Width.Point;
            Height = source.Height.Point;
        }

        /// <summary>The page this one was read from, when it came from a PDF file.</summary>
        internal PdfSharp.Pdf.PdfPage Source { get; }

        public double Width { get; set; }
        public double Height { get; set; }

        /// <summary>Draws on the layer chosen with SetGraphicsPosition (the foreground at first).</summary>
        public PdfGraphics Graphics
        {
            get
            {
                if (_position == PdfPageGraphicsPosition.Background)
                {
                    return _backgroundGraphics ??= new PdfGraphics(Background);
                }
                return _foregroundGraphics ??= new PdfGraphics(Foreground);
            }
        }

        public void SetGraphicsPosition(PdfPageGraphicsPosition position)
        {
            _position = position;
        }
    }
}
