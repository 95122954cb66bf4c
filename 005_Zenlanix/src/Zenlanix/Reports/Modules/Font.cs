/*
 * Holds serializable text style settings and turns them into an Xfinium PDF font. The font for
 * fontType comes from FontLoader; if that throws, the error is logged and a default
 * PdfStandardFont is used instead. Size and the bold, italic, strikethrough and underline flags
 * are then set in either case.
 */
using UnityEngine;
using System;

namespace Zenlanix.Reports.Modules
{
    [System.Serializable]
    public class Font
    {
        public bool isBold;
        public bool isItalics;
        public bool isStrikethrough;
        public bool isUnderline;
        public double size = 12d;

        public FontLoader.FontType fontType;

        public Xfinium.Pdf.Graphics.PdfFont GetPdfFont()
        {
            Xfinium.Pdf.Graphics.PdfFont pdfFont = null;
            try
            {
                pdfFont = FontLoader.GetFont(fontType);
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);

                pdfFont = new Xfinium.Pdf.Graphics.PdfStandardFont();
            }

            pdfFont.Size = size;

            pdfFont.Bold = isBold;
            pdfFont.Italic = isItalics;
            pdfFont.Strikethrough = isStrikethrough;
            pdfFont.Underline = isUnderline;

            return pdfFont;
        }
    }
}
