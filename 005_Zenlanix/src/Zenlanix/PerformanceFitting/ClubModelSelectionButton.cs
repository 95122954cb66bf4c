/*
 * A club model button. PopulateButton keeps the model name and an image id alongside the facade
 * and shows the name and sprite. On click it writes the image id and then the model to the facade,
 * and finally raises OnMoveToNextSubworkflowState.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class ClubModelSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")] 
        [SerializeField] 
        private TMP_Text _label;
        [SerializeField]
        private Button _button;
        [SerializeField] 
        private Image _image;
        
        private QuestionnaireDataFacade _questionnaireDataFacade;
        private string _clubModel;
        /// <summary>
        /// This id is kept only for SetClubImageId on click. The button itself displays the sprite
        /// passed in.
        /// </summary>
        private string _clubImageId;

        public void PopulateButton(QuestionnaireDataFacade dataFacade, string clubModel, Sprite sprite, string clubImageId)
        {
            _questionnaireDataFacade = dataFacade;
            _clubModel = clubModel;
            _label.text = clubModel;
            _image.sprite = sprite;
            _clubImageId = clubImageId;
        }

        protected override void ProceedToNextPanel()
        {
            // Both values are stored before the state change is raised, so they are already in the
            // facade when the next state runs.
            _questionnaireDataFacade.SetClubImageId(_clubImageId);
            _questionnaireDataFacade.SetClubModel(_clubModel);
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
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }
        #endregion
    }
}
