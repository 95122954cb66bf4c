/*
 * Turns a second click within 400 ms into edit mode on an input field when Editing is true. The
 * field starts disabled whenever this object is enabled.
 */
using System;
using System.Timers;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

public class DoubleClickHandler : MonoBehaviour, IPointerClickHandler
{
    private readonly Timer clickTimer = new Timer();
    [SerializeField]
    private TMP_InputField inputField;

    private const float TimerInterval = 400f; // Milliseconds

    public bool Editing = false;

    void Start()
    {
        clickTimer.Interval = TimerInterval;
        clickTimer.Elapsed += SingleClick;
    }

    private void OnEnable()
    {
        inputField.enabled = false;
        inputField.interactable = false;
    }
    
    /// <summary>
    /// When single click is enabled, stop timer, and nothing else happens.
    /// </summary>
    private void SingleClick(object o, EventArgs e)
    {
        // Stopping on elapse makes the next click count as a first click again.
        clickTimer.Stop();
    }
    
    public void OnPointerClick(PointerEventData eventData)
    {
        if (!clickTimer.Enabled)
        {
            clickTimer.Start();
        }
        else
        {
            clickTimer.Stop();

            // Both flags follow Editing, so a double click while Editing is false also leaves the
            // field disabled.
            inputField.enabled = Editing;
            inputField.interactable = Editing;
            
            if (Editing)
            {
                inputField.Select();
            }
        }
    }
}
