/*
 * Two-state button that flips its active flag on each click and keeps certain flight-config
 * overlays in step. In Awake, a grid-labels button takes its state from the config, while a
 * dispersion-circles button switches its overlay off, and does so again on every enable. Turning
 * compare mode off after initialization clears the standard-deviation or dispersion flag for the
 * matching button.
 */
using System;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using UniRx;
using Zenject;

namespace Zenlanix.Components.SessionRightMenu;

public class RightMenuToggleButtonController : RightMenuButtonControllerBase
{
	private IGenericSessionDataSource _sessionDataSource;

	/// <summary>
	/// Set at the end of Awake; compare-mode events that arrive earlier are ignored.
	/// </summary>
	private bool _isInitialized;

	[Inject]
	private void Inject(IGenericSessionDataSource sessionDataSource)
	{
		_sessionDataSource = sessionDataSource;
		sessionDataSource.OnCompareModeToggleObservable.Subscribe(OnCompareModeToggle).AddTo(this);
	}

	private void Awake()
	{
		if (_buttonType == MenuButtonType.GridLabels)
		{
			_repository.GetFlightConfigModel().Subscribe(delegate(FlightConfigDataModel flightConfigModel)
			{
				FlightConfig flightConfig = flightConfigModel.GetFlightConfig("");
				// Reads the saved grid-lines flag instead of forcing it, so this button starts out
				// matching the config.
				_model.IsActive = flightConfig.gridLines;
				UpdateViewToState(isHighlighted: false, _model.IsActive);
			});
		}
		else if (_buttonType == MenuButtonType.DispersionCircles)
		{
			_repository.GetFlightConfigModel().Subscribe(delegate(FlightConfigDataModel flightConfigModel)
			{
				FlightConfig flightConfig = flightConfigModel.GetFlightConfig("");
				// Sets the config's dispersionCircles flag to false and marks the button inactive
				// in one assignment.
				_model.IsActive = (flightConfig.dispersionCircles = false);
				UpdateViewToState(isHighlighted: false, _model.IsActive);
			});
		}
		_isInitialized = true;
	}

	/// <summary>
	/// Repeats the dispersion reset on every enable, so re-showing the menu starts with circles
	/// off.
	/// </summary>
	private void OnEnable()
	{
		if (_buttonType == MenuButtonType.DispersionCircles)
		{
			_repository.GetFlightConfigModel().Subscribe(delegate(FlightConfigDataModel flightConfigModel)
			{
				FlightConfig flightConfig = flightConfigModel.GetFlightConfig("");
				_model.IsActive = (flightConfig.dispersionCircles = false);
				UpdateViewToState(isHighlighted: false, _model.IsActive);
			});
		}
	}

	private void OnCompareModeToggle(bool isEnabled)
	{
		if (!isEnabled && _isInitialized)
		{
			if (_buttonType == MenuButtonType.StandardDeviation)
			{
				_repository.GetFlightConfigModel().Subscribe(delegate(FlightConfigDataModel flightConfigModel)
				{
					FlightConfig flightConfig = flightConfigModel.GetFlightConfig("");
					_model.IsActive = (flightConfig.standardDeviationEllipse = false);
					UpdateViewToState(isHighlighted: false, _model.IsActive);
				});
			}
			else if (_buttonType == MenuButtonType.DispersionCircles)
			{
				_repository.GetFlightConfigModel().Subscribe(delegate(FlightConfigDataModel flightConfigModel)
				{
					FlightConfig flightConfig = flightConfigModel.GetFlightConfig("");
					_model.IsActive = (flightConfig.dispersionCircles = false);
					UpdateViewToState(isHighlighted: false, _model.IsActive);
				});
			}
		}
	}

	protected override void SetViewToType()
	{
		_label.text = _model.Label;
	}

	/// <summary>
	/// Plain toggles keep their state through minimise and maximise.
	/// </summary>
	protected override void OnRightMenuMinimized()
	{
	}

	protected override void OnRightMenuMaximized()
	{
	}

	protected override void OnButtonSelected(RightMenuButtonControllerBase button)
	{
		// Only the clicked button flips, e.g. an inactive one becomes active and paints active
		// colours; other buttons ignore the event.
		if (!(button != this))
		{
			_model.IsActive = !_model.IsActive;
			UpdateViewToState(isHighlighted: false, _model.IsActive);
		}
	}
}
