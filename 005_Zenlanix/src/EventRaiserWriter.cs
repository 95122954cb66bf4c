using System;
using Zenlanix.Events;
using Zenlanix.Tools;
using UnityEngine;
using Logger = Zenlanix.Tools.Logger;

/// <summary>
/// This component adds various data to an event that can be read by other components that listen for a specific event.
/// </summary>
public class EventRaiserWriter : EventRaiser
{
    /// <summary>
    /// These values are copied into the event on every raise.
    /// </summary>
    [SerializeField]
    private string SendThisString = String.Empty;
    [SerializeField]
    private int SendThisInt;
    [SerializeField]
    private float SendThisFloat;
    [SerializeField]
    private bool SendThisBool;
    [SerializeField]
    private object SendThisObject;

    /// <summary>
    /// Given the values provied within the indpector, create a new SentData object, invoke the event with the SentData object, and
    /// then reset its values (empty) for the next time.
    /// </summary>
    public void WriteAndRaiseEvent()
    {
        // With no event assigned the call is logged and nothing is raised.
        if (eventToRaise == null)
        {
            Logger.Log("Event was not set for Event Raiser on GameObject named:" + gameObject.name );
            return;
        }

        eventToRaise.sentString = SendThisString;
        eventToRaise.sentInt = SendThisInt;
        eventToRaise.sentFloat = SendThisFloat;
        eventToRaise.sentBool = SendThisBool;
        eventToRaise.sentObject = SendThisObject;
        eventToRaise.Raise();
    }
}
