using System;
using Assets.Scripts;
using Zenlanix.ColorChangeSystem;
using Zenlanix.PathTree;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.DataStructures.Club;
using Zenlanix.UiManagment.Pages;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// View logic for the ClubGroup PathTree node
/// </summary>
public class ClubGroupNodeComponent : NodeComponent
{
   [SerializeField]
   private TMP_Text groupNameText;

   [SerializeField]
   private Toggle toggle;

   private ClubGroupNodeViewModel clubGroupNodeViewModel;

   private ClubTypeGroup ClubGroup => modelObject as ClubTypeGroup;
   /// <summary>
   /// Throws when given a view model of another type, because the toggle is driven by
   /// ClubGroupNodeViewModel events.
   /// </summary>
   public override void Initialize(NodeViewModel viewModel)
   {
      base.Initialize(viewModel);

      clubGroupNodeViewModel = viewModel as ClubGroupNodeViewModel;
      
      if (clubGroupNodeViewModel == null)
      {
         throw new ArgumentNullException("clubGroupNodeViewModel was null on Initialize");
      }

      SetGroupText(ClubGroup);
      
      clubGroupNodeViewModel.OnSelectGroup += HandleGroupSelected;
   }

   public override void Terminate()
   {
      base.Terminate();
      
      // Unsubscribes so a terminated node component no longer reacts to selection events.
      clubGroupNodeViewModel.OnSelectGroup -= HandleGroupSelected;
   }

   /// <summary>
   /// Triggered when the club group is selected
   /// </summary>
   /// <param name="sender"></param>
   /// <param name="isActive"></param>
   private void HandleGroupSelected(object sender, bool isActive)
   {
      SetSelected(isActive);
   }

   /// <summary>
   /// Sets the text of the attached clubGroup
   /// </summary>
   /// <param name="clubGroup"></param>
   private void SetGroupText(ClubTypeGroup clubGroup)
   {
      groupNameText.text = clubGroup.GetClubTypeName;
      // Text color comes from the session browser page theme, not the group.
      groupNameText.color = ServiceLocator.Instance.ColorChangeController.GetColor<SessionBrowserPage>(ContentTypes.simpleText);
   }
   
   /// <summary>
   /// Sets the attached toggle
   /// </summary>
   /// <param name="selected"></param>
   private void SetSelected(bool selected)
   {
      toggle.isOn = selected;
   }
}
