using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;

/// <summary>
/// Needs to be attached to the Dropdown Item and gives Dropdown Item an explicit navigation when using "down" in the list, will link into the bottom item of the list.
/// It's needed not to disrupt navigation logic without Link.
/// This component doesn't handle the navigation on the spit component that can be added as child to Dropdown Item.
/// </summary>
public class UIDropdownNavigationController : MonoBehaviour
{
	[SerializeField] private GameObject dropdownList;
	[SerializeField] private TMP_InputField inputField;

    /// <summary>
    /// Links the first item up to the input field and keeps its existing down link. Nothing changes
    /// while the list is inactive.
    /// </summary>
    private void OnEnable()
    {
		if (!dropdownList.activeInHierarchy) return;
        var firstDropdownToggle = dropdownList.transform.GetChild(0).GetComponent<Toggle>();
        Navigation firstDropdownToggleNavigation = firstDropdownToggle.navigation;
        firstDropdownToggleNavigation.mode = Navigation.Mode.Explicit;
        firstDropdownToggleNavigation.selectOnUp = inputField;
        firstDropdownToggleNavigation.selectOnDown = firstDropdownToggle.navigation.selectOnDown;
        firstDropdownToggle.navigation = firstDropdownToggleNavigation;
        StartCoroutine(DelaySetNavigation());
    }

	/// <summary>
	/// After 0.2 seconds of scaled time, the field's down link goes to the list's second child, not
	/// the first. The list needs at least two children.
	/// </summary>
	private IEnumerator DelaySetNavigation()
    {
        yield return new WaitForSeconds(0.2f);
        Navigation inputFieldNavigation = inputField.navigation;
        inputFieldNavigation.mode = Navigation.Mode.Explicit;
        inputFieldNavigation.selectOnDown = dropdownList.transform.GetChild(1).GetComponent<Toggle>();
        inputField.navigation = inputFieldNavigation;

    }
}
