/*
 * Sends the user back either to the main menu or to player selection, depending on whether player
 * management is enabled in the saved settings read when the component is enabled.
 */
using UnityEngine;

using Zenlanix.EventSystem;
using Zenlanix.Saving;

namespace Zenlanix.Workflows
{
    public class BackButtonComponent : MonoBehaviour
    {
        [Header("Settings Data Model")]
        private SettingsDataModel settingsDataModel;
        private WorkflowType workflowType;

        //UNITY-LIFECYCLE
        private void OnEnable()
        {
            // Settings are read on each enable, so a change to enablePlayerManagement takes effect
            // the next time this object is enabled; the cast expects the model saved under that
            // guid to be a SettingsDataModel.
            SaveDataModel saveDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid);
            settingsDataModel = saveDataModel as SettingsDataModel;

            if (settingsDataModel.enablePlayerManagement == false)
            {
                workflowType = WorkflowType.NoPlayerSelection;
                return;
            }

            workflowType = WorkflowType.PlayerSelection;
        }

        //EVENT
        public void RaiseEvents()
        {
            // Both branches close the analysis canvas and the new session view; they differ only
            // in whether the main menu or player selection is opened first.
            if (workflowType == WorkflowType.NoPlayerSelection)
            {
                EventManager.Instance.Invoke<OnShowMainMenuEvent>();
                EventManager.Instance.Invoke<OnCloseAnalysisCanvasEvent>();
                EventManager.Instance.Invoke<OnNewSessionCloseEvent>();
            }

            else
            {
                EventManager.Instance.Invoke<OnOpenPlayerSelectionEvent>();
                EventManager.Instance.Invoke<OnCloseAnalysisCanvasEvent>();
                EventManager.Instance.Invoke<OnNewSessionCloseEvent>();
            }

            // The drop-down menu is closed in either case, after the branch events.
            EventManager.Instance.GetEvent<OnCloseDropDownMenu>().Invoke();
        }
    }
}
