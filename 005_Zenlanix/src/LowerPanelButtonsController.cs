/*
 * Drives hover behaviour for a lower panel. Hovering fades the buttons and slides a group of data
 * tiles between a raised and a lowered position. In the signature-fit workflow state, the whole
 * panel is made transparent instead. Awake destroys the GameObject at once.
 */
using DG.Tweening;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Sirenix.OdinInspector;
using UnityEngine;

public class LowerPanelButtonsController : MonoBehaviour
{
    [SerializeField] private CanvasGroup _canvasGroup;
    [SerializeField] private CanvasGroup _dateTilesGroup;
    [SerializeField] private LayoutDragComponent _layoutDragComponent;
    [SerializeField] private CanvasGroup _expandButton;
    [SerializeField] private CanvasGroup _settingsButton;
    [SerializeField] private float _showOffset = 5f;
    [SerializeField] private float _hideOffset = 60f;

    private const float AnimationDurationSec = 0.5f;

    private bool _isShowingDataTiles;
    private Tweener _moveTweener;
    private RectTransform _rectTransform;
    private Vector2 _showPosition;
    private Vector2 _hidePosition;
    private float _ogY;

    private void OnValidate()
    {
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
        Destroy(gameObject);
    }

    private void OnHideDataTiles(bool isHidden)
    {
        this.Log($"OnHideDataTiles: {isHidden}".AsBool().Bold());
        _isShowingDataTiles = !isHidden;
    }

    /// <summary>
    /// Keeps the current x and places y relative to the stored baseline; with the default offsets
    /// and a baseline of 0, the tiles sit at y 5 when shown and y -60 when hidden.
    /// </summary>
    private Vector2 GetShowOffset()
    {
        return new Vector2(_rectTransform.anchoredPosition.x, _ogY + _showOffset);
    }

    private Vector2 GetHideOffset()
    {
        return new Vector2(_rectTransform.anchoredPosition.x, _ogY - _hideOffset);
    }

    private void OnShowHideHoverHandler(bool isHovered)
    {
        if (ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>())
        {
            _canvasGroup.alpha = 0f;
            return;
        }

        // Alpha is 0 only when data tiles are showing and the pointer is away; otherwise the
        // expand button stays fully visible.
        _expandButton.DOFade(!_isShowingDataTiles ? 1 : isHovered ? 1 : 0, AnimationDurationSec);

        if (isHovered) _settingsButton.FadeInAndEnable(AnimationDurationSec);
        else _settingsButton.FadeOutAndDisable(AnimationDurationSec);

        _dateTilesGroup.MoveToAndSetInteractivity(isHovered ? GetShowOffset() : GetHideOffset(), true, ref _moveTweener, AnimationDurationSec);
    }
}
