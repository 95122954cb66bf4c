/*
 * Owns one next button and swaps what it does. By default it raises the recommendation-send event.
 * SetNextStateCallback switches it to advancing the subworkflow, and SetActionForButton installs
 * any caller-supplied action. Each switch first clears the listeners added from code, so only the
 * last one set runs.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class BottomButtonPageComponent : MonoBehaviour, IPageComponent
    {
        [SerializeField] private Button _nextButton;

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_nextButton);

            // The default is installed in Awake, so a later SetActionForButton or
            // SetNextStateCallback call replaces it.
            OnClickNextButtonDefaultMethod();
        }

        public void SetActionForButton(UnityAction action)
        {
            // Clears the previous handler first, so the button never runs the old action alongside
            // the new one.
            _nextButton.onClick.RemoveAllListeners();
            _nextButton.onClick.AddListener(action);
        }

        public GameObject GetPage()
        {
            return this.gameObject;
        }

        private void OnClickNextButtonDefaultMethod()
        {
            _nextButton.onClick.RemoveAllListeners();
            _nextButton.onClick.AddListener(InvokePerformanceFittingRecommendation);
        }

        private void InvokePerformanceFittingRecommendation()
        {
            EventManager.Instance.Invoke<SendRecommendationDataToFSXLiveServerEvent>();
        }

        private void InvokeClubTestingPhase()
        {
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        public void SetNextStateCallback()
        {
            _nextButton.onClick.RemoveAllListeners();
            _nextButton.onClick.AddListener(InvokeClubTestingPhase);
        }
    }
}
