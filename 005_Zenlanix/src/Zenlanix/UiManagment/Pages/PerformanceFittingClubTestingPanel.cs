/*
 * Shows the club under test and its shot count, sliding the panel horizontally with DOTween
 * whenever a new club is set. The first SetClubData call writes the data and slides the panel to
 * -40.2. Each later call slides it to -655.2, swaps the data when that move completes, then slides
 * it back. Shot counters reset to 0 of 5 on Initialize and on each activation, and the switch-view
 * button raises the isometric camera event.
 */
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting;
using DG.Tweening;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.PageComponents;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    public class PerformanceFittingClubTestingPanel : BasePage
    {
        private PerformanceFittingClubTestingPanelComponent _pageComponent;

        private const string ShotsLowerBound = "5";

        private const string BaseValue = "0";

        private const float Duration = 1f;

        private const float HidePosition = -40.2f;

        private const float ShowPosition = -655.2f;

        private RectTransform _pageRectTransform;

        /// <summary>
        /// Cleared by the first SetClubData call and set nowhere else in this class, so only that
        /// call skips the outbound slide.
        /// </summary>
        private bool _isFirstClub = true;

        public PerformanceFittingClubTestingPanel(IUiManager uiManager) : base(uiManager)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            _pageComponent = GetPageComponent<PerformanceFittingClubTestingPanelComponent>();
            _pageRectTransform = _pageComponent.mainPanel;
            // Existing listeners are removed first, so the button keeps a single handler if
            // Initialize runs again.
            _pageComponent.switchViewButton.onClick.RemoveAllListeners();
            _pageComponent.switchViewButton.onClick.AddListener(OnClickSwitchView);
            SetBaseValues();
        }

        /// <summary>
        /// Ignores data and does not call base.SetActive.
        /// </summary>
        public override void SetActive(bool state, Zenlanix.UiManagment.UiData.IUiData data)
        {
            if (state)
            {
                SetBaseValues();
            }
            page.SetActive(state);
        }

        public void SetClubData(ClubTestingModel data)
        {
            if (_isFirstClub)
            {
                _isFirstClub = false;
                ChangeData(data);
                _pageRectTransform.DOAnchorPosX(HidePosition, Duration).SetEase(Ease.InOutQuad);
            }
            else
            {
                // The data changes only in OnComplete, so the old club stays visible while the
                // panel moves to -655.2.
                _pageRectTransform.DOAnchorPosX(ShowPosition, Duration).OnComplete(() =>
                {
                    ChangeData(data);
                    _pageRectTransform.DOAnchorPosX(HidePosition, Duration).SetEase(Ease.InOutQuad);
                });
            }
        }

        public void UpdateShotValue(int shots)
        {
            _pageComponent.currentShotsValue.text = shots.ToString();
        }

        private void ChangeData(ClubTestingModel data)
        {
            _pageComponent.clubName.text = data.clubName;
            _pageComponent.clubDetails.text = "Loft: " + data.clubLoft;
            _pageComponent.clubColorPanel.color = data.clubColor;
            PFESpriteController spriteController = new PFESpriteController();
            Sprite spriteBrand = spriteController.GetBrandSprite(data.clubBrand);

            // Without a brand sprite, the brand name text is shown in place of the logo.
            if(spriteBrand==null)
            {
                _pageComponent.brandLogoName.text = data.clubBrand;
                _pageComponent.brandLogo.gameObject.SetActive(false);
                _pageComponent.brandLogoName.gameObject.SetActive(true);
            }
            else
            {
                _pageComponent.brandLogo.sprite = spriteBrand;
                _pageComponent.brandLogo.gameObject.SetActive(true);
                _pageComponent.brandLogoName.gameObject.SetActive(false);
            }

                var spriteDataModel = spriteController.GetClubSpriteByRefId(data.clubImageId);

            if (spriteDataModel == null)
            {
                // Falls back to the first club category image, so that list needs at least one
                // entry.
                _pageComponent.clubImage.sprite = _pageComponent.clubsImages.clubCategoryData[0].clubImage;
            }
            else
            {
                _pageComponent.clubImage.sprite = spriteDataModel;
            }

            // Replaces the base value of 0 with the club's recorded shot count.
            UpdateShotValue(data.shots.Count);
        }

        private void SetBaseValues()
        {
            // The target is shown as 5 whatever club is set.
            _pageComponent.currentShotsValue.text = BaseValue;
            _pageComponent.targetShotsValue.text = ShotsLowerBound;
        }

        private void OnClickSwitchView()
        {
            EventManager.Instance.Invoke<OnIsometricCameraChangedEvent>();
        }
    }
}
