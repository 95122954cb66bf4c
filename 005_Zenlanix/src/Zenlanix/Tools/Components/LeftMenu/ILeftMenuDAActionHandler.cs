/*
 * One command setting which shot parameter the left menu uses.
 */
using Zenlanix.UnitDisplay;

namespace Zenlanix.Tools.Components.LeftMenu
{
	public interface ILeftMenuDAActionHandler
	{
		void SetShotParameter(ShotParameter shotParameter);
	}
}
