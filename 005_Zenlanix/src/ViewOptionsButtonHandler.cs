/*
 * While enabled, wires the button to the root object's DefaultLayoutPageComponent view-options
 * handler; disabling removes every listener on that button, including any added elsewhere.
 */
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using UnityEngine.UI;

public class ViewOptionsButtonHandler : MonoBehaviour
{
    private void OnEnable()
    {
        var button = GetComponent<Button>();

        button.onClick.AddListener(gameObject.transform.root.GetComponent<DefaultLayoutPageComponent>()
            .OpenViewOptionsHandler);
    }

    private void OnDisable()
    {
        var button = GetComponent<Button>();
        button.onClick.RemoveAllListeners();
    }
}
