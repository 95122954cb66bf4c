/*
 * Base for the right session menu's buttons: it connects injected data sources to abstract and
 * virtual reactions, paints label, icon and background from the current colour settings, and
 * routes pointer events. Zenject calls InternalInject, which stores the sources and subscribes to
 * the selection, minimise, maximise, colour, view-type and camera-type streams. Subclasses decide
 * what each event means. Hover repaints with highlight colours, and a click hands the button to
 * the action handler.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Global.Settings;
using Zenlanix.Tools.Repositories;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu;

public abstract class RightMenuButtonControllerBase : RightMenuButtonBase, IPointerEnterHandler, IEventSystemHandler, IPointerExitHandler, IPointerClickHandler
{
	/// <summary>
	/// Menu types this button stands for; when colours are refreshed, the repository is asked
	/// whether any of them is active.
	/// </summary>
	[SerializeField]
	protected List<MenuButtonType> _buttonTypes;

	[SerializeField]
	protected Image _backgroundImage;

	[SerializeField]
	protected Image _icon;

	[SerializeField]
	protected TMP_Text _label;

	[SerializeField]
	protected Image _horizontalLine;

	[SerializeField]
	protected CanvasGroup _horizontalLineCanvasGroup;

	protected IRightMenuButtonControllerActionHandler _buttonActionHandler;

	protected IRightMenuButtonControllerDataSource _dataSource;

	protected ISessionRightMenuColorDataSource _colorDataSource;

	protected ISessionRightMenuViewTypeDataSource _viewTypeDataSource;

	protected ISessionRightMenuCamreraTypeDataSource _cameraTypeDataSource;

	protected SessionRightMenuRepository _repository;

	protected UIColorSettings _colorSettings;

	[Inject]
	private void InternalInject(IRightMenuButtonControllerActionHandler actionHandler, IRightMenuButtonControllerDataSource dataSource, ISessionRightMenuColorDataSource colorDataSource, SessionRightMenuRepository repository, ISessionRightMenuViewTypeDataSource viewTypeDataSource, ISessionRightMenuCamreraTypeDataSource cameraTypeDataSource)
	{
		_buttonActionHandler = actionHandler;
		_dataSource = dataSource;
		_colorDataSource = colorDataSource;
		_repository = repository;
		_viewTypeDataSource = viewTypeDataSource;
		_cameraTypeDataSource = cameraTypeDataSource;
		// AddTo(this) ties each subscription to this component's GameObject, so they are disposed
		// when it is destroyed and no handler runs on a dead button.
		_dataSource.OnButtonSelectedObservable.Subscribe(OnButtonSelected).AddTo(this);
		_dataSource.OnRightMenuMinizedObservable.Subscribe(OnRightMenuMinimized).AddTo(this);
		_dataSource.OnRightMenuMaximizedObservable.Subscribe(OnRightMenuMaximized).AddTo(this);
		_colorDataSource.OnColorSettingsChangeObservable.Subscribe(OnColorSettingsChange).AddTo(this);
		_viewTypeDataSource.OnViewTypeChangeObservable.Subscribe(OnViewTypeChange).AddTo(this);
		_cameraTypeDataSource.OnCameraTypeChangeObservable.Subscribe(OnCameraTypeChange).AddTo(this);
	}

	protected abstract void SetViewToType();

	protected abstract void OnRightMenuMinimized();

	protected abstract void OnRightMenuMaximized();

	protected abstract void OnButtonSelected(RightMenuButtonControllerBase button);

	protected virtual void OnColorSettingsChange(UIColorSettings colorSettings)
	{
		// A null settings object is ignored, so the stored scheme stays in place until the next
		// non-null one arrives.
		if (!(colorSettings == null))
		{
			_colorSettings = colorSettings;
			// Repaints unhighlighted, using active colours when the repository reports any of this
			// button's types as active.
			UpdateViewToState(isHighlighted: false, _repository.AnyActive(_buttonTypes));
		}
	}

	protected virtual void OnViewTypeChange(string viewGuid)
	{
	}

	protected virtual void OnCameraTypeChange(bool isBackView)
	{
	}

	/// <summary>
	/// Active colours win over highlighting. When inactive, hover picks the highlighted set and
	/// otherwise the normal set with a clear background, e.g. setActive=false and
	/// isHighlighted=true gives HighlightedBackground. Each of the three graphics is optional.
	/// </summary>
	protected virtual void UpdateViewToState(bool isHighlighted, bool setActive)
	{
		if (setActive)
		{
			if (_label != null)
			{
				_label.color = _colorSettings.ActiveText;
			}
			if (_icon != null)
			{
				_icon.color = _colorSettings.ActiveIcon;
			}
			if (_backgroundImage != null)
			{
				_backgroundImage.color = _colorSettings.ActiveBackground;
			}
		}
		else
		{
			if (_label != null)
			{
				_label.color = (isHighlighted ? _colorSettings.HighlightedText : _colorSettings.NormalText);
			}
			if (_icon != null)
			{
				_icon.color = (isHighlighted ? _colorSettings.HighlightedIcon : _colorSettings.NormalIcon);
			}
			if (_backgroundImage != null)
			{
				_backgroundImage.color = (isHighlighted ? _colorSettings.HighlightedBackground : Color.clear);
			}
		}
	}

	void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
	{
		UpdateViewToState(isHighlighted: true, _model.IsActive);
	}

	void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
	{
		UpdateViewToState(isHighlighted: false, _model.IsActive);
	}

	/// <summary>
	/// Clicking changes no colours or state here; it only passes this button to the action handler.
	/// </summary>
	void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
	{
		_buttonActionHandler.OnButtonSelected(this);
	}
}
