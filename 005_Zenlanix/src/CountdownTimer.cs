/*
 * Drains this object's Image fill from full to empty over maxTime seconds, then clicks the linked
 * button. If the root object is inactive at start, it clicks at once instead.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CountdownTimer : MonoBehaviour, ICoroutineInitiator
{
    [SerializeField]
    private Button button;
    [SerializeField]
    private float maxTime;
    [SerializeField]
    private bool startCountdownOnEnable;

    private Image countdownBar;
    private float remainingTime;

    private void Awake()
    {
        countdownBar = GetComponent<Image>();
        remainingTime = maxTime;
    }
    
    // the actual action, counting down
    private IEnumerator Countdown()
    {
        while (remainingTime > 0)
        {
            remainingTime -= Time.deltaTime;
            // Fill is the remaining share of maxTime: with maxTime 5, after 2 seconds
            // remainingTime is 3 and the fill is 0.6.
            countdownBar.fillAmount = remainingTime / maxTime;
            yield return null;
        }

        button.onClick.Invoke();
    }

    public void CoroutineStart()
    {
        if (transform.root.gameObject.activeSelf) //check if overlay is visible
        {
            StartCoroutine(Countdown());
        }
        else //if not visible, start the button action automatically
        {
            button.onClick.Invoke();
        }
    }
    
    public void CoroutineStop()
    {
        StopAllCoroutines();
        countdownBar.fillAmount = 0;
        // Only this reset refills remainingTime, so starting again without stopping first skips
        // the loop and clicks at once.
        remainingTime = maxTime;
    }
}
