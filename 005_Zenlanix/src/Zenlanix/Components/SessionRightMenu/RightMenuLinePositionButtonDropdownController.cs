/*
 * Shows this dropdown button only while the camera-type flag is true, and hides it otherwise.
 */
namespace Zenlanix.Components.SessionRightMenu;

public class RightMenuLinePositionButtonDropdownController : RightMenuButtonDropdownController
{
	protected override void OnCameraTypeChange(bool isDownTheLineView)
	{
		gameObject.SetActive(isDownTheLineView);
	}
}
