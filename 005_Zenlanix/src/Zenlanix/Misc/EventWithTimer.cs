/*
 * On each enable, starts one coroutine per list entry that waits that entry's delay in scaled
 * seconds and then invokes its UnityEvent, so entries fire independently of each other and of list
 * order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Zenlanix.Misc
{
    public class EventWithTimer : MonoBehaviour
    {
        [SerializeField] private List<EventWidthDelay> _list;

        private void OnEnable()
        {
            foreach (var element in _list)
            {
                StartCoroutine(CallEvent(element.Delay, element.Event));
            }
        }

        private IEnumerator CallEvent(float delay, UnityEvent customEvent)
        {
            yield return new WaitForSeconds(delay);
            customEvent.Invoke();
        }
    }

    [System.Serializable]
    public class EventWidthDelay
    {
        public float Delay;
        public UnityEvent Event;
    }
}
