/*
 * Shows an email error in a canvas group for five seconds, then hides it by setting alpha to zero.
 * Both public overloads add the "Error:" header and route to one private method. That method stops
 * any running coroutine first, so a new error restarts the five-second timer instead of being
 * hidden early by an older one.
 */
using System;
using System.Collections;
using RestSharp;
using TMPro;
using UnityEngine;

namespace Zenlanix.Reports.Components
{
    public class EmailErrorComponent : MonoBehaviour
    {
        [SerializeField] private CanvasGroup canvasGroup;
        [SerializeField] private TMP_Text errorText;
        
        private Coroutine showErrorCoroutine;

        private const string EMAIL_ERROR_HEADER_MESSAGE = "Error:";
        
        
        private void Awake()
        {
            // Missing inspector references fail at load rather than when the first error is shown.
            if (canvasGroup == null)
            {
                throw new NullReferenceException("canvasGroup was not supplied in inspector!");
            }

            if (errorText == null)
            {
                throw new NullReferenceException("errorText was not supplied in inspector!");
            }
        }

        public void ShowEmailError(IRestResponse response)
        {
            // Only the response's ErrorMessage is shown. The status code and body are not
            // included.
            var returnedErrorMessage = response.ErrorMessage;
            ShowEmailError(EMAIL_ERROR_HEADER_MESSAGE, returnedErrorMessage);
        }

        public void ShowEmailError(string errorMessage)
        {
            ShowEmailError(EMAIL_ERROR_HEADER_MESSAGE, errorMessage);
        }

        private void ShowEmailError(string headerMessage, string errorMessage)
        {
            // For example, "timeout" becomes "Error: timeout".
            var fullErrorMessage = headerMessage + " " + errorMessage;

            StopAllCoroutines();
            showErrorCoroutine = StartCoroutine(ShowEmailErrorCoroutine(fullErrorMessage, 5f));
        }

        private IEnumerator ShowEmailErrorCoroutine(string fullErrorMessage, float timeToShow)
        {
            canvasGroup.alpha = 1;
            errorText.text = fullErrorMessage;

            yield return new WaitForSeconds(timeToShow);
            canvasGroup.alpha = 0;
        }
    }
}
