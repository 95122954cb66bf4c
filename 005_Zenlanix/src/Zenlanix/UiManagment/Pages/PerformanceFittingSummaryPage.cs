/*
 * A page that adds nothing to BasePage beyond its constructor.
 */
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.UiManagment.UiData;
using Zenject;

namespace Zenlanix.UiManagment.Pages
{
    public class PerformanceFittingSummaryPage : BasePage
    {
        public PerformanceFittingSummaryPage(IUiManager uiManager) : base(uiManager) { }
    }
}
