/*
 * Base class for views that hand out and accept a list of shot parameters as their selection.
 */
using Zenlanix.UnitDisplay;
using System.Collections.Generic;
using UnityEngine;

public abstract class ShotDataDisplay : MonoBehaviour
{
    public abstract List<ShotParameter> SendDataSelection();
    public abstract void ReceiveDataSelection(List<ShotParameter> parameters);
}
