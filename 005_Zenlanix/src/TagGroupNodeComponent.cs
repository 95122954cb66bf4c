/*
 * View for one tag-group node. Initialize binds it to a TagGroupNodeViewModel and sets the label
 * text and colour from the TagGroup. It then refreshes the text swap for the current language and
 * subscribes to the group-selected event, which Terminate removes.
 */
using System;
using Assets.Scripts;
using Zenlanix.ColorChangeSystem;
using Zenlanix.ColorChangeSystem.ColorThemes;
using Zenlanix.PathTree;
using Zenlanix.PathTree.ViewModel;
using Zenlanix.Tags;
using TMPro;
using UnityEngine;

/// <summary>
/// View logic for the TagGroup PathTree node
/// </summary>
public class TagGroupNodeComponent : NodeComponent
{
   [SerializeField]
   private TMP_Text groupNameText;
   
   [SerializeField]
   private TextSwapComponent _textSwapComponent;
   
   private TagGroupNodeViewModel tagGroupNodeViewModel;

   private TagGroup TagGroup => modelObject as TagGroup;
   
   public override void Initialize(NodeViewModel viewModel)
   {
      base.Initialize(viewModel);

      tagGroupNodeViewModel = viewModel as TagGroupNodeViewModel;

      // The as-cast gives null for a view model of any other type, so a wrong type also throws
      // here.
      if (tagGroupNodeViewModel == null)
      {
         throw new ArgumentNullException("tagGroupNodeViewModel was null on Initialize");
      }

      SetGroupColor(TagGroup);
      SetGroupText(TagGroup);
      _textSwapComponent.RespondToLanguageChange(LanguageProcessor.CurrentLanguage);
      tagGroupNodeViewModel.OnSelectGroup += HandleGroupSelected; 
   }

   public override void Terminate()
   {
      base.Terminate();
      
      // Unsubscribing here stops the view model from calling into a terminated component.
      tagGroupNodeViewModel.OnSelectGroup -= HandleGroupSelected;
   }

   private void HandleGroupSelected(object sender, bool isActive)
   {
   }

   
   /// <summary>
   /// Sets the color of the group to that of the node's stored TagGroup
   /// </summary>
   /// <param name="tagGroup"></param>
   private void SetGroupColor(TagGroup tagGroup)
   {
      Color color = tagGroup.tagGroupColor;
      // White counts as no chosen colour: the text becomes black under WhiteColorTheme and white
      // under any other theme. Any other colour, such as red, is used as it is.
      if (color == Color.white)
      {
         color = new Color(0.011764706f, 0.09803922f, 0.15294118f);
         if (!ServiceLocator.Instance.ColorChangeController.CheckTheme<WhiteColorTheme>())
         {
            color = Color.white;
         }
         else
         {
            color = Color.black;
         }
      }
      groupNameText.color = color;
   }

   
   /// <summary>
   /// Sets the text of the attached tagGroup
   /// </summary>
   /// <param name="tagGroup"></param>
   private void SetGroupText(TagGroup tagGroup)
   {
      groupNameText.text = tagGroup.GetName();
   }
}
