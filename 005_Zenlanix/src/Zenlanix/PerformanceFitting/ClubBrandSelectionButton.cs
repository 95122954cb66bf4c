/*
 * A brand choice button. PopulateButton stores the facade and the brand name and shows the brand
 * sprite, or the name text when there is no sprite. A click saves the brand with SetClubBrand and
 * raises OnMoveToNextSubworkflowState.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class ClubBrandSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _image;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private string _clubBrand;

        public void PopulateButton(QuestionnaireDataFacade questionnaireDataFacade,  string clubBrand, Sprite sprite)
        {
            _questionnaireDataFacade = questionnaireDataFacade;
            _clubBrand = clubBrand;
            // Only the missing-sprite case changes visibility and label text. With a sprite, the
            // label keeps whatever text and active state the prefab gave it.
            if (sprite == null)
            {
                _label.gameObject.SetActive(true);
                _image.gameObject.SetActive(false);
                _label.text = clubBrand;
            }
           
            _image.sprite = sprite;
            
        }

        protected override void ProceedToNextPanel()
        {
            _questionnaireDataFacade.SetClubBrand(_clubBrand);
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
            // This pairs with the removal in OnDisable, so the listener is attached once while the
            // button is enabled.
            _button.onClick.AddListener(ProceedToNextPanel);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ProceedToNextPanel);
        }
        #endregion
    }
}
