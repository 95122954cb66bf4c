/*
 * Shows one club in the path tree and keeps its check toggle in step with the club node view
 * model's selection. Initialize fills the label from the view model's club, colours it from the
 * session browser palette and subscribes to the view model's select and parent-selected events.
 * Terminate removes those same subscriptions, so it must run after Initialize on the same view
 * model.
 */
using System;
using Zenlanix.ColorChangeSystem;
using Zenlanix.DataStructures;
using Zenlanix.DataStructures.Club;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PathTree.ViewModel
{
	public class ClubNodeComponent : NodeComponent
	{
		[SerializeField]
		private TMP_Text clubText;

		[SerializeField]
		private Toggle clubToggle;

		[SerializeField]
		private Image checkboxImage;

		private ClubNodeViewModel clubNodeViewModel;

		public override void Initialize(NodeViewModel viewModel)
		{
			// The base call runs first because the null check below reads modelObject, which this
			// class never assigns itself.
			base.Initialize(viewModel);
			this.clubNodeViewModel = viewModel as ClubNodeViewModel;

			if (modelObject == null)
				throw new ArgumentNullException($"modelObject was null on Initialize");

			if (clubNodeViewModel.Club == null)
				throw new InvalidCastException($"modelObject could not be cast to {typeof(Club)}");

			SetClubDetails(clubNodeViewModel.Club);

			Subscribe();
		}

		public override void Terminate()
		{
			base.Terminate();
			Unsubscribe();
		}

		private void Subscribe()
		{
			clubNodeViewModel.OnSelect += HandleOnSelect;
			clubNodeViewModel.OnParentSelected += HandleParentSelected;
		}
		
		private void Unsubscribe()
		{
			clubNodeViewModel.OnSelect -= HandleOnSelect;
			clubNodeViewModel.OnParentSelected -= HandleParentSelected;
		}

		private void HandleOnSelect(object sender, bool select)
		{
			SetSelected(select);
		}
		
		/// <summary>
		/// The event's flag is ignored; the toggle takes the view model's own IsSelected, so a
		/// parent change shows the node's resolved state rather than the parent's value.
		/// </summary>
		private void HandleParentSelected(object sender, bool selected)
		{
			SetSelected(clubNodeViewModel.IsSelected);
		}

		private void SetClubDetails(Club club)
		{
			if (club == null)
			{
				return;
			}

			clubText.text = club.ClubName;
			clubText.color = ServiceLocator.Instance.ColorChangeController.GetColor<SessionBrowserPage>(ContentTypes.simpleText);
			checkboxImage.color = Color.white;
		}
		
		/// <summary>
		/// Assigning isOn through the property also fires the toggle's onValueChanged listeners
		/// when the value changes, unlike SetIsOnWithoutNotify.
		/// </summary>
		public void SetSelected(bool isSelected)
		{
			clubToggle.isOn = isSelected;
		}
	}
}
