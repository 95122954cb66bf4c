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
        /// The page is always made active, even when state is false, and the data is passed on
        /// unchecked.
        /// </summary>
        public override void SetActive(bool state, IUiData data)
        {
            _pageComponent.ShowPlayerToDelete(data);
            page.SetActive(true);
        }

        #endregion Popup Methods
    }
}
