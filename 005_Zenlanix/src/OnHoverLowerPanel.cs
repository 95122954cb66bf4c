/*
 * Raises the lower-panel hover event with true when the mouse enters this RectTransform and false
 * when it leaves. It detects this by polling the mouse position every frame.
 */
using System;
using Zenlanix.EventSystem;
using UniRx;
using UnityEngine;

public class OnHoverLowerPanel : MonoBehaviour
{
    private RectTransform _rectTransform;
    private bool _isOverArea = false;

    private void Awake()
    {
        TryGetComponent<RectTransform>(out _rectTransform);

        // The poll runs every Update frame, and AddTo(this) ends the subscription when this
        // component is destroyed.
        Observable.IntervalFrame(1, FrameCountType.Update).Subscribe(_ =>
        {
            OnPointerMove(_rectTransform.InverseTransformPoint(Input.mousePosition));
        }).AddTo(this);
    }

    public void OnPointerMove(Vector3 position)
    {
        if (_rectTransform.rect.Contains(position))
        {
            // Only transitions raise the event: many frames inside fire true once, and leaving
            // fires false once.
            if (!_isOverArea)
            {
                _isOverArea = true;
                EventManager.Instance.InvokeBool<OnHoverLowerPanelEvent>(true);
            }
            return;
        }
        if (_isOverArea)
        {
            _isOverArea = false;
            EventManager.Instance.InvokeBool<OnHoverLowerPanelEvent>(false);
        }
    }
}
