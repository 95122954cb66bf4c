/*
 * Follows the same open and close report events as the main reports page, showing and hiding this
 * page through the base Show and Hide. The subscriptions are removed in Dispose.
 */
using Zenlanix.EventSystem;

namespace Zenlanix.UiManagment.Pages
{
    public class ReportsPageDisplay2 : BasePage
    {
        public ReportsPageDisplay2(IUiManager uiManager)
            : base(uiManager) { 
        }

        public override void Initialize()
        {
            base.Initialize();
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += Hide;
        }

        public override void Dispose()
        {
            base.Dispose();
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= Hide;
        }
    }
}
