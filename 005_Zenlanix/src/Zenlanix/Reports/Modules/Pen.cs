/*
 * Holds serializable stroke settings and copies colour, width, dash pattern and dash offset onto a
 * new Xfinium PdfPen; a null dashPattern is passed through as null.
 */
using System;
using Xfinium.Pdf.Graphics;

namespace Zenlanix.Reports.Modules
{
    [Serializable]
    public class Pen
    {
        public UnityEngine.Color color = UnityEngine.Color.black;
        
        public double width = 1d;
        public double[] dashPattern;
        public double dashOffset;

        public PdfPen GetPdfPen()
        {
            PdfPen pdfPen = new PdfPen()
            {
                Color = color.GetPdfColor()
            };
            pdfPen.DashOffset = dashOffset;
            pdfPen.DashPattern = dashPattern;
            pdfPen.Width = width;

            return pdfPen;
        }
    }
}
