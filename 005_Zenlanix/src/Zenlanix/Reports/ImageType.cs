/*
 * Two image formats in the reports namespace: PNG and JPEG.
 */
namespace Zenlanix.Reports
{
	public enum ImageType
	{
		Png, Jpeg
	}
}
