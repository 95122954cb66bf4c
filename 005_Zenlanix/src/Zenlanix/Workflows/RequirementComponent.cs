/*
 * Makes the next button interactable only when every listed input field has text. It checks once
 * in Awake, so CheckRequirements has to be called again for the button to follow later edits.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Zenlanix.Workflows
{
    public class RequirementComponent : MonoBehaviour, IRequisite
    {
        [SerializeField]
        private Button nextButton;
        [SerializeField]
        private TMP_InputField[] inputFields;

        private void Awake()
        {
            CheckRequirements();
        }

        public void CheckRequirements()
        {
            for (int i = 0; i < inputFields.Length; i++)
            {
                // A null array entry is skipped, because ?. gives null, which does not equal
                // string.Empty.
                if (inputFields[i]?.text == string.Empty)
                {
                    nextButton.interactable = false;
                    return;
                }
            }
            nextButton.interactable = true;
        }
    }
}
