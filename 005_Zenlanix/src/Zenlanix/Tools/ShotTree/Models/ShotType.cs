/*
 * Four shot kinds: normal, gamer, theoretical or actual.
 */
namespace Zenlanix.Tools.ShotTree.Models
{
	public enum ShotType
	{
		Normal, Gamer, Theoretical, Actual
	}
}
