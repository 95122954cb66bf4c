/*
 * Defines one sub-workflow state: it can be activated, receives state data and UI data, and
 * exposes its UI data, panel name and Unity panel object.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using UnityEngine;
using Zenlanix.UiManagment.UiData;


namespace Assets.Scripts.Zenlanix.Workflow
{
    public interface ISubWorkflowState
    {
        void ActivateState();
        IUiData GetUiData();
        void SetData(IStateData stateData);
        void SetUiData(IUiData data);
        string GetPanelName();
        GameObject GetUiPanel();
    }
}
