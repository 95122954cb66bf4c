/*
 * Shows itself when OnOpenPlayerSelectionEvent fires and initializes its player selection
 * component. Showing with data sets the component's flow mode from a BoolStateUiData flag, and the
 * environment controller arrives through Zenject injection or SetEnvironment.
 */
using Zenlanix.EnvironmentControl;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class PlayerSelectionPage : BasePage
    {
        private EnvironmentController _environmentController;

        /// <summary>
        /// Zenject calls [Inject] methods after construction, and SetEnvironment can replace the
        /// value later.
        /// </summary>
        [Inject]
        private void Constructor(EnvironmentController environmentController)
        {
            _environmentController = environmentController;
        }

        public PlayerSelectionPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }


        public override void Initialize()
        {
            base.Initialize();
            EventManager.Instance.GetEvent<OnOpenPlayerSelectionEvent>().simpleEvent += Show;
            ((PlayerSelectionPageComponent)pageElements).InitPlayerSelectionComponent();
        }


        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnOpenPlayerSelectionEvent>().simpleEvent -= Show;
        }

        #region UI Methods

        /// <summary>
        /// Both overloads only toggle the page object and do not call base.SetActive.
        /// </summary>
        public override void SetActive(bool state)
        {
            page.SetActive(state);
        }

        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                // Showing requires non-null BoolStateUiData; any other type makes the cast throw.
                BoolStateUiData uiData = (BoolStateUiData)data;
                GetPageComponent<PlayerSelectionPageComponent>().GetPlayerSelectionComponent().SetFlowMode(uiData.Data);
            }
            page.SetActive(state);
        }

        public void SetEnvironment(EnvironmentController environmentController)
        {
            _environmentController = environmentController;
        }

        #endregion
    }
}
