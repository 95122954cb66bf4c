/*
 * Reports a canvas size for aspect-ratio scaling. After Awake it returns the RectTransform's
 * current size; before Awake, or without a RectTransform, it falls back to the serialized starting
 * size.
 */
using Zenlanix.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TextAspectRatioFitterController : MonoBehaviour
{
    [SerializeField]
    private Vector2 startingCanvasSize;
    [SerializeField]
    private List<TextAspectRatioScaler> texts;
    [SerializeField]
    private List<TransformAspectRatioScaler> transforms;

    private RectTransform rectTransform;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public Vector2 Size => rectTransform ?
        new Vector2(rectTransform.rect.width, rectTransform.rect.height) : startingCanvasSize;

    public Vector2 StartingSize => startingCanvasSize;

}
