/*
 * Page for starting a new shot group, made of three subpages for balls, clubs and tags whose root
 * objects come from NewShotGroupPageComponent. Zenject injects the environment controller through
 * the private Constructor method. Only the first SetActive call also passes the inverse of the
 * requested state to the controller's second-display driving-range switch; later calls only toggle
 * the page.
 */
using System.Collections.Generic;
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.SubPages;
using Zenject;
using Random = UnityEngine.Random;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class NewShotGroupPage : BasePage
    {
        private EventManager _eventManagerInstance;
        /// <summary>
        /// This flag marks that SetActive has run once, so the driving-range switch is applied only
        /// on the first call.
        /// </summary>
        private bool          _isInitialized;
        private EnvironmentController _environmentController;

        [Inject]
        private void Constructor(EnvironmentController environmentController)
        {
            _environmentController = environmentController;
        }

        protected override void InitSubpages()
        {
            subpages = new List<ISubpage>();

            var newShotGroupPageComponent = GetPageComponent<NewShotGroupPageComponent>();

            subpages.Add(new NewShotGroupBallsSubpage(newShotGroupPageComponent.BallsSubpage));
            subpages.Add(new NewShotGroupClubsSubp(newShotGroupPageComponent.ClubSubpage));
            subpages.Add(new NewShotGroupTagsSubpage(newShotGroupPageComponent.TagSubpage));
        }

        public NewShotGroupPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary) { }

        public override void SetActive(bool state)
        {
            if (_isInitialized == false)
            {
                // If no controller was injected, the null-conditional skips this call and the flag
                // is still set below.
                _environmentController?.ShowHideForSecondDisplayDrivingRange(state == false);
            }

            _isInitialized = true;
            page.SetActive(state);
        }
    }
}
