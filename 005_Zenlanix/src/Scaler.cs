/*
 * Scales this object uniformly and, only when the scale is exactly 1, runs FadeOnRun on every
 * active IFade found on it or its children.
 */
using UnityEngine;
using Zenlanix.UI.Fades;

public class Scaler : MonoBehaviour
{
    public void Scale(int scale)
    {
        transform.localScale = new Vector3(scale, scale, scale);
        if (scale == 1)
        {
            IFade[] components = GetComponentsInChildren<IFade>();
            foreach (IFade item in components)
            {
                item.FadeOnRun();
            }
        }
    }
}
