  /*
   * Keeps the loading screen's exit button disabled for delayBeforeShowingExitButton seconds (0 to
   * 20) after the screen opens. If the screen is hidden before then, the wait is stopped and the
   * button stays disabled.
   */
  using System.Collections;
using Zenlanix.Tools;
using UnityEngine;
using UnityEngine.UI;
using Logger = Zenlanix.Tools.Logger;


public class LoadingComponent : MonoBehaviour
  {
      [SerializeField] 
      private Button exitButton;
  
      [SerializeField, Range(0, 20)]
      private float delayBeforeShowingExitButton;
  
      private void Awake()
      {
          if (!exitButton)
          {
              Logger.LogError("exitButton was null on Awake!");
          }
      }
  
      public void OnShowLoadingCanvas()
      {
          exitButton.interactable = false;
          StartCoroutine(DelayedShowExitButton());
      }
  
      public void OnHideLoadingCanvas()
      {
          StopAllCoroutines();
      }
      
      private IEnumerator DelayedShowExitButton()
      {
          // WaitForSeconds uses scaled time, so a time scale of zero keeps the button disabled.
          yield return new WaitForSeconds(delayBeforeShowingExitButton);
          exitButton.interactable = true;
      }
  
  }
