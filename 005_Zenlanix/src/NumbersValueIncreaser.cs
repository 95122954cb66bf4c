/*
 * Animates a TMP text as a rising counter: a coroutine adds Increment to Value, rounds it to one
 * decimal place and shows it, waiting less each step until the timer, reduced by each frame's
 * deltaTime, reaches zero.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class NumbersValueIncreaser : MonoBehaviour
{
    public float Increment;
    public float Value;
    
    private float timer = 2;
    private const float ChangeNumberModificator = 10;
    private TMP_Text text;

    // Start is called before the first frame update
    private void Start()
    {
        text = GetComponent<TMP_Text>();
        StartCoroutine(ChangeNumbers());
    }

    private IEnumerator ChangeNumbers()
    {
        while (timer > 0)
        {
            timer -= Time.deltaTime;
            Value += Increment;
            // Multiply by 10, round, then divide by 10: 3.14 becomes 31.4, then 31, then 3.1.
            Value = (float)System.Math.Round((Value * ChangeNumberModificator)) / ChangeNumberModificator;
            text.text = Value.ToString();
            // The wait is a tenth of the remaining timer, so steps speed up as it shrinks; a timer
            // of 1.5 waits 0.15 s.
            yield return new WaitForSeconds(timer / ChangeNumberModificator);
        }
    }
}
