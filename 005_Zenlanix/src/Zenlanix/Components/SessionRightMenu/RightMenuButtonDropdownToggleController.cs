/*
 * Expandable toggle whose open state doubles as its active state, and which manages a set of
 * standard-deviation sub-buttons. Opening highlights a default sub-button and expands to
 * _dropdownHeight. Closing un-highlights active sub-buttons and collapses to _minimizedHeight.
 * Minimising the menu collapses an open section without clearing selection, so maximising reopens
 * it. Turning compare mode off, and each enable after Awake, forces the section closed and resets
 * the button's state.
 */
using System;
using DG.Tweening;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu;

public class RightMenuButtonDropdownToggleController : RightMenuButtonControllerBase
{
	[SerializeField]
	private float _minimizedHeight = 90f;

	[SerializeField]
	private float _dropdownHeight = 150f;

	[SerializeField]
	private float _duration = 0.5f;

	[SerializeField]
	private CanvasGroup _canvasGroup;

	[SerializeField]
	private Image _infoIcon;

	[SerializeField]
	private LayoutGroup _layoutGroup;

	[SerializeField]
	private RectTransform _rectTransform;

	[SerializeField]
	private RectTransform _layoutGroupRectTransform;

	[SerializeField]
	private StandardDeviationSubMenuButtonController[] _allButtons;

	[SerializeField]
	private StandardDeviationSubMenuButtonController _defaultButton;

	private Tweener _sizeTweener;

	private IRightMenuButtonDropdownActionHandler _actionHandler;

	/// <summary>
	/// Stays false through Awake's own reset call, so that call and any compare-mode event before
	/// it do nothing.
	/// </summary>
	private bool _isInitialized;

	private IGenericSessionDataSource _sessionDataSource;

	public bool IsSelected { get; protected set; }

	[Inject]
	private void Inject(IRightMenuButtonDropdownActionHandler actionHandler, IGenericSessionDataSource sessionDataSource)
	{
		_actionHandler = actionHandler;
		_sessionDataSource = sessionDataSource;
		sessionDataSource.OnCompareModeToggleObservable.Subscribe(OnCompareModeToggled).AddTo(this);
	}

	private void Awake()
	{
		// Has no effect yet, since _isInitialized is still false here.
		OnCompareModeToggled(isEnabled: false);
		_isInitialized = true;
	}

	private void OnEnable()
	{
		// Unity runs Awake before OnEnable, so this call passes the guard and resets the button
		// each time the object is enabled.
		OnCompareModeToggled(isEnabled: false);
	}

	/// <summary>
	/// Closes and repaints as inactive whatever the current state is.
	/// </summary>
	public void ForceTurnOff()
	{
		IsSelected = false;
		_model.IsActive = false;
		Hide();
		_sizeTweener.OnUpdate(UpdateViewTransform);
		_sizeTweener.OnComplete(UpdateViewTransform);
		UpdateViewToState(isHighlighted: false, setActive: false);
	}

	protected override void SetViewToType()
	{
		_label.text = _model.Label;
	}

	protected override void OnRightMenuMinimized()
	{
		// IsSelected is kept, so OnRightMenuMaximized can reopen the same section.
		if (IsSelected)
		{
			Hide();
		}
	}

	protected override void OnRightMenuMaximized()
	{
		if (IsSelected)
		{
			Show();
		}
	}

	protected override void OnButtonSelected(RightMenuButtonControllerBase button)
	{
		// Selections of other buttons are ignored, so this section stays open when another button
		// is chosen.
		if (button != this)
		{
			return;
		}
		// Runs before the flip: a closed button is about to open, and an open one is about to
		// close.
		if (!IsSelected)
		{
			_defaultButton.HighlightButton(highlight: true);
		}
		else
		{
			for (int i = 0; i < _allButtons.Length; i++)
			{
				StandardDeviationSubMenuButtonController standardDeviationSubMenuButtonController = _allButtons[i];
				if (standardDeviationSubMenuButtonController.IsActive)
				{
					standardDeviationSubMenuButtonController.HighlightButton(highlight: false);
				}
			}
		}
		// Flips selection, e.g. a click on a closed button makes it open and active;
		// _model.IsActive mirrors it, so the base paints active colours while open.
		IsSelected = button == this && !IsSelected;
		_model.IsActive = IsSelected;
		if (IsSelected)
		{
			Show();
		}
		else
		{
			Hide();
		}
		// Hooked after Show or Hide so the callbacks go on the tween now held in _sizeTweener.
		_sizeTweener.OnUpdate(UpdateViewTransform);
		_sizeTweener.OnComplete(UpdateViewTransform);
		UpdateViewToState(isHighlighted: false, IsSelected);
	}

	private void OnCompareModeToggled(bool isEnabled)
	{
		if (!isEnabled && _isInitialized)
		{
			if (_buttonType == MenuButtonType.StandardDeviation)
			{
				// Clears the standard-deviation ellipse flag in the flight config and marks this
				// button inactive in one assignment.
				_repository.GetFlightConfigModel().Subscribe(delegate(FlightConfigDataModel flightConfigModel)
				{
					FlightConfig flightConfig = flightConfigModel.GetFlightConfig("");
					_model.IsActive = (flightConfig.standardDeviationEllipse = false);
					UpdateViewToState(isHighlighted: false, _model.IsActive);
				});
			}
			else if (_buttonType == MenuButtonType.Deviation25 || _buttonType == MenuButtonType.Deviation50 || _buttonType == MenuButtonType.Deviation75)
			{
				// Percentile deviation types only mark the button inactive; the config is fetched
				// but left unchanged.
				_repository.GetFlightConfigModel().Subscribe(delegate(FlightConfigDataModel flightConfigModel)
				{
					flightConfigModel.GetFlightConfig("");
					_model.IsActive = false;
					UpdateViewToState(isHighlighted: false, _model.IsActive);
				});
			}
			for (int i = 0; i < _allButtons.Length; i++)
			{
				StandardDeviationSubMenuButtonController standardDeviationSubMenuButtonController = _allButtons[i];
				if (standardDeviationSubMenuButtonController.IsActive)
				{
					standardDeviationSubMenuButtonController.HighlightButton(highlight: false);
				}
			}
			ForceTurnOff();
		}
	}

	private void Show()
	{
		Vector2 sizeDelta = _rectTransform.sizeDelta;
		sizeDelta.y = _dropdownHeight;
		_canvasGroup.SetSizeAndInteractivity(sizeDelta, true, ref _sizeTweener, _duration, Ease.OutCubic);
	}

	private void Hide()
	{
		Vector2 sizeDelta = _rectTransform.sizeDelta;
		sizeDelta.y = _minimizedHeight;
		_canvasGroup.SetSizeAndInteractivity(sizeDelta, true, ref _sizeTweener, _duration, Ease.OutCubic);
	}

	private void UpdateViewTransform()
	{
		// Rebuilds the sub-button layout first, so the parent sees the new content size before the
		// handler is told.
		LayoutRebuilder.ForceRebuildLayoutImmediate(_layoutGroupRectTransform);
		_actionHandler.OnDropdownButtonSizeChange((RectTransform)_rectTransform.parent);
	}

	protected override void UpdateViewToState(bool isHighlighted, bool setActive)
	{
		if (!(_colorSettings == null))
		{
			// Info icon colour checks active, then selected, else normal.
			_infoIcon.color = (IsActive ? _colorSettings.ActiveText : ((!IsSelected) ? _colorSettings.NormalText : _colorSettings.SelectedText));
			base.UpdateViewToState(isHighlighted, setActive);
		}
	}
}
