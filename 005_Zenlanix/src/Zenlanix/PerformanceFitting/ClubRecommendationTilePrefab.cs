/*
 * Builds one recommended-club card. PopulateClubPanels fills the club name, picture, brand logo or
 * brand name, loft, flex, and the launch-angle and spin tiles from a ClubTestingModel.
 * UpdateCarryAndSpeed later fills carry, total and ball speed from a PerformanceShot. While
 * enabled, the card slides its data tiles in or out whenever OnSelectViewEvent fires, and
 * ToggleClubPanel shows or hides the whole card through its CanvasGroup.
 */
using System.Collections.Generic;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using DG.Tweening;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PerformanceFitting
{
    public class ClubRecommendationTilePrefab : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text _clubLoft;
        [SerializeField]
        private TMP_Text _clubName;
        [SerializeField]
        private TMP_Text _clubLogoName;
        [SerializeField]
        private TMP_Text _clubShaftFlex;
        /// <summary>
        /// This list needs at least five entries, in the order of the index constants below. Each
        /// entry formats by its own parameter, so an entry at the wrong index shows another metric
        /// under its own unit.
        /// </summary>
        [SerializeField]
        private List<ClubRecommendationDataTile> _clubRecommendationDataTiles;
        [SerializeField]
        private GameObject _accuracyGaugeTile;
        [SerializeField]
        private RectTransform _dataTileParent;
        [SerializeField]
        private float _slidePosition;
        [SerializeField]
        private float _startPosition;

        [SerializeField] 
        private Image _clubImage;

        [SerializeField] 
        private Image _clubBrandLogo;
        [SerializeField] 
        private CanvasGroup _canvasGroup;
        [SerializeField] 
        private Sprite _clubSilhouette;

        private const float SlideSpeed = .25f;
        /// <summary>
        /// These are positions in _clubRecommendationDataTiles: carry 0, total 1, ball speed 2,
        /// launch angle 3, spin rate 4.
        /// </summary>
        private const int TotalIndex = 1;
        private const int LaunchAngleIndex = 3;
        private const int SpinRateIndex = 4;
        private const int CarryIndex = 0;
        private const int BallSpeedIndex = 2;
        private const string LoftText = "Loft: ";
        
        #region Unity

        private void Awake()
        {
            new UnityEngine.Object[]
            {
                _dataTileParent,
                _clubName,
                _clubLoft,
                _canvasGroup,
                _clubImage,
                _clubBrandLogo,
                _clubLogoName
            }.HandleNullChecks();
        }

        private void ToggleDataTiles(bool state)
        {
            // DOTween moves the anchored X to _slidePosition when true, or back to _startPosition
            // when false, over SlideSpeed seconds.
            _dataTileParent.DOAnchorPosX(state ? _slidePosition : _startPosition, SlideSpeed);
        }

        private void OnEnable()
        {
            EventManager.Instance.GetEvent<OnSelectViewEvent>().boolEvent += ToggleDataTiles;
        }

        private void OnDisable()
        {
            EventManager.Instance.GetEvent<OnSelectViewEvent>().boolEvent -= ToggleDataTiles;
        }
        
        #endregion

        public void PopulateClubPanels(ClubTestingModel clubTestingModel)
        {
            _clubName.text = clubTestingModel.clubName;
            //load image from premaded library
            var spriteController = new PFESpriteController();
            // A club with no matching sprite falls back to the generic silhouette.
            var clubSprite = spriteController.GetClubSpriteByRefId(clubTestingModel.clubImageId);
            _clubImage.sprite = clubSprite == null ? _clubSilhouette : clubSprite;
            //Show logo if logo exist for club brand
            var clubLogo = spriteController.GetBrandSprite(clubTestingModel.clubBrand);

            // Afterwards exactly one of the logo image and the brand name text is active.
            if (clubLogo == null)
            {
                _clubLogoName.text = clubTestingModel.clubBrand;
                _clubLogoName.gameObject.SetActive(true);
                _clubBrandLogo.gameObject.SetActive(false);
            }
            else
            {
                _clubBrandLogo.sprite = clubLogo;
                _clubBrandLogo.gameObject.SetActive(true);
                _clubLogoName.gameObject.SetActive(false);
            }
            _clubLoft.text = $"{LoftText}{clubTestingModel.clubLoft}";
            _clubShaftFlex.text = $"Flex: {clubTestingModel.shaftFlex}";
                
            // The delta gains are narrowed to float for the tiles. Carry, total and ball speed are
            // not set here; they wait for UpdateCarryAndSpeed.
            _clubRecommendationDataTiles[LaunchAngleIndex].PopulateTile
                ((float)clubTestingModel.launchAngleDeltaGain);
            _clubRecommendationDataTiles[SpinRateIndex].PopulateTile
                ((float)clubTestingModel.spinRateDeltaGain,true);
        }

        public void ToggleClubPanel(bool visibility)
        {
            // Alpha and interactable change together, so a hidden card's controls stop taking
            // input as well as disappearing.
            if (visibility)
            {
                _canvasGroup.interactable = true;
                _canvasGroup.alpha = 1;
            }
            else
            {
                _canvasGroup.interactable = false;
                _canvasGroup.alpha = 0;
            }
        }

        public void UpdateCarryAndSpeed(PerformanceShot shot)
        {
            // Each value comes from ViewDataFactory for one ShotParameter and goes straight to its
            // tile, which treats it as already in the selected units.
            var carryDataInfo = ServiceLocator.Instance.ViewDataFactory
                .GetDataInfoFromShot(shot, ShotParameter.Carry);
            var totalDataInfo = ServiceLocator.Instance.ViewDataFactory
                .GetDataInfoFromShot(shot, ShotParameter.TotalDistance);
            var ballSpeedDataInfo = ServiceLocator.Instance.ViewDataFactory
                .GetDataInfoFromShot(shot, ShotParameter.BallSpeed);
            
            _clubRecommendationDataTiles[CarryIndex].PopulateTile(carryDataInfo.GetValue());
            _clubRecommendationDataTiles[TotalIndex].PopulateTile(totalDataInfo.GetValue());
            _clubRecommendationDataTiles[BallSpeedIndex].PopulateTile(ballSpeedDataInfo.GetValue());
        }

        public void SetActiveAccuracyTile(bool isActive)
        {
            // The accuracy gauge is not in the Awake null-check list, so it must be assigned in
            // the inspector before this is called.
            _accuracyGaugeTile.gameObject.SetActive(isActive);
        }
    }
}
