/*
 * One command that applies a Color taken from hex text entry.
 */
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
	public interface IColorHexTextControllerActionHandler
	{
		void SetFromHexColor(Color color);
	}
}
