// Stand-in for Paroxe's PDF Renderer (Paroxe.PdfRenderer), written from 005_Zenlanix's calls: a
// viewer that loads a PDF from bytes, pages through it and zooms, and a renderer that turns a page
// into a texture. The document is read with PDFsharp (page count and page sizes). Pages are not
// rasterised: a rendered page is a blank white texture of the size asked for.
using System;
using System.IO;
using PdfSharp.Pdf.IO;
using UnityEngine;

namespace Paroxe.PdfRenderer
{
    /// <summary>The viewer component.</summary>
    public class PDFViewer : MonoBehaviour
    {
        private const float ZoomStep = 0.25f;
        private const float MinZoom = 0.25f;
        private const float MaxZoom = 8f;

        public PDFDocument Document { get; private set; }
        private int CurrentPageIndex;
        private float ZoomFactor = 1f;

        /// <summary>Shows the PDF in the bytes, at the given page (clamped to the document).</summary>
        public void LoadDocumentFromBuffer(byte[] buffer, int pageIndex)
        {
            Document = new PDFDocument(buffer);
            CurrentPageIndex = Math.Max(0, Math.Min(pageIndex, Document.GetPageCount() - 1));
        }

        public void ZoomIn()
        {
            ZoomFactor = Math.Min(MaxZoom, ZoomFactor + ZoomStep);
        }

        public void ZoomOut()
        {
            ZoomFactor = Math.Max(MinZoom, ZoomFactor - ZoomStep);
        }

        public void GoToNextPage()
        {
            if (Document != null && CurrentPageIndex < Document.GetPageCount() - 1)
            {
                CurrentPageIndex++;
            }
        }

        public void GoToPreviousPage()
        {
            if (Document != null && CurrentPageIndex > 0)
            {
                CurrentPageIndex--;
            }
        }
    }

    /// <summary>A PDF read from bytes.</summary>
    public class PDFDocument
    {
        private readonly PDFPage[] _pages;

        public PDFDocument(byte[] buffer)
        {
            if (buffer == null) throw new ArgumentNullException(nameof(buffer));

            using var stream = new MemoryStream(buffer, false);
            var document = PdfReader.Open(stream, PdfDocumentOpenMode.Import);
            _pages = new PDFPage[document.PageCount];
            for (int i = 0; i < _pages.Length; i++)
            {
                var page = document.Pages[i];
                _pages[i] = new PDFPage(this, i, page.Width.Point, page.Height.Point);
            }
            Renderer = new PDFRenderer();
        }

        public PDFRenderer Renderer { get; }

        public int GetPageCount() => _pages.Length;

        public PDFPage GetPage(int index) => _pages[index];
    }

    /// <summary>One page of a document.</summary>
    public class PDFPage
    {
        private readonly double _width;
        private readonly double _height;

        internal PDFPage(PDFDocument document, int index, double width, double height)
        {
            Document = document;
            PageIndex = index;
            _width = width;
            _height = height;
        }

        internal PDFDocument Document { get; }
        internal int PageIndex { get; }

        /// <summary>The page size in points, times the scale.</summary>
        public Vector2 GetPageSize(float scale)
        {
            return new Vector2((float)(_width * scale), (float)(_height * scale));
        }
    }

    /// <summary>Gives rectangles to paint over a rendered page (e.g. search hits).</summary>
    public interface IPDFColoredRectListProvider
    {
    }

    /// <summary>Turns pages into textures.</summary>
    public class PDFRenderer
    {
        public struct RenderSettings
        {
            public bool renderForPrinting;

            public static RenderSettings defaultRenderSettings => new RenderSettings();
        }

        /// <summary>A blank white texture of the size asked for: pages are not rasterised here.</summary>
        public Texture2D RenderPageToTexture(PDFPage page, int width, int height, IPDFColoredRectListProvider rectsProvider, RenderSettings settings)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));

            var texture = new Texture2D(Math.Max(1, width), Math.Max(1, height));
            var white = new Color[texture.width * texture.height];
            for (int i = 0; i < white.Length; i++) white[i] = Color.white;
            texture.SetPixels(white);
            texture.Apply();
            return texture;
        }
    }
}

namespace Paroxe.PdfRenderer.Internal.DataContract
{
    // A 005_Zenlanix file imports this namespace and uses no member of it.
    internal static class NamespaceMarker
    {
    }
}
