// Stand-in for Xfinium.Pdf's images (PdfImage, PdfPngImage, PdfJpegImage), written from the report
// modules' calls. The encoded bytes are read at once (callers close the stream right after) and
// handed to PDFsharp when the document is saved.
using System;
using System.IO;

namespace Xfinium.Pdf.Graphics
{
    /// <summary>An encoded raster image.</summary>
    public abstract class PdfImage
    {
        protected PdfImage(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException(nameof(stream));
            }

            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            Data = copy.ToArray();
        }

        internal byte[] Data { get; }
    }

    /// <summary>A PNG image.</summary>
    public class PdfPngImage : PdfImage
    {
        public PdfPngImage(Stream stream) : base(stream)
        {
        }
    }

    /// <summary>A JPEG image.</summary>
    public class PdfJpegImage : PdfImage
    {
        public PdfJpegImage(Stream stream) : base(stream)
        {
        }
    }
}
