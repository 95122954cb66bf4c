using Data.Session.UI;
using Zenlanix.UiManagment.UiData;

namespace Zenlanix.UiManagment.Pages
{
    public class PlayerDeleteConfirmationPopup : BasePage
    {
        private PlayerDeleteComponent _pageComponent;

        public PlayerDeleteConfirmationPopup(IUiManager uiManager) : base(uiManager) { }

        public override void Initialize()
        {
            base.Initialize();
            _pageComponent = page.GetComponent<PlayerDeleteComponent>();
        }

        #region Popup Methods

        /// <summary>
        /// The page is made active or hidden according to state; when shown, the data is passed
        /// on unchecked.
        /// </summary>
        public override void SetActive(bool state, IUiData data)
        {
            if (state)
            {
                _pageComponent.ShowPlayerToDelete(data);
            }
            page.SetActive(state);
        }

        #endregion Popup Methods
    }
}
