/*
 * The page logic for the improvement-opportunity popup. Initialize makes the popup's button raise
 * the event that starts the performance fitting result workflow, and listens for
 * SetImprovementOpportunityEvent to reposition the popup. Dispose releases the event listener
 * after base cleanup. Showing the page moves it in front of its siblings and asks the sidebar to
 * minimise.
 */
using System.Runtime.InteropServices;
using DG.Tweening;
using Zenlanix.Extensions;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.UiManagment.PageComponents;
using UniRx;
using UnityEngine;

namespace Zenlanix.UiManagment.Pages
{
    public class ImprovementOpportunityPopup : BasePage
    {
        public ImprovementOpportunityPopup(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        { }

        public override void Initialize()
        {
            base.Initialize();
            // The button subscription is added to the base page's _disposables, so its lifetime
            // follows that collection.
            GetPageComponent<ImprovementOpportunityPopupComponent>()
                .MoveToPotentialButton
                .OnClickAsObservable()
                .Subscribe(_ => MoveToThePotentialsPage())
                .AddTo(_disposables);
            // The event's bool selects the launch-angle position when true and the spin position
            // when false.
            EventManager.Instance.GetEvent<SetImprovementOpportunityEvent>().boolEvent += SetPanelPosition;
        }

        public override void Dispose()
        {
            base.Dispose();
            // This handler is a plain delegate, not part of _disposables, so it has to be removed
            // separately.
            EventManager.Instance.GetEvent<SetImprovementOpportunityEvent>().boolEvent -= SetPanelPosition;
        }

        public override void SetActive(bool state)
        {
            if (state)
            {
                // In a Unity UI hierarchy the last sibling is drawn on top of the others, so the
                // popup appears above its siblings.
                page.transform.SetAsLastSibling();
                EventManager.Instance.Invoke<MinimizeSideBarEvent>();
            }

            // Base activation runs after the reordering and the sidebar event, and hiding the page
            // goes straight to the base.
            base.SetActive(state);
        }

        private void MoveToThePotentialsPage()
        {
            EventManager.Instance.Invoke<OnActivateGamerPerformanceFittingResultWorkflowEvent>();
        }

        private void SetPanelPosition(bool isLaunchAngle)
        {
            GetPageComponent<ImprovementOpportunityPopupComponent>().SetPanelPosition(isLaunchAngle);
        }
    }
}
