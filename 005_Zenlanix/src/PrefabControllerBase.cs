/*
 * Base view controller for a loaded prefab that shows and hides a UI Toolkit document when one is
 * set, or else a CanvasGroup. Show and Hide can fade through the shared _tween field and then
 * signal a static subject. Because that subject is static, subscribers to
 * OnCanvasFadeCompleteObservable on any instance hear about fades on every instance. Without a
 * fade, the view's display is switched at once. SetData keeps the model for subclasses.
 */
using System;
using DG.Tweening;
using Zenlanix.Tools;
using Zenlanix.Tools.UI;
using Zenlanix.Tools.UI.Base;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;


public class PrefabControllerBase : UITKControllerBase
{
    [SerializeField] protected CanvasGroup _canvasGroup;

    protected DG.Tweening.Tweener _tween;

    private static Subject<Unit> _onCanvasFadeCompleteSubject = new Subject<Unit>();

    protected PrefabModelBase _modelBase;

    public IObservable<Unit> OnCanvasFadeCompleteObservable => _onCanvasFadeCompleteSubject.AsObservable();

    /// <summary>
    /// A document-driven view is left as it is; only a CanvasGroup view starts hidden.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (_uiDocument != null)
        {
            return;
        }

        _canvasGroup.Hide();
    }


    /// <summary>
    /// Editor hook that refills the CanvasGroup reference from this object whenever serialized
    /// values change.
    /// </summary>
    private void OnValidate()
    {
        this.TryGetComponent(out _canvasGroup);
    }

    public virtual void SetData(PrefabModelBase model)
    {
        _modelBase = model;
    }

    public virtual void Show(bool fade = false, bool instant = false)
    {
        if (fade)
        {
            if (_uiDocument != null)
            {
                _uiDocument.rootVisualElement.style.display = DisplayStyle.Flex;
                _uiDocument.rootVisualElement.FadeToAndSetInteractive(1f, true, ref _tween);
            }
            else
            {
                _canvasGroup.FadeToAndSetInteractive(1f, .5f, true, ref _tween);
            }

            // OnComplete is attached to whichever tween the fade helper stored in _tween, and
            // clearing it afterwards marks that no fade is running.
            _tween.OnComplete(() =>
            {
                _onCanvasFadeCompleteSubject.OnNext(Unit.Default);
                _tween = null;
            });
            return;
        }

        // A non-faded show displays the UI document if present, otherwise the CanvasGroup.
        if (_uiDocument != null)
        {
            _uiDocument.rootVisualElement.style.display = DisplayStyle.Flex;
            // Opacity is set back to full so that a view left at a lower opacity becomes visible
            // again.
            _uiDocument.rootVisualElement.style.opacity = 1f;
            return;
        }

        _canvasGroup.ShowAndActivate();
    }

    public virtual void Hide(bool fade = true)
    {
        if (fade)
        {
            if (_uiDocument != null)
            {
                _uiDocument.rootVisualElement.FadeToAndSetInteractive(0f, true, ref _tween);
            }
            else
            {
                _canvasGroup.FadeToAndSetInteractive(0f, .5f, true, ref _tween);
            }

            _tween.OnComplete(() =>
            {
                _onCanvasFadeCompleteSubject.OnNext(Unit.Default);
                _tween = null;
            });
            return;
        }

        if (_uiDocument != null)
        {
            // A non-faded hide of a document only changes its display and leaves its opacity as it
            // is.
            _uiDocument.rootVisualElement.style.display = DisplayStyle.None;
            return;
        }

        _canvasGroup.HideAndDeactivate();
    }
}
