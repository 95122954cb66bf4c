/*
 * Cover page driven by scene events: it is shown when a scene unloads or the main menu is shown,
 * and hidden when a scene loads. Initialize subscribes Show and Hide, and Dispose removes the same
 * handlers.
 */
using Zenlanix.EventSystem;
using Zenlanix.Saving;

namespace Zenlanix.UiManagment.Pages
{
    public class CoverScreenDisplay2Page : BasePage
    {
        public CoverScreenDisplay2Page(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }
        
        public override void Initialize()
        {
            base.Initialize();
            
            // Show and Hide go through SetActive, which this class leaves to BasePage.
            EventManager.Instance.GetEvent<OnUnloadSceneEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnLoadSceneEvent>().simpleEvent += Hide;
        }

        public override void Dispose()
        {
            base.Dispose();
            
            EventManager.Instance.GetEvent<OnUnloadSceneEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnShowMainMenuEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnLoadSceneEvent>().simpleEvent -= Hide;
        }
    }
}
