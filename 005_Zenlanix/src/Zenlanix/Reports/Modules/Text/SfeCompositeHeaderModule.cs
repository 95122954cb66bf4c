/*
 * Renders its paragraphs as a PDF heading at the serialized headerLevel instead of plain text,
 * wrapping them the same way CompositeHeaderModule does. Rendering of the paragraphs themselves is
 * inherited from ParagraphsModule.
 */
using UnityEngine;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics.FormattedContent;

namespace Zenlanix.Reports.Modules.Text
{
	[CreateAssetMenu(
	   fileName = "SfeCompositeHeaderModule-",
	   menuName = "Zenlanix/Reports/Modules/SfeCompositeHeaderModule")]
	public class SfeCompositeHeaderModule : ParagraphsModule
	{
		[SerializeField]
		private bool _isSfeText;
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
