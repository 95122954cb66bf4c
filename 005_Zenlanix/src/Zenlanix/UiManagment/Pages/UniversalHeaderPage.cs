/*
 * Header page that recolours its children whenever the colour change controller raises a theme
 * change. It subscribes in Initialize and unsubscribes in Dispose.
 */
using Zenlanix.Saving;

namespace Zenlanix.UiManagment.Pages
{
    public class UniversalHeaderPage : BasePage
    {
        public UniversalHeaderPage(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }
        
        public override void Initialize()
        {
            base.Initialize();
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme += ChangeChildrenColors;
        }

        public override void Dispose()
        {
            base.Dispose();
            ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme -= ChangeChildrenColors;
        }
    }
}
