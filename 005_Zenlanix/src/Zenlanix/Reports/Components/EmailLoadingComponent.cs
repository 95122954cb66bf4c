/*
 * Drives a status popup for emailing a report through four states: sending, generating report,
 * success and failure. Each state method toggles three groups of text and image objects through
 * the SetActive helpers, then shows the ViewComponent fetched in Awake. Success and failure
 * restart a coroutine that hides the view after five seconds. The sending state stops that
 * coroutine, so a pending hide cannot close the popup mid-send. Every helper turns the report text
 * off, so only ChangeStateToGeneratingReport leaves it visible, by switching it on after the
 * helpers run.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.Reports.Components
{
    /// <summary>
    /// Guarantees that the ViewComponent fetched in Awake exists on the same GameObject.
    /// </summary>
    [RequireComponent(typeof(ViewComponent))]
    public class EmailLoadingComponent : MonoBehaviour
    {
        [SerializeField] private TMP_Text reportText;

        [SerializeField] private TMP_Text sendingText;
        [SerializeField] private Image sendingImage;

        [SerializeField] private TMP_Text successText;
        [SerializeField] private Image successImage;

        [SerializeField] private Image failureBackgroundImage;
        [SerializeField] private TMP_Text  failureText;
        [SerializeField] private TMP_Text  failureMessageText;

        private ViewComponent viewComponent;


        private void Awake()
        {
             // Missing references are logged, not thrown, so the component still finishes loading.
             if (!sendingText)
                Debug.LogError("sendingText was null on Awake!");

            if (!sendingImage)
                Debug.LogError("sendingImage was null on Awake!");
        
             
            if (!successText)
                Debug.LogError("successText was null on Awake!");
            
            if (!successImage)
                Debug.LogError("successImage was null on Awake!");
            
            
            if (!failureBackgroundImage)
                Debug.LogError("failureBackgroundImage was null on Awake!");

            if (!failureText)
                Debug.LogError("failureText was null on Awake!");

            if (!failureMessageText)
                Debug.LogError("failureMessageText was null on Awake!");
            
            viewComponent = GetComponent<ViewComponent>();
        }
        
        
        public void ChangeStateToSending()
        {
            StopAllCoroutines();
            SetActiveSending(true);
            SetActiveSuccess(false);
            SetActiveFailure(false);
            Show();
        }
        
        /// <summary>
        /// Reuses the sending image, then swaps the sending label for the report label. This method
        /// does not stop coroutines, so a hide scheduled by an earlier success or failure can still
        /// close the view.
        /// </summary>
        public void ChangeStateToGeneratingReport()
        {
            SetActiveSending(true);
            SetActiveSuccess(false);
            SetActiveFailure(false);
            
            // Must come after the helpers, because SetActiveSending(true) turns the sending text
            // on and every helper turns the report text off.
            sendingText.gameObject.SetActive(false);
            reportText.gameObject.SetActive(true);
            Show();
        }

        public void ChangeStateToSuccess()
        {
            SetActiveSending(false);
            SetActiveSuccess(true);
            SetActiveFailure(false);
            Show();
            // Drops any earlier hide, so the five-second delay counts from this state change.
            StopAllCoroutines();
            StartCoroutine(HideWithDelay(5f));
        }

        public void ChangeStateToFailure(string errorMessage)
        {
            SetActiveSending(false);
            SetActiveSuccess(false);
            SetActiveFailure(true, errorMessage);
            Show();
            StopAllCoroutines();
            StartCoroutine(HideWithDelay(5f));
        }

        private void Show()
        {
            viewComponent.Show();
        }

        private IEnumerator HideWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            viewComponent.Hide();
        }
        
        private void SetActiveSending(bool active)
        {
            sendingText.gameObject.SetActive(active);
            sendingImage.gameObject.SetActive(active);

            reportText.gameObject.SetActive(false);
        }
        
        private void SetActiveSuccess(bool active)
        {
            successText.gameObject.SetActive(active);
            successImage.gameObject.SetActive(active);
            reportText.gameObject.SetActive(false);
           
        }

        /// <summary>
        /// errorMessage defaults to empty, so turning the failure state off also clears the
        /// previous message.
        /// </summary>
        private void SetActiveFailure(bool active, string errorMessage = "")
        {
            failureText.gameObject.SetActive(active);
            failureBackgroundImage.gameObject.SetActive(active);
            failureMessageText.gameObject.SetActive(active);

            failureMessageText.text = errorMessage;
            
            reportText.gameObject.SetActive(false);
        }

        public void Hide()
        {
            // Null-conditional, so calling Hide before Awake has set viewComponent does nothing.
            viewComponent?.Hide();
        }
    }
}
