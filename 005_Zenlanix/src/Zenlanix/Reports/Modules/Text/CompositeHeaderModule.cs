/*
 * Renders its paragraphs as ParagraphsModule does, but wraps the formatted content in a PDF
 * heading whose level is the serialized headerLevel instead of plain text content.
 */
using UnityEngine;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Zenlanix.Reports.Modules.Text
{
	[CreateAssetMenu(
	   fileName = "CompositeHeaderModule-",
	   menuName = "Zenlanix/Reports/Modules/CompositeHeaderModule")]
	public class CompositeHeaderModule : ParagraphsModule
	{
		[SerializeField]
		protected int headerLevel = 1;

		protected override PdfFlowContent ToPdfContentFromPdfFormattedContent(PdfFormattedContent pdfFormattedContent)
		{
			return new PdfFlowHeadingContent(pdfFormattedContent)
			{
				Level = headerLevel
			};
		}
	}
}
