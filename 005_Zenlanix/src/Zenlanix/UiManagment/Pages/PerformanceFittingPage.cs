/*
 * Hosts questionnaire panels inside the PerformanceFitMain host transform. Showing with
 * QuestionnaireUiData destroys the current children, instantiates the prefab whose name matches
 * PrefabName through the injection factory, then passes it the questionnaire data and populates
 * it. Deactivating or hiding clears the host again.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Interfaces;
using Zenlanix.PerformanceFitting;
using Zenlanix.UiManagment.UiData;
using System.Linq;
using UnityEngine;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class PerformanceFittingPage : BasePage
    {
        private PerformanceFitHandicapInputFactory _performanceFitHandicapInputFactory;

        private PerformanceFitMain _performanceFitMain;

        public PerformanceFittingPage(IUiManager uiManager) : base(uiManager) { }

        public override void Initialize()
        {
            base.Initialize();
            _performanceFitMain = page.GetComponent<PerformanceFitMain>();       
            // The factory comes from the page's PerformanceFitMain component, so Initialize must
            // run before any panel is created.
            _performanceFitHandicapInputFactory = _performanceFitMain.GetPerformanceFitHandicapInputFactory();
        }

        #region UI Methods

        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                if (data != null)
                {
                    QuestionnaireUiData uiData = (QuestionnaireUiData)data;
                    SwapQuestionnairePanel(uiData);
                }
            }
            else
            {
                ClearPanelContainer();
            }
            page.SetActive(state);
        }

        public override void Hide()
        {
            base.Hide();
            ClearPanelContainer();
        }

        #endregion UI Methods

        private void SwapQuestionnairePanel(QuestionnaireUiData data)
        {
            ClearPanelContainer();
            CreatePanel(data);
        }

        private void CreatePanel(QuestionnaireUiData data)
        {
            // Matches on the prefab's GameObject name; with no match, FirstOrDefault returns null.
            GameObject prefab = _performanceFitMain.prefabs.FirstOrDefault(x => x.name == data.PrefabName);
            GameObject questionnaireObject = _performanceFitHandicapInputFactory.Create(prefab, _performanceFitMain.GetHost());
            // The as cast gives null if Data is not a QuestionnaireDataFacade.
            var questionnaireData = data.Data as QuestionnaireDataFacade;
            var questionnairePanel = questionnaireObject.GetComponent<IQuestionnairePanel>();
            // Data must be injected before PopulatePanel builds the panel.
            questionnairePanel.DataInject(questionnaireData);
            questionnairePanel.PopulatePanel();
        }

        private void ClearPanelContainer()
        {
            foreach (Transform child in _performanceFitMain.GetHost())
            {
                // Object.Destroy takes effect at the end of the frame, so destroying children
                // while iterating works, but they remain until then.
                Object.Destroy(child.gameObject);
            }
        }
    }
}
