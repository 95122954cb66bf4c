/*
 * Wraps a single next-button object so callers can show or hide it through ToggleNextButton.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.Extensions;
using UnityEngine;

namespace Zenlanix.PerformanceFitting
{
    public class PerformanceFitNextButton : MonoBehaviour
    {
        [SerializeField] private GameObject _nextButton;

        public void ToggleNextButton(bool visible)
        {
            // SetActive on the whole object means hiding it also stops its components and input.
            _nextButton.SetActive(visible);
        }

        private void ProceedToNextPanel(QuestionnaireDataFacade dataFacade)
        {
            
        }
        
        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(_nextButton);
        }
    }
}
