/*
 * Button that opens and closes an expandable section of the right menu by tweening its height and
 * rotating an arrow. Selecting it toggles it open, and selecting another button closes it;
 * minimising, maximising or a view-type change also reset it. Each size tween reports the parent
 * RectTransform to the action handler on every step and at completion.
 */
using DG.Tweening;
using Zenlanix.Tools.CanvasManagement;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu;

public class RightMenuButtonDropdownController : RightMenuButtonControllerBase
{
	[Header("Animation Values")]
	[SerializeField]
	private float _minimizedHeight = 115f;

	[SerializeField]
	private float _dropdownHeight = 700f;

	[SerializeField]
	private float _duration = 0.5f;

	[SerializeField]
	private CanvasGroup _arrowCanvasGroup;

	[SerializeField]
	private CanvasGroup _canvasGroup;

	[SerializeField]
	private Image _arrowIcon;

	private RectTransform _rectTransform;

	private Tweener _sizeTweener;

	private Tweener _rotationTweener;

	/// <summary>
	/// Arrow rotation in degrees about the z axis when open; closed is zero.
	/// </summary>
	private const int ROTATION = 270;

	private CanvasCoordinator _canvasCoordinator;

	private Canvas _canvas;

	private IRightMenuButtonDropdownActionHandler _actionHandler;

	/// <summary>
	/// True while expanded; Show sets it, and Hide, minimise and maximise clear it.
	/// </summary>
	public bool IsSelected { get; protected set; }

	[Inject]
	private void Inject(CanvasCoordinator canvasCoordinator, IRightMenuButtonDropdownActionHandler actionHandler)
	{
		_canvasCoordinator = canvasCoordinator;
		_actionHandler = actionHandler;
		_canvasCoordinator.GetCanvas("SessionRightMenuPrefab").Subscribe(OnCanvasReceived).AddTo(this);
	}

	private void OnCanvasReceived(Canvas canvas)
	{
		if (!(canvas == null))
		{
			_canvas = canvas;
		}
	}

	protected void Awake()
	{
		base.TryGetComponent<RectTransform>(out _rectTransform);
		IsSelected = false;
	}

	protected override void SetViewToType()
	{
		_label.text = _model.Label;
	}

	/// <summary>
	/// Collapses the section; if any of this button's types is active and colours are loaded,
	/// background and icon fade toward active colours over _duration.
	/// </summary>
	protected override void OnRightMenuMinimized()
	{
		IsSelected = false;
		if (_repository.AnyActive(_buttonTypes) && _colorSettings != null)
		{
			_backgroundImage.DOColor(_colorSettings.ActiveBackground, _duration);
			_icon.DOColor(_colorSettings.ActiveIcon, _duration);
		}
		Hide();
	}

	protected override void OnRightMenuMaximized()
	{
		IsSelected = false;
		_model.IsActive = false;
		UpdateViewToState(isHighlighted: false, setActive: false);
	}

	protected override void OnButtonSelected(RightMenuButtonControllerBase button)
	{
		// Toggle rule: this button opens only if it was closed, e.g. clicking it twice opens then
		// closes it, and selecting any other button closes it.
		IsSelected = button == this && !IsSelected;
		if (IsSelected)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	private void Show()
	{
		IsSelected = true;
		_model.IsActive = false;
		// Refetches the RectTransform before reading its size; only the height is replaced, and
		// the width stays.
		base.TryGetComponent<RectTransform>(out _rectTransform);
		Vector2 sizeDelta = _rectTransform.sizeDelta;
		sizeDelta.y = _dropdownHeight;
		_canvasGroup.SetSizeAndInteractivity(sizeDelta, true, ref _sizeTweener, _duration, Ease.OutCubic);
		_arrowCanvasGroup.SetRotationAndInteractivity(Vector3.forward * ROTATION, true, ref _rotationTweener, _duration, Ease.OutCubic);
		// Attached after SetSizeAndInteractivity so they go on the tween it leaves in
		// _sizeTweener.
		_sizeTweener.OnUpdate(UpdateViewTransform);
		_sizeTweener.OnComplete(UpdateViewTransform);
		UpdateViewToState(isHighlighted: false, setActive: false);
	}

	private void Hide()
	{
		IsSelected = false;
		_model.IsActive = false;
		base.TryGetComponent<RectTransform>(out _rectTransform);
		Vector2 sizeDelta = _rectTransform.sizeDelta;
		sizeDelta.y = _minimizedHeight;
		_canvasGroup.SetSizeAndInteractivity(sizeDelta, true, ref _sizeTweener, _duration, Ease.OutCubic);
		_arrowCanvasGroup.SetRotationAndInteractivity(Vector3.zero, true, ref _rotationTweener, _duration, Ease.OutCubic);
		_sizeTweener.OnUpdate(UpdateViewTransform);
		_sizeTweener.OnComplete(UpdateViewTransform);
		UpdateViewToState(isHighlighted: false, setActive: false);
	}

	private void UpdateViewTransform()
	{
		// Reports the parent RectTransform, not this button's own, on every tween step.
		_actionHandler.OnDropdownButtonSizeChange((RectTransform)_rectTransform.parent);
	}

	protected override void UpdateViewToState(bool isHighlighted, bool setActive)
	{
		if (!(_colorSettings == null))
		{
			// Arrow colour checks active first, then selected, else normal, e.g. IsActive false
			// and IsSelected true gives SelectedText.
			_arrowIcon.color = (IsActive ? _colorSettings.ActiveText : ((!IsSelected) ? _colorSettings.NormalText : _colorSettings.SelectedText));
			if (IsSelected)
			{
				if (_label != null)
				{
					_label.color = _colorSettings.SelectedText;
				}
				if (_icon != null)
				{
					_icon.color = _colorSettings.SelectedIcon;
				}
				if (_backgroundImage != null)
				{
					_backgroundImage.color = _colorSettings.SelectedBackground;
				}
			}
			else
			{
				// When not selected, the base normal, highlight and active colours apply.
				base.UpdateViewToState(isHighlighted, setActive);
			}
		}
	}

	protected override void OnViewTypeChange(string viewGuid)
	{
		// A view-type change collapses the section the same way as minimising the menu.
		OnRightMenuMinimized();
	}
}
