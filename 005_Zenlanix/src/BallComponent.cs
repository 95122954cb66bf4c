/*
 * Sets up a ball-choice toggle and raises an event when it is switched on; Initialize must run
 * after BallSO is assigned, because it reads the ball's name for the label.
 */
using Zenlanix.DataStructures.Ball;
using Zenlanix.EventSystem;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Toggle))]
public class BallComponent : MonoBehaviour 
{
    public BallSO BallSO { get; set; }

    public void Initialize()
    {
        var toggle = GetComponent<Toggle>();
        toggle.group = GetComponentInParent<ToggleGroup>();

        var textSwap = GetComponentInChildren<TextSwapComponent>();

        var buttonText = GetComponentInChildren<TMPro.TMP_Text>();
        buttonText.text = LanguageProcessor.GetString(BallSO.Ball.BallName);
        textSwap.SetDefaultText(BallSO.Ball.BallName);
    }

    public void OnBallTypeSelected(bool selected)
    {
        // Deselection is ignored, so switching balls within the group raises one event, not two.
        if (!selected)
            return;
        EventManager.Instance.Invoke<OnBallTypeSelectedEvent>();
    }
}
