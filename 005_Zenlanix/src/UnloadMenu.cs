/*
 * Shows a pop-up menu at the mouse pointer with a single unload button for a session. Only one
 * menu exists at a time because Initialize destroys the menu recorded in the shared static field.
 * A left click outside the menu closes it, and the unload button asks the session loading
 * controller to act on the session before closing.
 */
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MouseInputHandler))]
public class UnloadMenu : MonoBehaviour
{
  [SerializeField]
  private Button unloadButton;

  private MouseInputHandler mouseInputHandler;

  public static PerformanceShot CurrentlyEditedShot;

  public static PerformanceSession CurrentSession;

  private static UnloadMenu currentMenu;

  /// <summary>
  /// Must be called after the menu is created; without it the mouse handler and the button listener
  /// are never set up.
  /// </summary>
  public void Initialize(PerformanceSession currentSession)
  {
    if (currentMenu != null)
    {
      Destroy(currentMenu.gameObject);
    }

    CurrentSession = currentSession;
    currentMenu = this;
    mouseInputHandler = GetComponent<MouseInputHandler>();
    SetPositionNextToPointer();
    unloadButton.onClick.AddListener(UnloadClickedAsync);
  }

  private void Update()
  {

    // Closes on a left mouse press that is not over this menu.
    if (Input.GetMouseButtonDown(0))
    {
      if (!mouseInputHandler.MouseIsOver)
      {
        Destroy(gameObject);
      }
    }

  }

  private async void UnloadClickedAsync()
  {
    await ServiceLocator.Instance.SessionCoordinatorLoadingController.SelectSessionForLoading(CurrentSession.Id, false);
    Destroy(this.gameObject);
  }

  private void SetPositionNextToPointer()
  {
    Vector3 selectorPos = Input.mousePosition;
    // A factor of 1 leaves the pointer position unchanged, so the menu is placed exactly at the
    // pointer in screen coordinates.
    float scaleFactor = 1.0f;
    selectorPos *= scaleFactor;
    selectorPos.z = 0;
    transform.localScale = Vector3.one;
    transform.position = selectorPos;
  }
}
