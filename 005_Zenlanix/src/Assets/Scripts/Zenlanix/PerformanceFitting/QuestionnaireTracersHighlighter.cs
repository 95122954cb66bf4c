/*
 * A fitting button that shows a tracer object while the pointer hovers over it, hides it when the
 * pointer leaves, and does nothing when told to proceed. SetEvents adds an EventTrigger with enter
 * and exit entries and OnDestroy clears them, so SetEvents must run before the object is
 * destroyed.
 */
using Zenlanix.PerformanceFitting;
using Zenlanix.UnitDisplay;
using Scripts.Data.PerformanceFittingData;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Assets.Scripts.Zenlanix.PerformanceFitting
{
    public class QuestionnaireTracersHighlighter : PerformanceFitButton
    {
        protected GameObject _highlightedTracer;

        private EventTrigger _trigger;
        private EventTrigger.Entry _pointerEnter;
        private EventTrigger.Entry _pointerExit;

        protected override void ProceedToNextPanel()
        {
        }

        protected void SetEvents()
        {
            _trigger = this.gameObject.AddComponent<EventTrigger>();
            _pointerEnter = new EventTrigger.Entry { eventID = EventTriggerType.PointerEnter };
            _pointerExit = new EventTrigger.Entry { eventID = EventTriggerType.PointerExit };
            _pointerEnter.callback.AddListener((eventData) => { SetTracerAsActive(true); });
            _pointerExit.callback.AddListener((eventData) => { SetTracerAsActive(false); });
            _trigger.triggers.Add(_pointerEnter);
            _trigger.triggers.Add(_pointerExit);
        }

        /// <summary>
        /// Does nothing while _highlightedTracer is unset; subclasses may override it to change
        /// what hovering shows.
        /// </summary>
        protected virtual void SetTracerAsActive(bool isActive)
        {
            if (_highlightedTracer != null)
            {
                _highlightedTracer.SetActive(isActive);
            }
        }

        private void OnDestroy()
        {
            _trigger.triggers.Clear();
            _pointerEnter.callback.RemoveAllListeners();
            _pointerExit.callback.RemoveAllListeners();
        }
    }
}
