/*
 * A toggle tile that includes or excludes one club brand in the questionnaire. PopulateButton
 * reads the facade's excluded-brand list to set the starting state, shows the brand logo or falls
 * back to the name label, and keeps the two tile sprites. Each click flips the state, adds or
 * removes the brand in the facade, asks the PerformanceFitExcludeBrand owner to
 * UpdateExcludedClubs, and then redraws the tile. Clicking does not advance the workflow, unlike
 * the other selection buttons.
 */
using Assets.Scripts.Zenlanix.PerformanceFitting;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class BrandExclusionSelectionButton : PerformanceFitButton
    {
        [Header("Dependencies")]
        [SerializeField]
        private TMP_Text _label;
        [SerializeField]
        private Button _button;
        [SerializeField]
        private Image _buttonImage;
        [SerializeField]
        private Image _brandImage;

        private QuestionnaireDataFacade _questionnaireDataFacade;
        private string _brand;
        /// <summary>
        /// This mirrors whether _brand is in the facade's excluded list. PopulateButton sets it,
        /// and every click flips it.
        /// </summary>
        private bool _isExcluded;
        private Sprite _includedSprite;
        private Sprite _excludedSprite;
        private PerformanceFitExcludeBrand _performanceFitExcludeBrand;
        
        private const float UnselectedTransperency = .5f;
        private const float SelectedTransperency = 1;
        
        public void PopulateButton(QuestionnaireDataFacade questionnaireDataFacade, string brandName, Sprite brandSprite, Sprite includedSprite, Sprite excludedSprite, PerformanceFitExcludeBrand performanceFitExcludeBrand)
        {
            _questionnaireDataFacade = questionnaireDataFacade;
            _performanceFitExcludeBrand = performanceFitExcludeBrand;
            _brand = brandName;
            CheckIfExcluded(_questionnaireDataFacade, _brand);
            _label.text = brandName;
            _includedSprite = includedSprite;
            _excludedSprite = excludedSprite;
            _brandImage.sprite = brandSprite;
            // Without a logo sprite the name label is shown instead. With a sprite, the active
            // states set in the prefab are left as they are.
            if (brandSprite == null)
            {
                _label.gameObject.SetActive(true);
                _brandImage.gameObject.SetActive(false);
            }

            _brandImage.sprite = brandSprite;
            SetExclusionImage();
        }

        protected override void ProceedToNextPanel()
        {
           
        }
        
        private void CheckIfExcluded(QuestionnaireDataFacade questionnaireDataFacade, string brandName)
        {
                _isExcluded = questionnaireDataFacade.GetExcludedBrands().Contains(brandName);
        }

        private void ExcludeBrand()
        {
            // The flag is flipped before the facade call so the branch below writes the new state.
            // For example, an included brand becomes excluded and is added to the list.
            _isExcluded = !_isExcluded;
            if (_isExcluded)
            {
                _questionnaireDataFacade.AddExcludedBrand(_brand);
            }
            else
            {
                _questionnaireDataFacade.RemoveExcludedBrand(_brand);
            }

            // The owner is told only after the facade has changed, so it sees the updated
            // exclusion list.
            _performanceFitExcludeBrand.UpdateExcludedClubs();
            SetExclusionImage();
        }
        
        /// <summary>
        /// Included brands get the white, full-opacity look with the included sprite. Excluded
        /// brands get the grey, half-transparent look with the excluded sprite.
        /// </summary>
        private void SetExclusionImage()
        {
            if (_isExcluded == false)
            {
                SetSelected();
                return;
            }

            SetUnselected();
        }

        private void SetUnselected()
        {
            _buttonImage.sprite = _excludedSprite;
            // Color is a struct, so the alpha is changed on a copy and assigned back. The final
            // colour is (0.5, 0.5, 0.5, 0.5).
            _buttonImage.color = Color.gray;
            var tempColor = _buttonImage.color;
            tempColor.a = UnselectedTransperency;
            _buttonImage.color = tempColor;
        }

        private void SetSelected()
        {
            _buttonImage.sprite = _includedSprite;
            _buttonImage.color = Color.white;
            var tempColor = _buttonImage.color;
            tempColor.a = SelectedTransperency;
            _buttonImage.color = tempColor;
        }

        #region Unity
        
        private void Awake()
        {
            new UnityEngine.Object[]
            {
                _button,
                _label,
                _buttonImage
            }.HandleNullChecks();
        }

        private void OnEnable()
        {
            // Clicks on this tile toggle the exclusion and never call ProceedToNextPanel.
            _button.onClick.AddListener(ExcludeBrand);
        }

        private void OnDisable()
        {
            _button.onClick.RemoveListener(ExcludeBrand);
        }
        
        #endregion
    }
}
