/*
 * Hides the ball status view while tracer comparison is on or the reports screen is open, and
 * shows it again when either one ends. Each handler sets visibility directly with no shared state,
 * so closing reports shows the view even if comparison is still on. Subscriptions exist only
 * between OnEnable and OnDisable.
 */
using Zenlanix.EventSystem;
using UnityEngine;

namespace Zenlanix.UiManagment.PageComponents
{
    public class BallStatusPageComponent : MonoBehaviour, IPageComponent
    {
        public BallStatusUIComponent ballStatusUIComponent;

        public GameObject GetPage()
        {
            return gameObject;
        }

        private void OnEnable()
        {
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent += HandleComparison;
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent += HandleOnReportsOpened;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent += HandleOnReportsClosed;
        }

        private void OnDisable()
        {
            EventManager.Instance.GetEvent<OnToggleTracersEvent>().boolEvent -= HandleComparison;
            EventManager.Instance.GetEvent<OnOpenReportsEvent>().simpleEvent -= HandleOnReportsOpened;
            EventManager.Instance.GetEvent<OnCloseReportsEvent>().simpleEvent -= HandleOnReportsClosed;
        }

        private void HandleComparison(bool isComparisonOn)
        {
            // Inverted: comparison on means the view is disabled.
            ballStatusUIComponent.EnableView(!isComparisonOn);
        }

        private void HandleOnReportsOpened()
        {
            ballStatusUIComponent.EnableView(false);
        }

        private void HandleOnReportsClosed()
        {
            ballStatusUIComponent.EnableView(true);
        }
    }
}
