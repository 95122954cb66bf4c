/*
 * Gives a UI element hover feedback. On pointer enter it can shift an object by an offset, tint
 * the background or change its alpha, tween a set of items up in scale and tween other items to
 * offset positions, then it raises a UnityEvent. Exit undoes each enabled effect and raises its
 * own event. The resting values (start position, base scale, original positions) are captured in
 * Awake, and the original color on each enter.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;

/// <summary>
/// One item to move on hover: DeltaPos is added to the anchored position recorded in Awake, and the
/// move is tweened over Duration seconds.
/// </summary>
[Serializable]
public class Positionable
{
    public RectTransform Rect;
    public Vector3 DeltaPos;
    public float Duration;
}

public class HoverStateComponent : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    #region Scaling

    [SerializeField] private float scalePercentage = 5f;
    [SerializeField] private float duration = 0.25f;
    #endregion

    [Header("Moving")]
    #region Moving

    [SerializeField] private bool useOffset;
    [SerializeField] private Vector3 offset;
    [SerializeField] private Transform moveObject;

    private Vector3 startPos;
    #endregion

    [Header("Coloring")]
    #region Coloring

    [SerializeField] private bool useColor;
    [SerializeField] private Image background;
    [SerializeField] private bool changeAlphaToValue;
    [SerializeField] private float newAlpha;

    private Color originalColor;
    #endregion

    [Header("Scaling")]
    #region Scaling

    [SerializeField] private bool useScaling;
    [SerializeField] private RectTransform[] scalableItems;
    #endregion

    [Header("Positioning")]
    #region Positioning

    [SerializeField] private bool usesPositioning;
    [SerializeField] private Positionable[] positionableItems;

    /// <summary>
    /// Filled in Awake in the same order as positionableItems, which Position relies on by index.
    /// </summary>
    private List<Vector3> originalPositions = new List<Vector3>();
    /// <summary>
    /// Read from the first scalable item's X scale; all items return to this value on exit.
    /// </summary>
    private float baseScale = 1f;
    #endregion

    [SerializeField]
    private UnityEvent pointEnterEvent;
    [SerializeField]
    private UnityEvent pointerExitEvent;

    private Vector2 lastMousePosition;
    private const float BaseAlfaValue = 0.05f;
    private const float DarkThemeAlfaValue = 0.25f;

    private void Awake()
    {
        if (useColor && background == null)
        {
            // Fails at startup, not on the first hover, when coloring is enabled without a
            // background.
            throw new ArgumentNullException("background was null on Awake");
        }

        if (useScaling && scalableItems.Length != 0)
        {
            baseScale = scalableItems[0].localScale.x;
        }

        if (usesPositioning)
        {
            foreach (var item in positionableItems)
            {
                originalPositions.Add(item.Rect.anchoredPosition);
            }
        }

        if (useOffset)
        {
            startPos = moveObject.GetComponent<RectTransform>().anchoredPosition;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        lastMousePosition = eventData.position;

        if (useOffset)
        {
            var rectTransform = moveObject.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = startPos + offset;
        }

        if (useColor)
        {
            // Read again on every enter, so the color restored on exit is whatever the background
            // had just before the hover.
            originalColor = background.color;

            if (changeAlphaToValue)
            {
                Color color = originalColor;
                color.a = newAlpha;
                SetColor(color);
            }
            else
            {
                var baseAlfaValue = BaseAlfaValue;
                // Non-dark themes blend 5% toward black, and the dark theme blends 25% toward
                // white. With r = 0.4, light gives 0.4 - 0.4 × 0.05 = 0.38 and dark gives 0.4 +
                // 0.6 × 0.25 = 0.55.
                var colorToBlend = 0;

                if(ServiceLocator.Instance.ColorChangeController.GetColorTheme().GetType() == typeof(DarkColorTheme))
                {
                    colorToBlend = 1;
                    baseAlfaValue = DarkThemeAlfaValue;
                }

                var r = originalColor.r + (colorToBlend - originalColor.r) * baseAlfaValue;
                var g = originalColor.g + (colorToBlend - originalColor.g) * baseAlfaValue;
                var b = originalColor.b + (colorToBlend - originalColor.b) * baseAlfaValue;

                // The three-argument constructor sets alpha to 1, so the hover tint is opaque.
                Color newColor = new Color(r, g, b);
                SetColor(newColor);
            }
        }

        if (useScaling)
        {
            ScaleUp(scalePercentage);
        }

        if (usesPositioning)
        {
            Position(false);
        }

        pointEnterEvent.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (useOffset)
        {
            var rectTransform = moveObject.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = startPos;
        }

        if (useColor)
        {
            SetColor(originalColor);
        }

        if (useScaling)
        {
            ScaleDown();
        }

        if (usesPositioning)
        {
            Position(true);
        }

        pointerExitEvent.Invoke();
    }

    private void SetColor(Color color)
    {
        background.color = color;
    }

    /// <summary>
    /// Each enter overwrites this value from the background, so a color set here is restored on
    /// exit only if it is set after the enter.
    /// </summary>
    public void SetOriginalColor(Color color)
    {
        originalColor = color;
    }

    private void ScaleUp(float percentage)
    {
        // With a base of 1 and 5 percent, newScale = 1 + 5 / 100 = 1.05; Z stays 1.
        float newScale = (baseScale + (percentage / 100));
        Vector3 scale = new Vector3(newScale, newScale, 1);
        foreach (var item in scalableItems)
        {
            Scale(item, scale);
        }
    }

    private void ScaleDown()
    {
        foreach (var item in scalableItems)
        {
            // Unlike ScaleUp, this also sets Z to the base scale.
            var scale = new Vector3(baseScale, baseScale, baseScale);
            Scale(item, scale);
        }
    }

    private void Scale(RectTransform item, Vector3 scale)
    {
        // Kills the running tween so a quick exit doesn't race the enter tween.
        item.DOKill();
        item.DOScale(scale, duration).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Public, so callers can also move items to their offsets (false) or back to their originals
    /// (true) directly.
    /// </summary>
    public void Position(bool original)
    {
        for (int i = 0; i < positionableItems.Length; i++)
        {
            var positionable = positionableItems[i];
            var targetRect = positionable.Rect;
            var targetPosition = original ? originalPositions[i] : originalPositions[i] + positionable.DeltaPos;
            targetRect.DOAnchorPos(targetPosition, positionable.Duration);
        }
    }

    public UnityEvent GetOnPointerEnterEvent()
    {
        return pointEnterEvent;
    }

    public UnityEvent GetOnPointerExitEvent()
    {
        return pointerExitEvent;
    }
}
