// Show, hide, fade, move, resize and rotate a uGUI CanvasGroup together with its interactivity (the CanvasGroup counterparts of UIElementsExtensions).
using DG.Tweening;
using UnityEngine;

/// <summary>
/// "Interactive" means the group both takes input and blocks raycasts. A new tween passed by ref
/// replaces the previous one, which is killed where it stands.
/// </summary>
public static class CanvasGroupExtensions
{
    public static bool IsShowing(this CanvasGroup canvasGroup)
    {
        return canvasGroup.alpha > 0f;
    }

    public static bool IsInteractable(this CanvasGroup canvasGroup)
    {
        return canvasGroup.interactable;
    }

    public static void SetInteraction(this CanvasGroup canvasGroup, bool interactive)
    {
        canvasGroup.interactable = interactive;
        canvasGroup.blocksRaycasts = interactive;
    }

    public static void SetVisibility(this CanvasGroup canvasGroup, bool visible)
    {
        canvasGroup.alpha = visible ? 1f : 0f;
        canvasGroup.SetInteraction(visible);
    }

    public static void Hide(this CanvasGroup canvasGroup)
    {
        canvasGroup.alpha = 0f;
    }

    public static void ShowAndActivate(this CanvasGroup canvasGroup)
    {
        canvasGroup.DOKill();
        canvasGroup.SetVisibility(true);
    }

    public static void HideAndDeactivate(this CanvasGroup canvasGroup)
    {
        canvasGroup.DOKill();
        canvasGroup.SetVisibility(false);
    }

    /// <summary>
    /// Takes input at once and fades up to full opacity.
    /// </summary>
    public static Tweener FadeInAndEnable(this CanvasGroup canvasGroup, float duration)
    {
        canvasGroup.DOKill();
        canvasGroup.SetInteraction(true);
        return canvasGroup.DOFade(1f, duration);
    }

    /// <summary>
    /// Stops taking input at once and fades out.
    /// </summary>
    public static Tweener FadeOutAndDisable(this CanvasGroup canvasGroup, float duration)
    {
        canvasGroup.DOKill();
        canvasGroup.SetInteraction(false);
        return canvasGroup.DOFade(0f, duration);
    }

    public static void FadeToAndSetInteractive(this CanvasGroup canvasGroup, float alpha, float duration, bool interactive,
        ref Tweener tweener, Ease easing = Ease.Linear)
    {
        tweener?.Kill();
        tweener = canvasGroup.DOFade(alpha, duration).SetEase(easing);
        canvasGroup.SetInteraction(interactive);
    }

    /// <summary>
    /// Moves the group's RectTransform to the anchored position.
    /// </summary>
    public static void MoveToAndSetInteractivity(this CanvasGroup canvasGroup, Vector2 moveTo, bool interactive,
        ref Tweener tweener, float duration = 0.5f, Ease easing = Ease.Linear)
    {
        tweener?.Kill();
        tweener = ((RectTransform)canvasGroup.transform).DOAnchorPos(moveTo, duration).SetEase(easing);
        canvasGroup.SetInteraction(interactive);
    }

    /// <summary>
    /// Resizes the group's RectTransform. The group takes input at once when instant, else only
    /// once the resize has finished.
    /// </summary>
    public static void SetSizeAndInteractivity(this CanvasGroup canvasGroup, Vector2 size, bool instant,
        ref Tweener tweener, float duration = 0.5f, Ease easing = Ease.Linear)
    {
        tweener?.Kill();
        canvasGroup.SetInteraction(instant);
        tweener = ((RectTransform)canvasGroup.transform).DOSizeDelta(size, duration).SetEase(easing);
        if (!instant)
        {
            tweener.OnComplete(() => canvasGroup.SetInteraction(true));
        }
    }

    public static void SetRotationAndInteractivity(this CanvasGroup canvasGroup, Vector3 rotation, bool interactive,
        ref Tweener tweener, float duration = 0.5f, Ease easing = Ease.Linear)
    {
        tweener?.Kill();
        tweener = canvasGroup.transform.DOLocalRotate(rotation, duration).SetEase(easing);
        canvasGroup.SetInteraction(interactive);
    }
}
