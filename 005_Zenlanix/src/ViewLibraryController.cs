/*
 * Initializes its view library on Awake and returns views by GUID string, remembering the last
 * view returned.
 */
using Zenlanix.Workflows;
using UnityEngine;

public class ViewLibraryController : MonoBehaviour
{
  [SerializeField]
  private ViewLibrary viewLibrary;
  private ConfiguredView selectedView;

  public void Awake()
  {
    viewLibrary.Initialize();
  }
  public ConfiguredView GetView(string guidKey)
  {
    selectedView = viewLibrary.GetView(guidKey);
    return selectedView;
  }
}
