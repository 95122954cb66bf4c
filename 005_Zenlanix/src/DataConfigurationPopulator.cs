/*
 * Each time the object is enabled, fills the session edit panel with the active session and raises
 * the fill-shot-data event with the active shot group. Nothing is filled while no player is
 * active, and each part is skipped when its session or group is null.
 */
using Zenlanix.EventSystem;
using UnityEngine;
using Zenject;

public class DataConfigurationPopulator : MonoBehaviour
{
  [SerializeField] private EditShotGroupUIComponent ShotGroupInfo;
  [SerializeField] private EditSessionPanelView SessionInfo;

  private DataSystem.DataSystemFacade _dataSystemFacade;


  [Inject]
  void Constructor(DataSystem.DataSystemFacade dataSystemFacade)
  {
    _dataSystemFacade = dataSystemFacade;
  }

  private void OnEnable()
  {
    var activePlayer = _dataSystemFacade.GetActivePlayer();
    var ActiveSession = _dataSystemFacade.GetActiveSession();
    var ActiveClubGroup = _dataSystemFacade.GetActiveShotGroup();

    if (activePlayer != null)
    {
      if (ActiveSession != null)
      {
        SessionInfo.HandleOnPanelOpen(ActiveSession);
      }

      if (ActiveClubGroup != null)
      {
        EventManager.Instance.GetEvent<Zenlanix.EventSystem.OnFillShotDataFieldsEvent>().InvokeObject(ActiveClubGroup);
      }
    }
  }
}
