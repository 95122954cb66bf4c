/*
 * Holds data only: a vertical move amount, TextMesh Pro input fields, a cached rect transform, its
 * resting Y and a tween length.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;

public class InputFieldFocusMover : MonoBehaviour
{
    public float YMoveValue;
    public List<TMP_InputField> InputFields;
    private RectTransform rectTransform;
    private float defaultRectAnchoredPositionY;

    private float tweenDuration = 0.3f;
}
