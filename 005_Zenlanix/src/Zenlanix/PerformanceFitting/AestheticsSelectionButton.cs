/*
 * A YES or NO answer button for the questionnaire step about whether looks matter. PopulateButton
 * must run first: it stores the facade and the boolean this button stands for, then sets the label
 * and the image rotation. A click writes that boolean into the facade and raises
 * OnMoveToNextSubworkflowState to advance the workflow.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class AestheticsSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private RectTransform _imageRectTransform;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private bool _aestheticsImportant;
        
        private const float RotationAngle = 180;
        private const string ConfirmChoice = "YES";
        private const string RejectChoice = "NO";
        
        public void PopulateButton(QuestionnaireDataFacade dataFacade, bool choice)
        {
            _questionnaireDataFacade = dataFacade;
            _aestheticsImportant = choice;
            _label.text = choice ? ConfirmChoice : RejectChoice;
            // The NO button shows the same image turned 180 degrees about Z. eulerAngles is the
            // world rotation, so the result ignores any parent rotation.
            _imageRectTransform.eulerAngles = choice ? new Vector3(0,0,0) : new Vector3(0,0,RotationAngle);
        }
        
        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetIsAestheticsImportant(_aestheticsImportant);
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
        }
        
        #region Unity

        private void Awake()
        {
            new UnityEngine.Object[]
            {
                _button,
                _label,
                _imageRectTransform
            }.HandleNullChecks();
        }

        private void OnEnable()
        {
            // This pairs with the removal in OnDisable, so there is one listener per enabled
            // period and repeated enable cycles do not stack clicks.
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }

        #endregion
    }
}
