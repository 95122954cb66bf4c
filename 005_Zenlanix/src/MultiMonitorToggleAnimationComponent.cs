/*
 * Toggle animation subclass that adds a settable RectTransform and hands toggle state straight to
 * the base class.
 */
using UnityEngine;

public class MultiMonitorToggleAnimationComponent : ToggleAnimationComponent
{
    public RectTransform AdjustableTransform;
	public override void SetToggleState(bool value)
	{
        base.SetToggleState(value);
    }

	public void AdjustTransform(bool state)
    {
    }
}
