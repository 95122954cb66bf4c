/*
 * Turns clicks on a popup's three buttons into one stream of booleans and fills its title,
 * description and button texts from a model. Yes emits true, while No and Close both emit false,
 * so subscribers cannot tell those two apart.
 */
using System;
using QuickEye.UIToolkit;
using UniRx;
using UnityEngine.UIElements;

namespace Zenlanix.Components.Popups
{
	/// <summary>
	/// Confirmation Popup Controller for popups like save, edit, delete etc
	/// </summary>
	public class ConfirmationPopupController : PrefabControllerBase
	{
		#region Assigned Fields
		[Q("YesButton")] private Button _yesButton;
		[Q("NoButton")] private Button _noButton;
		[Q("CloseButton")] private Button _closeButton;
		[Q("Title")] private Label _titleLabel;
		[Q("Description")] private Label _descriptionLabel;
		#endregion

		#region Public Properties
		public IObservable<bool> OnButtonSelectedObservable => _onButtonSelectedSubject.AsObservable();
		#endregion

		#region Private Fields
		/// <summary>
		/// All three button subscriptions push into this one subject, and subscribers receive only
		/// the bool.
		/// </summary>
		private Subject<bool> _onButtonSelectedSubject = new Subject<bool>();
		private DialogPopupModel _model = default;
		#endregion

		#region Unity Methods
		protected override void Awake()
		{
			base.Awake();
			// AddTo(this) ends each click subscription when this component is destroyed.
			_yesButton.OnClickAsObservable().Subscribe(_ => _onButtonSelectedSubject.OnNext(true)).AddTo(this);
			_noButton.OnClickAsObservable().Subscribe(_ => _onButtonSelectedSubject.OnNext(false)).AddTo(this);
			_closeButton.OnClickAsObservable().Subscribe(_ => _onButtonSelectedSubject.OnNext(false)).AddTo(this);
		}
		#endregion

		#region Public Methods
		public override void SetData(PrefabModelBase model)
		{
			base.SetData(model);
			// A model of any other type makes the cast yield null, and the label assignments below
			// then throw a NullReferenceException.
			_model = model as DialogPopupModel;
			_titleLabel.text = _model.Title;
			_descriptionLabel.text = _model.Message;
			_yesButton.text = _model.SubmitLabel;
			_noButton.text = _model.CancelLabel;
		}
		#endregion
	}
}
