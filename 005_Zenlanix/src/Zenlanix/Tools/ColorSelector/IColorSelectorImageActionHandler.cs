/*
 * Two commands for the selector image: set a color or cancel the selection.
 */
using UnityEngine;

namespace Zenlanix.Tools.ColorSelector
{
	public interface IColorSelectorImageActionHandler
	{
		void SetColor(Color color);
		void CancelSelection();
	}
}
