/*
 * Second loading overlay bound to the same three global events as LoadingPage, so one show, hide
 * or cancel raise moves both overlays together while both are initialized. Hide and cancel both
 * call Hide, and Dispose removes every subscription.
 */
using Zenlanix.EventSystem;

namespace Zenlanix.UiManagment.Pages
{
    public class LoadingPageDisplay2 : BasePage
    {
        public LoadingPageDisplay2(IUiManager uiManager) : base(uiManager)
        { }

        public override void Initialize()
        {
            base.Initialize();

            EventManager.Instance.GetEvent<OnShowLoadingCanvasEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnHideLoadingCanvasEvent>().simpleEvent += Hide;
            EventManager.Instance.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent += Hide;
        }

        public override void Dispose()
        {
            base.Dispose();

            EventManager.Instance.GetEvent<OnShowLoadingCanvasEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnHideLoadingCanvasEvent>().simpleEvent -= Hide;
            EventManager.Instance.GetEvent<OnCancelLoadingCanvasEvent>().simpleEvent -= Hide;
        }
    }
}
