/*
 * Describes one run of formatted text and turns it into an Xfinium text block. The text is
 * resolved in stages, each overwriting the last: the plain or data-injected text, then the report
 * warning text, then any dynamic value. Upper-casing comes last, so it applies to whichever text
 * won. SetTextNormalizationStyle chooses between font and normalizedFont for rendering.
 */
using System;
using UnityEngine;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Zenlanix.Reports.Modules.Text
{
    [System.Serializable]
    public class Block
    {
        public string text = "";

        public bool useDataInjection = false;
        public bool getTextFromReport = false;
        public bool useDynamicUserName = false;
        public DynamicReportTextData dynamicDataText;

        public Font font = new Font();
        public Font normalizedFont = new Font();
        public Color backgroundColor = new Color(1, 1, 1, 0);
        public Color textColor = Color.black;

        public bool toUpper;

        private Font targetFont;

        private const string colorHex = "#2AB2EE";

        public PdfFormattedTextBlock GetPdfBlock(Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            // Until SetTextNormalizationStyle sets it, targetFont is null, and on first use it is
            // fixed to the regular font.
            if(targetFont == null)
                targetFont = font;
            
            PdfFormattedTextBlock pdfBlock = new PdfFormattedTextBlock();

            pdfBlock.Text = useDataInjection ? moduleDataSource.GetDataInjectedString(text) : text;
            if (getTextFromReport)
            {
                pdfBlock.Text = Components.ReportWarningPopupComponent.CurrentText;
            }

            CheckForDynamicTextData(pdfBlock);

            pdfBlock.BackgroundColor = backgroundColor.GetPdfBrush();
            pdfBlock.TextColor = textColor.GetPdfBrush();
            pdfBlock.Font = targetFont.GetPdfFont();

            if (toUpper)
            {
                pdfBlock.Text = pdfBlock.Text.ToUpper();
            }

            return pdfBlock;
        }


        private void CheckForDynamicTextData(PdfFormattedTextBlock pdfBlock)
        {
            // UserName writes the active player's name over the text, and Date writes the current
            // date with the full month name, two-digit day and four-digit year. Default keeps the
            // text, and any other value throws ArgumentOutOfRangeException.
            switch (dynamicDataText)
            {
                case DynamicReportTextData.UserName:
                    pdfBlock.Text = ServiceLocator.Instance.ViewDataFactory.GetFacade().GetActivePlayer().playerName;
                    break;

                case DynamicReportTextData.Date:
                    pdfBlock.Text = DateTime.Now.ToString("MMMM dd, yyyy");
                    DateTimeHelper.FormatDateTime(DateTime.Now, DateTimeHelper.DATE_FORMAT_MONTH_DAY_YEAR);
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
                case DynamicReportTextData.Default:
                    break;
            }
        }

        public void SetTextNormalizationStyle(bool isNormalized)
        {
            ColorUtility.TryParseHtmlString(colorHex, out var parsedColor);
            var source = normalizedFont;
            
            // Passing true selects normalizedFont and false selects the regular font for later
            // GetPdfBlock calls.
            targetFont = isNormalized ? source : font;
        }
    }
}
