/*
 * Describes one paragraph of formatted text. Its layout settings are copied onto a new Xfinium
 * paragraph, and each Block is rendered against the data source and added in list order.
 * SetTextNormalizationStyle passes the font choice down to every block.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xfinium.Pdf.Graphics;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Zenlanix.Reports.Modules.Text
{
    [System.Serializable]
    public class Paragraph
    {
        public Color backgroundColor = new Color(1, 1, 1, 0);
        public PdfStringHorizontalAlign horizontalAlignment;
        public double firstLineIndent;
        public double leftIndentation;
        public double rightIndentation;
        public double lineSpacing;
        public PdfFormattedParagraphLineSpacing lineSpacingMode;
        public double spacingAfter;
        public double spacingBefore;

        public List<Block> blocks = new List<Block>();

        public PdfFormattedParagraph GetPdfParagraph(Modules.DataSources.ModuleDataSource moduleDataSource)
        {
            PdfFormattedParagraph pdfParagraph = new PdfFormattedParagraph();

            pdfParagraph.BackgroundColor = backgroundColor.GetPdfBrush();
            pdfParagraph.HorizontalAlign = horizontalAlignment;
            pdfParagraph.FirstLineIndent = firstLineIndent;
            pdfParagraph.LeftIndentation = leftIndentation;
            pdfParagraph.RightIndentation = rightIndentation;
            pdfParagraph.LineSpacing = lineSpacing;
            pdfParagraph.LineSpacingMode = lineSpacingMode;
            pdfParagraph.SpacingAfter = spacingAfter;
            pdfParagraph.SpacingBefore = spacingBefore;

            // Blocks keep their list order in the paragraph; an empty list gives a paragraph with
            // layout settings but no text.
            foreach (var block in blocks)
            {
                pdfParagraph.Blocks.Add(block.GetPdfBlock(moduleDataSource));
            }

            return pdfParagraph;
        }

        public void SetTextNormalizationStyle(bool isNormalized = false)
        {
            blocks.ForEach(x => x.SetTextNormalizationStyle(isNormalized));
        }
    }
}
