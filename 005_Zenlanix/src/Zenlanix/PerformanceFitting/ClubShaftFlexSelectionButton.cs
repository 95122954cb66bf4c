/*
 * A shaft flex button. PopulateButton shows the ShaftFlex member name as the title and a two-line
 * subtitle looked up in a dictionary built in Awake. A click stores the flex with SetShaftFlex and
 * raises OnMoveToNextSubworkflowState.
 */
using System.Collections.Generic;
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class ClubShaftFlexSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private TMP_Text _subLabel;
        [SerializeField]
        private Button _button;
    

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private ShaftFlex _shaftFlex;
        
        /// <summary>
        /// Maps each of the five flex values to its subtitle. It is null until Awake runs, so
        /// PopulateButton must be called after Awake.
        /// </summary>
        private Dictionary<ShaftFlex, string> flexSubLabel;
        
        private const string LadiesSubtitle = "L FLEX\n01 FLEX";
        private const string SeniorSubtitle = "A FLEX\n02 FLEX";
        private const string RegularSubtitle = "R FLEX\n03 FLEX";
        private const string StiffSubtitle = "S FLEX\n04 FLEX";
        private const string ExtraSubtitle = "X FLEX\n05 FLEX";
        

        public void PopulateButton(QuestionnaireDataFacade dataFacade, ShaftFlex flex)
        {
            _questionnaireDataFacade = dataFacade;
            _shaftFlex = flex;
            // The title is the enum member name, so ExtraStiff shows as "ExtraStiff".
            _label.text = flex.ToString();
            _subLabel.text = GetSubtitle(flex);
        }
        
        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetShaftFlex(_shaftFlex);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        #region Unity

        private void Awake()
        {

            InitDictionaryWithSubtitles();
            new UnityEngine.Object[]
            {
                _button,
                _label,
                _subLabel
            }.HandleNullChecks();
        }

        private void OnEnable()
        {
            // This pairs with the removal in OnDisable, so one click stores the flex once.
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }

        private void InitDictionaryWithSubtitles()
        {
            // A new dictionary is built on each Awake. Add throws on a duplicate key, so each flex
            // can appear only once.
            flexSubLabel = new Dictionary<ShaftFlex, string>();

            flexSubLabel.Add(ShaftFlex.Ladies,LadiesSubtitle);
            flexSubLabel.Add(ShaftFlex.Senior,SeniorSubtitle);
            flexSubLabel.Add(ShaftFlex.Regular, RegularSubtitle);
            flexSubLabel.Add(ShaftFlex.Stiff, StiffSubtitle);
            flexSubLabel.Add(ShaftFlex.ExtraStiff, ExtraSubtitle);
        }
        
        /// <summary>
        /// Any ShaftFlex member without an entry gets an empty subtitle instead of an exception.
        /// </summary>
        private string GetSubtitle(ShaftFlex shaftFlex)
        {
            if (flexSubLabel.ContainsKey(shaftFlex))
            {
                return flexSubLabel[shaftFlex];
            }
 
            return string.Empty;
        }

        #endregion
    }
}
