/*
 * On Awake, sends the attached canvas to the configured display, using the enum's numeric value as
 * the display index.
 */
using Zenlanix.Tools;
using UnityEngine;

[RequireComponent(typeof(Canvas))]
public class MobileCanvasDisplayHandler : MonoBehaviour
{
    #region Private
    [SerializeField]
    private DisplayHandler.Display _desiredDisplayToSet;

    private void Awake()
    {
        Canvas canvas = GetComponent<Canvas>();
        canvas.targetDisplay = (int)_desiredDisplayToSet;
    }
    #endregion
}
