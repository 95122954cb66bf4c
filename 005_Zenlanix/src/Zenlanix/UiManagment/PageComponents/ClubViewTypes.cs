/*
 * Same four names as ClubSubView, but Spin and Side swap places, so their numeric values differ.
 */
namespace Zenlanix.UiManagment.PageComponents
{
	public enum ClubViewTypes
	{
		Top, Spin, Side, Impact
	}
}
