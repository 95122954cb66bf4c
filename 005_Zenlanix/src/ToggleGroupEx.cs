// A toggle group that also lists all of its toggles, not only the active ones (EditShotGroupUIController).
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// ToggleGroup that hands out every toggle registered with it, in registration order.
/// </summary>
public class ToggleGroupEx : ToggleGroup
{
    public List<Toggle> AllToggles()
    {
        return new List<Toggle>(m_Toggles);
    }
}
