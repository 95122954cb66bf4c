/*
 * Renders a list of paragraphs into one Xfinium formatted-content object, then asks the virtual
 * ToPdfContentFromPdfFormattedContent to wrap it. The base class wraps it as text content; the
 * heading modules override the hook to wrap it as a heading.
 */
using System.Collections.Generic;
using UnityEngine;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Zenlanix.Reports.Modules.Text
{
	[CreateAssetMenu(
	    fileName = "ParagraphsModule-",
	    menuName = "Zenlanix/Reports/Modules/ParagraphsModule")]
    public class ParagraphsModule : ContentModule
	{
		[SerializeField]
		protected List<Paragraph> paragraphs;

		protected override PdfFlowContent ToPdfContent(Modules.DataSources.ModuleDataSource moduleDataSource)
		{
			var pdfFormattedContent = new PdfFormattedContent();

			// paragraphs must be set; an empty list gives empty formatted content.
			foreach (var paragraph in paragraphs)
			{
				pdfFormattedContent.Paragraphs.Add(paragraph.GetPdfParagraph(moduleDataSource));
			}

			return ToPdfContentFromPdfFormattedContent(pdfFormattedContent);
		}

		protected virtual PdfFlowContent ToPdfContentFromPdfFormattedContent(PdfFormattedContent pdfFormattedContent)
		{
			return new PdfFlowTextContent(pdfFormattedContent);
		}

		/// <summary>
		/// Returns the given data source unchanged; subclasses may override it.
		/// </summary>
		protected virtual Modules.DataSources.ModuleDataSource GetCastedDataSource(Modules.DataSources.ModuleDataSource moduleDataSource) => moduleDataSource;

		public void SetTextNormalizationStyle(bool isNormalized = false)
		{
			paragraphs.ForEach(paragraph => paragraph.SetTextNormalizationStyle(isNormalized));
		}
	}
}
