/*
 * Extension helpers that turn Unity values into Xfinium PDF objects: Margins become flow-content
 * margins, colors become PDF colors, brushes and pens, and textures become PDF images through PNG
 * or JPEG bytes. Colors with alpha at or below 0.1 map to null instead of a PDF object. Image
 * conversion encodes the texture into a MemoryStream, builds the PDF image from it, then closes
 * the stream.
 */
using System.IO;
using UnityEngine;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;

namespace Zenlanix.Reports
{
    /// <summary>
    /// Holds four page margins; the parameterless constructor sets all of them to zero.
    /// </summary>
    [System.Serializable]
    public class Margins
    {
        public double top;
        public double bottom;
        public double left;
        public double right;

        public Margins()
        {
            this.top = this.bottom = this.left = this.right = 0;
        }

        public Margins(double top, double bottom, double left, double right)
        {
            this.top = top;
            this.bottom = bottom;
            this.left = left;
            this.right = right;
        }

        /// <summary>
        /// Copies the four values field by field into the Xfinium margin type.
        /// </summary>
        public PdfFlowContentMargins GetPdfMargins()
        {
            return new PdfFlowContentMargins
            {
                Bottom = bottom,
                Top = top,
                Left = left,
                Right = right
            };
        }
    }

    public static class ColorExtensions
    {
        /// <summary>
        /// Keeps hue and saturation but replaces brightness with amount instead of adjusting it;
        /// e.g. amount 1.4 is clamped to 1, and amount 0.5 gives a half-bright color.
        /// </summary>
        public static Color32 SetBrightness(this Color32 originalColor, float amount)
        {
            float hue;
            float saturation;
            float brightness;

            Color.RGBToHSV(originalColor, out hue, out saturation, out brightness);

            brightness = amount;

            // Here we limit the brightness range
            brightness = Mathf.Clamp(brightness, 0f, 1f);

            // Create color using the original hue, original saturation and new lightness
            Color32 newColor = Color.HSVToRGB(hue, saturation, brightness);

            // Output new color
            return newColor;
        }

        public static PdfRgbColor GetPdfColor(this Color color)
        {
            // overrides to null to transparent colors
            if (color.a <= 0.1f)
            {
                return null;
            }

            // Channels are scaled to 0–255 and truncated, so 0.5 becomes 127.
            return new PdfRgbColor((byte)(color.r * 255), (byte)(color.g * 255), (byte)(color.b * 255));
        }

        public static PdfBrush GetPdfBrush(this Color color)
        {
            // overrides to null to transparent colors
            if (color.a <= 0.1f)
            {
                return null;
            }

            return new PdfBrush(color.GetPdfColor());
        }

        public static PdfPen GetPdfPen(this Color color, double width)
        {
            // overrides to null to transparent colors
            if (color.a <= 0.1f)
            {
                return null;
            }

            return new PdfPen(color.GetPdfColor(), width);
        }

        /// <summary>
        /// Color32 alpha is a byte from 0 to 255, so the 0.1 check here matches only alpha 0.
        /// </summary>
        public static PdfBrush GetPdfBrush(this Color32 color)
        {
            // overrides to null to transparent colors
            if (color.a <= 0.1f)
            {
                return null;
            }

            return new PdfBrush(((Color)color).GetPdfColor());
        }

        public static PdfPen GetPdfPen(this Color32 color, double width)
        {
            // overrides to null to transparent colors
            if (color.a <= 0.1f)
            {
                return null;
            }

            return new PdfPen(((Color)color).GetPdfColor(), width);
        }
    }

    public static class PdfImageExtensions
    {
        public static PdfImage GetPdfImage(this Stream stream, ImageType imageType)
        {
            PdfImage pdfImage = null;

            // Any type other than Png or Jpeg closes the stream and throws ArgumentException.
            switch (imageType)
            {
                case ImageType.Png:
                    pdfImage = new PdfPngImage(stream);
                    break;
                case ImageType.Jpeg:
                    pdfImage = new PdfJpegImage(stream);
                    break;
                default:
                    stream.Close();
                    throw new System.ArgumentException();
            }

            // The stream is closed once the image object is built, so callers must not reuse it.
            stream.Close();

            return pdfImage;
        }

        public static MemoryStream GetMemoryStream(this Texture2D texture, ImageType imageType)
        {
            byte[] bytes = null;


            try
            {
                switch (imageType)
                {
                    case ImageType.Png:
                        bytes = texture.EncodeToPNG();
                        break;
                    case ImageType.Jpeg:
                        bytes = texture.EncodeToJPG();
                        break;
                    default:
                        // This exception is caught below in the same way as encoding failures.
                        throw new System.ArgumentOutOfRangeException(nameof(imageType) + " is not a valid ImageType");
                }

                return new MemoryStream(bytes);
            }
            catch (System.Exception e)
            {
                // Failures are logged and return null instead of throwing.
                Debug.Log("exception e: " + e.ToString());
                return null;
            }

        }

        public static PdfImage GetPdfImage(this Texture2D texture, ImageType imageType)
        {
            // A null stream from a failed encode is passed straight into the stream overload.
            return texture.GetMemoryStream(imageType).GetPdfImage(imageType);
        }
    }
}
