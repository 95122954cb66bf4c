/*
 * Club selection step of a performance fitting flow. SetActive with club data fills the club slots
 * with name, loft, image and brand logo, falling back to a default image and a text brand name.
 * Each slot's toggle writes useForTesting back into the club models and keeps Next disabled while
 * no visible toggle is on. Next advances the subworkflow and, in signature fit mode, also reports
 * the recommended club selection.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Data.PerformanceFittingComponents;
using Assets.Scripts.Zenlanix.UiManagment.UiData;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix.EventSystem;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class ClubSelectionPage : BasePage
    {
        private ClubSelectionPageComponent _clubSelectionPageComponent;
        /// <summary>
        /// The number of slots whose toggles Initialize wires; selectToggles needs at least this
        /// many entries.
        /// </summary>
        private const int ClubsCount = 3;
        /// <summary>
        /// Holds the list from the UI data itself, so toggle changes reach the same model objects
        /// the caller passed in.
        /// </summary>
        private List<Assets.Scripts.Zenlanix.PerformanceFitting.Data.ClubTesting.ClubTestingModel> _clubForTestingData;

        private const string LoftLabel = "\nLoft: ";
        
        public ClubSelectionPage(IUiManager uiManager) : base(uiManager)
        {
        }
        
        public override void Initialize()
        {
            base.Initialize();
            
            _clubSelectionPageComponent = page.GetComponent<ClubSelectionPageComponent>();
            _clubSelectionPageComponent.nextButton.onClick.AddListener(OnClickNext);

            for (int i = 0; i < ClubsCount; i++)
            {
                // Copies i so each listener keeps its own slot; a captured loop variable would
                // read 3 in every listener after the loop ends.
                int index = i;
                _clubSelectionPageComponent.selectToggles[i].onValueChanged.AddListener(isOn => OnToggleSwitch(isOn, index));
            }
        }
        
        public override void SetActive(bool state, IUiData data)
        {
            if (state && data is not null)
            {
                // Data is expected to be PerformanceFittingClubUiData; the as cast gives null for
                // any other type.
                var clubsData = data as PerformanceFittingClubUiData;
                SetData(clubsData);
            }
            
            page.SetActive(state);
        }
        
        public override void Dispose()
        {
            base.Dispose();
            _clubSelectionPageComponent.nextButton.onClick.RemoveListener(OnClickNext);
        }

        private void SetData(PerformanceFittingClubUiData data)
        {
            // Runs before any slot is enabled; the loop then turns on one slot per club, position
            // for position.
            _clubSelectionPageComponent.DisableClubsOnAwake();
            
            _clubForTestingData = data.clubForTestingData;
            for (int i = 0; i < _clubForTestingData.Count; i++)
            {
                _clubSelectionPageComponent.clubSelectionGameObjects[i].gameObject.SetActive(true);

                var club = data.clubForTestingData[i];
                // Example: name "Iron" and loft 30 give "Iron", a line break, then "Loft: 30".
                _clubSelectionPageComponent.clubName[i].text = club.clubName + LoftLabel + club.clubLoft;

                var spriteController = new PFESpriteController();
                var sprite = spriteController.GetClubSpriteByRefId(club.clubImageId);
                // A club image id with no matching sprite falls back to the image of the first
                // club category.
                _clubSelectionPageComponent.clubImage[i].sprite = sprite == null 
                    ? _clubSelectionPageComponent.clubsImages.clubCategoryData[0].clubImage
                    : sprite;
                
                var logoSprite = spriteController.GetBrandSprite(club.clubBrand);
                // Without a brand sprite, the brand name is shown as text and the logo image is
                // hidden; otherwise the reverse.
                if (logoSprite == null)
                {
                    _clubSelectionPageComponent.logoNames[i].text = club.clubBrand;
                    _clubSelectionPageComponent.brandLogo[i].gameObject.SetActive(false);
                    _clubSelectionPageComponent.logoNames[i].gameObject.SetActive(true);
                }
                else
                {
                    _clubSelectionPageComponent.brandLogo[i].sprite = logoSprite;
                    _clubSelectionPageComponent.brandLogo[i].gameObject.SetActive(true);
                    _clubSelectionPageComponent.logoNames[i].gameObject.SetActive(false);
                }
            }
        }

        private void OnClickNext()
        {
            // The subworkflow move is raised before the signature fit check, so the
            // recommended-club event, when sent, follows it.
            EventManager.Instance.Invoke<OnMoveToNextSubworkflowState>();
            
            if (IsSFEMode())
                EventManager.Instance.Invoke<OnRecommendedClubSelected>();
        }

        private void OnToggleSwitch(bool isOn, int index)
        {
            // Index is the slot number captured in Initialize, which matches the club at that
            // position in the list.
            _clubForTestingData[index].useForTesting = isOn;
            
            _clubSelectionPageComponent.selectedToggleItem[index].SetActive(isOn);
            _clubSelectionPageComponent.unselectedToggleItem[index].SetActive(!isOn);

            // Counts toggles that are on and active in the hierarchy, so toggles in hidden slots
            // never count. With two clubs shown and both turned off, the count is 0, Next is
            // disabled and the warning appears.
            var count = _clubSelectionPageComponent.selectToggles.Count(x => x.isOn && x.gameObject.activeInHierarchy == true);
            if (count == 0)
            {
                _clubSelectionPageComponent.nextButton.interactable = false;
                _clubSelectionPageComponent.warningText.SetActive(true);
            }
            else
            {
                _clubSelectionPageComponent.nextButton.interactable = true;
                _clubSelectionPageComponent.warningText.SetActive(false);
            }
        }
        
        private bool IsSFEMode()
        {
            return ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>();
        }
    }
}
