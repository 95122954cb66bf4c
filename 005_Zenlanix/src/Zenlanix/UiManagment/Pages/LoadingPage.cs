/*
 * Loading overlay with no content logic of its own. Initialize subscribes Show to the global
 * show-loading event and Hide to both the hide and cancel events, and Dispose unsubscribes the
 * same three handlers. Method-group delegates compare equal by target and method, so each -=
 * removes exactly the handler that was added.
 */
using Zenlanix.EventSystem;

namespace Zenlanix.UiManagment.Pages
{
    public class LoadingPage : BasePage
    {
        public LoadingPage(IUiManager uiManager) : base(uiManager)
        { }

        public override void Initialize()
        {
            base.Initialize();

            EventManager.Instance.GetEvent<OnShowLoadingCanvasEvent>().simpleEvent   += Show;
            EventManager.Instance.GetEvent<OnHideLoadingCanvasEvent>().simpleEvent   += Hide;
            EventManager.Instance.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent += Hide;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnShowLoadingCanvasEvent>().simpleEvent   -= Show;
            EventManager.Instance.GetEvent<OnHideLoadingCanvasEvent>().simpleEvent   -= Hide;
            EventManager.Instance.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent -= Hide;
        }
    }
}
