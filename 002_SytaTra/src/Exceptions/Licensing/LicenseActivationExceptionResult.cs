/*
 * Plain data holder of three settable strings, carried by LicenseException.
 */
namespace SytaTra.Exceptions.Licensing
{
	public class LicenseActivationExceptionResult
	{
		public string Id { get; set; }
		public string Description { get; set; }
		public string Message { get; set; }
	}
}
