/*
 * A page whose Initialize and Dispose only forward to BasePage, so all of its behaviour is
 * inherited.
 */
namespace Zenlanix.UiManagment.Pages
{
    public class PLMLoginPage : BasePage
    {
        public PLMLoginPage(IUiManager uiManager) : base(uiManager)
        {
        }

        #region Page Methods

        public override void Initialize()
        {
            base.Initialize();
        }

        public override void Dispose()
        {
            base.Dispose();
        }
        
        
        #endregion Page Methods
    }
}
