using System.Collections.Generic;
using UnityEngine;

namespace MiveZa.UI
{
    /// <summary>
    /// Swaps two sets of objects between active and inactive each time it is clicked.
    /// </summary>
    public class SimpleToggleButton : MonoBehaviour
    {
        public bool m_CurrentState = true;

        // Objects to activate when true
        public List<GameObject> m_ActivateWhenTrue;

        // Objects to activate when false
        public List<GameObject> m_ActivateWhenFalse;

        // Start is called before the first frame update
        void Start()
        {
            // Applies the inspector state once at start, so the objects match it before the first
            // click.
            UpdateState();
        }

        public void OnClick()
        {
            m_CurrentState = !m_CurrentState;
            UpdateState();
        }

        /// <summary>
        /// A null entry in either list throws.
        /// </summary>
        void UpdateState()
        {
            foreach (GameObject xGameObj in m_ActivateWhenTrue)
            {
                xGameObj.SetActive(m_CurrentState);
            }

            foreach (GameObject xGameObj in m_ActivateWhenFalse)
            {
                xGameObj.SetActive(!m_CurrentState);
            }
        }
    }
}
