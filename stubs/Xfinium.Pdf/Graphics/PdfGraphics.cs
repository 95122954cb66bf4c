// Stand-in for Xfinium.Pdf's page graphics (PdfGraphics), written from the report modules' calls.
// Drawing is recorded in order on the page and replayed onto a PDFsharp page when the document is
// saved, so a page can move from one document to another before that.
using System;
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;

namespace Xfinium.Pdf.Graphics
{
    /// <summary>Draws on one page; coordinates are points from the page's top-left corner.</summary>
    public class PdfGraphics
    {
        private readonly List<DrawOp> _ops;

        internal PdfGraphics(List<DrawOp> ops)
        {
            _ops = ops;
        }

        internal bool IsClosed { get; private set; }

        public void DrawImage(PdfImage image, double x, double y, double width, double height)
        {
            if (image == null) throw new ArgumentNullException(nameof(image));
            Add(new ImageOp(image, x, y, width, height));
        }

        public void DrawRectangle(PdfBrush brush, double x, double y, double width, double height)
        {
            Add(new RectOp(null, brush, x, y, width, height));
        }

        public void DrawString(string text, PdfStringAppearanceOptions appearance, PdfStringLayoutOptions layout)
        {
            if (appearance == null) throw new ArgumentNullException(nameof(appearance));
            if (layout == null) throw new ArgumentNullException(nameof(layout));
            if (string.IsNullOrEmpty(text)) return;

            var font = (appearance.Font ?? new PdfStandardFont()).Snapshot();
            Add(new TextOp(text, font, appearance.Brush, appearance.Pen, layout.X, layout.Y));
        }

        /// <summary>Ends drawing on this page; later drawing is refused.</summary>
        public void CompressAndClose()
        {
            // Unlike Xfinium.Pdf, which compresses the page content here, this stub compresses
            // nothing; the drawing stays recorded until the document is saved, and the flag only
            // makes any later drawing throw.
            IsClosed = true;
        }

        internal void DrawRectangle(PdfPen pen, PdfBrush brush, double x, double y, double width, double height)
        {
            Add(new RectOp(pen, brush, x, y, width, height));
        }

        internal void DrawLine(PdfPen pen, double x1, double y1, double x2, double y2)
        {
            Add(new LineOp(pen, x1, y1, x2, y2));
        }

        internal void DrawText(string text, FontSpec font, PdfBrush brush, double x, double y)
        {
            Add(new TextOp(text, font, brush, null, x, y));
        }

        private void Add(DrawOp op)
        {
            if (IsClosed)
            {
                throw new InvalidOperationException("The page graphics have been closed.");
            }
            _ops.Add(op);
        }
    }

    /// <summary>Measures text with PDFsharp.</summary>
    internal static class TextMeasure
    {
        private static readonly object Gate = new object();
        private static XGraphics _context;

        public static XSize Measure(string text, FontSpec font)
        {
            var xfont = font.ToXFont();
            lock (Gate)
            {
                _context ??= XGraphics.CreateMeasureContext(new XSize(10000, 10000), XGraphicsUnit.Point, XPageDirection.Downwards);
                var size = _context.MeasureString(string.IsNullOrEmpty(text) ? " " : text, xfont);
                if (string.IsNullOrEmpty(text))
                {
                    size = new XSize(0, size.Height);
                }
                return size;
            }
        }

        public static double LineHeight(FontSpec font)
        {
            var xfont = font.ToXFont();
            lock (Gate)
            {
                return xfont.GetHeight();
            }
        }
    }

    /// <summary>What a save needs while replaying pages: images decoded once per document.</summary>
    internal sealed class RenderContext
    {
        private readonly Dictionary<PdfImage, XImage> _images = new Dictionary<PdfImage, XImage>();

        /// <summary>Null when the bytes are no image PDFsharp can read.</summary>
        public XImage GetImage(PdfImage image)
        {
            if (_images.TryGetValue(image, out var ximage))
            {
                return ximage;
            }

            try
            {
                ximage = XImage.FromStream(new MemoryStream(image.Data, false));
            }
            catch (Exception)
            {
                ximage = null;
            }
            _images[image] = ximage;
            return ximage;
        }
    }

    internal abstract class DrawOp
    {
        public abstract void Draw(XGraphics gfx, RenderContext context);
    }

    internal sealed class TextOp : DrawOp
    {
        private readonly string _text;
        private readonly FontSpec _font;
        private readonly PdfBrush _brush;
        private readonly PdfPen _pen;
        private readonly double _x;
        private readonly double _y;

        public TextOp(string text, FontSpec font, PdfBrush brush, PdfPen pen, double x, double y)
        {
            _text = text;
            _font = font;
            _brush = brush;
            _pen = pen;
            _x = x;
            _y = y;
        }

        public override void Draw(XGraphics gfx, RenderContext context)
        {
            // Text is filled with the brush; with no brush, the pen's colour fills it.
            XBrush brush = _brush?.ToXBrush();
            if (brush == null && _pen?.Color != null)
            {
                brush = new XSolidBrush(_pen.Color.ToXColor());
            }
            if (brush == null)
            {
                return;
            }
            gfx.DrawString(_text, _font.ToXFont(), brush, _x, _y, XStringFormats.TopLeft);
        }
    }

    internal sealed class RectOp : DrawOp
    {
        private readonly PdfPen _pen;
        private readonly PdfBrush _brush;
        private readonly double _x, _y, _w, _h;

        public RectOp(PdfPen pen, PdfBrush brush, double x, double y, double w, double h)
        {
            _pen = pen;
            _brush = brush;
            _x = x;
            _y = y;
            _w = w;
            _h = h;
        }

        public override void Draw(XGraphics gfx, RenderContext context)
        {
            var pen = _pen?.ToXPen();
            var brush = _brush?.ToXBrush();
            if (_w <= 0 || _h <= 0) return;
            if (pen != null && brush != null) gfx.DrawRectangle(pen, brush, _x, _y, _w, _h);
            else if (brush != null) gfx.DrawRectangle(brush, _x, _y, _w, _h);
            else if (pen != null) gfx.DrawRectangle(pen, _x, _y, _w, _h);
        }
    }

    internal sealed class LineOp : DrawOp
    {
        private readonly PdfPen _pen;
        private readonly double _x1, _y1, _x2, _y2;

        public LineOp(PdfPen pen, double x1, double y1, double x2, double y2)
        {
            _pen = pen;
            _x1 = x1;
            _y1 = y1;
            _x2 = x2;
            _y2 = y2;
        }

        public override void Draw(XGraphics gfx, RenderContext context)
        {
            var pen = _pen?.ToXPen();
            if (pen != null) gfx.DrawLine(pen, _x1, _y1, _x2, _y2);
        }
    }

    internal sealed class ImageOp : DrawOp
    {
        private readonly PdfImage _image;
        private readonly double _x, _y, _w, _h;

        public ImageOp(PdfImage image, double x, double y, double w, double h)
        {
            _image = image;
            _x = x;
            _y = y;
            _w = w;
            _h = h;
        }

        public override void Draw(XGraphics gfx, RenderContext context)
        {
            var image = context.GetImage(_image);
            if (image != null)
            {
                gfx.DrawImage(image, _x, _y, _w, _h);
            }
            else if (_w > 0 && _h > 0)
            {
                // Bytes that are no readable image leave a blank placeholder box.
                gfx.DrawRectangle(new XPen(XColors.LightGray, 0.5), _x, _y, _w, _h);
            }
        }
    }
}
