/*
 * Visual for a tag node: it shows the tag's name and mirrors the view model's selection in a
 * toggle. Initialize binds it to a TagNodeViewModel, sets the label and subscribes to OnSelect and
 * OnParentSelected. Terminate, run from OnDestroy, unsubscribes. Both handlers set the toggle to
 * the tag's own IsSelected value.
 */
using System;
using Zenlanix.ColorChangeSystem.Components;
using Zenlanix.Extensions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.PathTree.ViewModel
{
    public class TagNodeComponent : NodeComponent
    {
        [SerializeField]
        private TMP_Text _tagText;
        [SerializeField]
        private Toggle _tagToggle;
        
        private TagNodeViewModel _tagNodeViewModel;


        /// <summary>
        /// An editor-time check that both serialized references are assigned.
        /// </summary>
        private void OnValidate()
        {
            ExtensionMethods.HandleNullChecks(new UnityEngine.Object[] { _tagText, _tagToggle });
        }

        public override void Initialize(NodeViewModel viewModel)
        {
            base.Initialize(viewModel);

            // Requires a TagNodeViewModel whose Object is a Tag; a null Object or a Tag that reads
            // as null throws below.
            _tagNodeViewModel = viewModel as TagNodeViewModel;

            if (modelObject == null)
            {
                throw new ArgumentNullException("modelObject was null on Initialize");
            }

            if (_tagNodeViewModel.Tag == null)
            {
                throw new InvalidCastException("modelObject could not be cast to Tag");
            }

            _tagText.text = _tagNodeViewModel.Tag.name;
            _tagText.GetComponent<ChangeColorComponent>()?.SetLocalColors();
            
            // Subscribing last means handlers only fire once the label is set.
            Subscribe();
        }

        public override void Terminate()
        {
            base.Terminate();

            Unsubscribe();
        }

        public void SetTagToggleSelected(bool isSelected)
        {
            // Changing isOn also fires the toggle's onValueChanged listeners.
            _tagToggle.isOn = isSelected;
        }

        private void Subscribe()
        {
            _tagNodeViewModel.OnSelect += HandleOnSelect;
            _tagNodeViewModel.OnParentSelected += HandleParentSelected;
        }

        private void Unsubscribe()
        {
            _tagNodeViewModel.OnSelect -= HandleOnSelect;
            _tagNodeViewModel.OnParentSelected -= HandleParentSelected;
        }

        private void HandleOnSelect(object sender, bool select)
        {
            SetTagToggleSelected(select);
        }
        private void HandleParentSelected(object sender, bool selected)
        {
            // The parent's value is ignored, and the tag's own selection is applied again.
            SetTagToggleSelected(_tagNodeViewModel.IsSelected);
        }
    }
}
