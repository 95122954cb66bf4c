/*
 * A club type button. PopulateButton stores the facade and the ClubType and sets the label and
 * image. A click records the type with SetClubType before raising OnMoveToNextSubworkflowState.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class ClubCategorySelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Button _button;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private ClubType _clubType;

        public void PopulateButton(QuestionnaireDataFacade dataFacade, ClubType clubType, string name, Sprite image)
        {
            _clubType = clubType;
            _questionnaireDataFacade = dataFacade;
            _label.text = name;
            _image.sprite = image;
            // Only Driver stays clickable. Every other type is shown but made non-interactable,
            // and nothing in this class turns interactable back on.
            if (clubType != ClubType.Driver)
            {
                _button.interactable = false;
            }
        }
        
        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetClubType(_clubType);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }

        #region Unity

        private void Awake()
        {
            new UnityEngine.Object[]
            {
                _button,
                _label,
                _image
            }.HandleNullChecks();
        }

        private void OnEnable()
        {
            // Added on enable and removed on disable, so one click calls ProceedToNextPanel once.
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }

        #endregion
    }
}
