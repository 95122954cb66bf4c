/*
 * Turns an image stream into PDF flow content. ImageModule reads the subclass's stream and type,
 * builds a PDF image, sizes it with the subclass's dimensions and maps the module alignment onto
 * it. SerializedImageModule supplies those dimensions from inspector fields.
 */
using System.IO;
using Zenlanix.Reports.Modules.DataSources;
using Xfinium.Pdf;
using Xfinium.Pdf.FlowDocument;
using Xfinium.Pdf.Graphics;
using UnityEngine;
using Xfinium.Pdf.Resources;

namespace Zenlanix.Reports.Modules
{
	public abstract class ImageModule : ContentModule
	{
		[SerializeField]
		private bool checkSubscription;

		protected abstract Stream GetImageStream(ModuleDataSource moduleDataSource);
		protected abstract ImageType GetImageType();
		protected abstract Vector2 GetDimensions();
		
		protected override PdfFlowContent ToPdfContent(ModuleDataSource moduleDataSource)
		{
		
			var imageStream = GetImageStream(moduleDataSource);
			// A null stream means this module has no content, so null is returned instead of an
			// image.
			if (imageStream == null)
			{
				return null;
			}
			
			
			var imageType = GetImageType();

			PdfImage pdfImage = null;
			// The using block disposes the stream once the PDF image is built, so each call
			// consumes the stream it receives.
			using (imageStream)
			{
				pdfImage = imageStream.GetPdfImage(imageType);
			}
			imageStream = null;
			
			var dimensions = GetDimensions();
			return new PdfFlowImageContent(pdfImage, dimensions.x, dimensions.y);

		}

		/// <summary>
		/// The content must be the PdfFlowImageContent that ToPdfContent produces. Any other
		/// content makes the as-cast null and the assignment throw.
		/// </summary>
		protected override void ApplyAlignment(PdfFlowContent content, ModuleAlignment alignment)
		{
			(content as PdfFlowImageContent).HorizontalAlign = alignment.GetPdfGraphicHorizontalAlignment();
			(content as PdfFlowImageContent).VerticalAlign = alignment.GetPdfGraphicVerticalAlignment();
		}
	}

	public abstract class SerializedImageModule : ImageModule
	{
		[SerializeField] private double width;
		[SerializeField] private double height;
		/// <summary>
		/// The inspector doubles are narrowed to float. For example, width 120.5 and height 80 give
		/// (120.5f, 80f).
		/// </summary>
		protected override Vector2 GetDimensions()
		{
			return new Vector2((float)this.width, (float)this.height);
		}
	}
}
