/*
 * Number pad input kinds: float, handicap or integer.
 */
namespace Zenlanix.UiManagment.PageComponents
{
	public enum NumPadType
	{
		Float, Handicap, Integer
	}
}
