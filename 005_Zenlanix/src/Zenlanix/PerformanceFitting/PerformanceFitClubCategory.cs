using System.Linq;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.Extensions;
using UnityEngine;

namespace Zenlanix.PerformanceFitting
{
    /// <summary>
    /// Represents the club category panel in the PerformanceFitting industry.
    /// Handles the generation of club category buttons based on the provided data.
    /// </summary>
    public class PerformanceFitClubCategory : PerformanceFitBasePanel
    {
        [Header("Dependencies")]
        [SerializeField] private ClubCategorySelectionButton _clubClubCategoryButton;
        [SerializeField] private Transform _host;
        [SerializeField] private ClubViewSO _clubCategorySO;

        private ClubType _clubType;

        /// <summary>
        /// Sets the initial state of the panel by retrieving the club type from the questionnaire data facade.
        /// </summary>
        protected override void SetData()
        {
            _clubType = questionnaireDataFacade.GetClubType();
        }

        /// <summary>
        /// Generates the panel to allow the user to select their desired club category.
        /// </summary>
        protected override void GeneratePanel()
        {
            // One button per enum value that has a matching entry in the asset; values with no
            // entry get no button.
            foreach (ClubType type in System.Enum.GetValues(typeof(ClubType)))
            {
                var clubItem = GetClubItem(type);

                if (clubItem != null)
                {
                    var instance = Instantiate(_clubClubCategoryButton, _host);
                    
                    instance.PopulateButton(questionnaireDataFacade, type, clubItem.clubName, clubItem.clubImage);
                }
            }
        }

        private void Awake()
        {
            new UnityEngine.Object[] { _clubClubCategoryButton, _host, _clubCategorySO }.HandleNullChecks();
        }

        private ClubViewData GetClubItem(ClubType type)
        {
            // Keys match enum names ignoring case, so "Driver" and "driver" both match; the first
            // match wins.
            return _clubCategorySO.clubCategoryData.FirstOrDefault(x => x.key.ToLower() == type.ToString().ToLower());
        }
    }
}
