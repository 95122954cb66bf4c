/*
 * Enables the next button only while the configuration has at least one club selected. The check
 * runs on Awake and again each time CheckRequirements is called.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Workflows.Gap
{
    public class GapRequirementComponent : MonoBehaviour, IRequisite
    {
        [SerializeField]
        private Button nextButton;

        [SerializeField]
        private Configuration configuration;

        private void Awake()
        {
            CheckRequirements();
        }

        public void CheckRequirements()
        {
            if (configuration.GetClubCount > 0)
            {
                nextButton.enabled = true;
            }
            else
            {
                nextButton.enabled = false;
            }
        }
    }
}
