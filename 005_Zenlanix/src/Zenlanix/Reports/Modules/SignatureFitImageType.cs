/*
 * Three image kinds for a signature fit module: default, brand logo or club head.
 */
namespace Zenlanix.Reports.Modules
{
	public enum SignatureFitImageType
	{
		Default, BrandLogo, ClubHead
	}
}
