/*
 * Connects a confirmation popup's view to the rest of the app. Setup hands the model to the view,
 * forwards the view's yes/no choices through this class's own stream and subscribes to theme
 * changes so the view's style sheet follows the active theme. Both subscriptions are added to the
 * inherited _disposables collection.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Global.Settings;
using UniRx;

namespace Zenlanix.Components.Popups
{
	/// <summary>
	/// Confirmation Popup Coordinator
	/// </summary>
	public class ConfirmationPopupCoordinator : PrefabCoordinatorBase
	{
		#region Public Properties
		public IObservable<bool> OnButtonSelectedObservable => _onButtonSelectedSubject.AsObservable();
		#endregion

		#region Private Fields
		private readonly ConfirmationPopupController _viewController;
		private ThemeCoordinator _themeCoordinator;
		private ConfirmationPopupModel _model = default;
		private Subject<bool> _onButtonSelectedSubject = new Subject<bool>();
		#endregion

		#region Constructors
		public ConfirmationPopupCoordinator(CanvasSortingOrderController sortingOrderController, ConfirmationPopupController viewController,
			ThemeCoordinator themeCoordinator) :
			base(sortingOrderController, viewController)
		{
			_viewController = viewController;
			_themeCoordinator = themeCoordinator;
		}
		#endregion
		#region Public Methods

		public override void Setup(PrefabModelBase model)
		{
			base.Setup(model);
			_model = model as ConfirmationPopupModel;
			_viewController.SetData(model);
			// Each call to Setup adds another pair of subscriptions, so a second call without
			// clearing _disposables forwards every click twice.
			_themeCoordinator.OnThemeChangeObservable.Subscribe(OnThemeChange).AddTo(_disposables);
			_viewController.OnButtonSelectedObservable.Subscribe(x => _onButtonSelectedSubject.OnNext(x)).AddTo(_disposables);
		}

		private void OnThemeChange(ThemeChangeEventModel model)
		{
			if (model == null) return;
			// Removing the previous sheet before adding the current one leaves only the new
			// theme's sheet on the container; null events return early above.
			_viewController.Container.styleSheets.Remove(model.PreviousStyleSheet);
			_viewController.Container.styleSheets.Add(model.CurrentStyleSheet);
		}
		#endregion
	}
}
