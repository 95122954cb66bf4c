/*
 * Marks the parent layout container as swapping views while the view options are open, and gathers
 * the view buttons that are not locked.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ViewLibraryComponent : MonoBehaviour
{
  [SerializeField]
  private GameObject settingsContainer;

  [SerializeField]
  private TabGroup viewOptions;

  [SerializeField]
  private TabButton[] viewButtons;

  LayoutContainerComponent containerComponent;

  private void Awake()
  {
    containerComponent = GetComponentInParent<LayoutContainerComponent>();
    // The swap flag stays false until the options open or Start runs.
    containerComponent.isSwappingView = false;
  }

  // Start is called before the first frame update
  private void Start()
  {
    CheckAvailableViews();
  }

  public void HandleOnViewOptionsOpened()
  {
    CheckAvailableViews();
  }

  public void HandleOnViewOptionsClosed()
  {
    containerComponent.isSwappingView = false;
  }

  private void CheckAvailableViews()
  {
    containerComponent.isSwappingView = true;
    // Every view button needs a LockableUiComponent, or GetComponent returns null and reading
    // IsLocked throws.
    var availableButtons = viewButtons.Where(button => !button.GetComponent<LockableUiComponent>().IsLocked).ToList();

    // Matches by label against the current view's name; with no current view the name is null, and
    // only a button with a null label matches.
    var selectedButton = availableButtons.Find(x =>
        x.labelName == containerComponent.currentView?.GetName());
  }
}
