using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.Workflow.QuestionnaireWorkflow;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using UnityEngine;
using UnityEngine.UI;
// ReSharper disable UselessBinaryOperation

namespace Zenlanix.PerformanceFitting
{
    /// <summary>
    /// This class manages the generation of club models for the user to select within the PerformanceFitting industry.
    /// It allows users to either choose a club model or select "NotInTheList" to trigger an action.
    /// </summary>
    public class PerformanceFitClubModel : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private ClubModelSelectionButton _clubModelButton;
        [SerializeField] private Transform _host;
        [SerializeField] private ClubViewSO _clubModelSO;
        [SerializeField] private Button _notInTheListButton;

        private List<string> _clubModels;
        private string _clubBrand;

        /// <summary>
        /// Sets the initial data for the panel.
        /// </summary>
        protected override void SetData()
        {
            // Added on each PopulatePanel call and removed only in OnDestroy.
            _notInTheListButton.onClick.AddListener(OnClickNotInTheList);
            // Models are listed for the brand stored by the brand panel, so that step must come
            // first.
            _clubBrand = questionnaireDataFacade.GetQuestionnaireData().ClubBrand;
            _clubModels = questionnaireDataFacade.GetUniqueModels(_clubBrand);
        }

        /// <summary>
        /// Generates the panel to allow the user to select their desired club model.
        /// </summary>
        protected override void GeneratePanel()
        {
            // A null model list leaves only the "Not in the list" button shown.
            if (_clubModels == null)
            {
                return;
            }

            var pfeSpriteController = new PFESpriteController();
            for (int i = 0; i <= _clubModels.Count - 1; i++)
            {
                var instance = Instantiate(_clubModelButton, _host);
                // The first loft of a model picks the club head whose image and id represent the
                // whole model.
                var lofts = questionnaireDataFacade.GetUniqueLofts(_clubModels[i], _clubBrand);
                var clubHeadId =
                    questionnaireDataFacade.GetClubHeadId(_clubBrand, _clubModels[i], lofts.FirstOrDefault());
                var clubItem = questionnaireDataFacade.GetClubItemData(clubHeadId);

                // If no sprite exists for the club id, the first asset entry's image is shown and
                // an empty id is passed.
                if (pfeSpriteController.GetClubSpriteByRefId(clubItem.ClubId) != null)
                {
                    instance.PopulateButton(questionnaireDataFacade, _clubModels[i],
                        pfeSpriteController.GetClubSpriteByRefId(clubItem.ClubId), clubItem.ClubId);
                }
                else
                {
                    instance.PopulateButton(questionnaireDataFacade, _clubModels[i],
                        _clubModelSO.clubCategoryData[0].clubImage, "");
                }
            }
            
            //Move the Not In The List button to the bottom
            _notInTheListButton.transform.SetAsLastSibling();
        }

        private void Awake()
        {
            new UnityEngine.Object[] { _clubModelButton, _host, _clubModelSO, _notInTheListButton }.HandleNullChecks();
        }

        private void OnDestroy()
        {
            _notInTheListButton.onClick.RemoveListener(OnClickNotInTheList);
        }

        /// <summary>
        /// Matching is case-insensitive; with several matches one is picked at random, and with
        /// none a random entry from the whole asset.
        /// </summary>
        private ClubViewData GetClubItem(string clubBrand)
        {
            var data = _clubModelSO.clubCategoryData;
            if (data.Any(x => x.key.ToLower() == clubBrand.ToLower()))
            {
                //Find the item in the data
                var clubCategories = data.Where(x => x.key.ToLower() == clubBrand.ToLower()).ToList();
                return (clubCategories[Random.Range(0, clubCategories.Count)]);
            }

            return data[Random.Range(0, data.Length)];
        }

        //Every time we hit "NotInTheList" we will go to the Loft Calculator for the time being
        private void OnClickNotInTheList()
        {
            // Always leads to the loft calculator state.
            EventManager.Instance.GetEvent<OnMoveToTargetSubworkflowState>()
                .InvokeType(typeof(LoftCalculatorState));
        }
    }
}
