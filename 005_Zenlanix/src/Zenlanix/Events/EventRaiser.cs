// The component that raises the shared event object set on it in the inspector.
using UnityEngine;

namespace Zenlanix.Events
{
    public class EventRaiser : MonoBehaviour
    {
        public GameEvent eventToRaise;

        public void RaiseEvent()
        {
            eventToRaise.Raise();
        }
    }
}
