/*
 * Inspector-editable colors for the four device connection and ball states.
 */
using UnityEngine;

[System.Serializable]
public class DeviceResponderColors {
    public Color disconnectedColor;
    public Color connectedNoBallColor;
    public Color connectedBallOnlyColor;
    public Color connectedLockedColor;
}
