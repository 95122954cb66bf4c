/*
 * Shows a floating right-click menu of up to four actions and reports which one the user picks. A
 * caller passes a ContextMenuClickModel to SetPositionAndShow. That method stores it as the
 * pending request, moves the container to the model's position and shows only the buttons the
 * model lists. A button click writes its choice back into that model, forgets the model and then
 * emits the choice on OnCloseSelectedObservable. Hide answers the pending model with None instead.
 * Hover and leave events only swap USS classes on each button and its icon.
 */
using System;
using Zenlanix.Tools;
using Zenlanix.Tools.Components.LeftMenu;
using QuickEye.UIToolkit;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UIElements;


namespace Zenlanix.Components.LeftMenu.ShotGroups
{
    public class ContextMenuPCController : UITKComponentBase
    {
        /// <summary>
        /// USS class names swapped on hover and leave; the delete button and its icon use their own
        /// normal and hover pairs, separate from the classes the other three buttons share.
        /// </summary>
        private const string STYLE_NORMAL = "contextMenu";
        private const string STYLE_HOVER = "contextMenuHover";
        private const string STYLE_DELETE_NORMAL = "contextMenuDelete";
        private const string STYLE_DELETE_HOVER = "contextMenuDeleteHover";
        private const string STYLE_DELETE_ICON_NORMAL = "contextMenuDeleteIcon";
        private const string STYLE_DELETE_ICON_HOVER = "contextMenuDeleteIconHover";

        [Q("Menu")] private AspectRatioPanel _menu;

        [Q("ChangeClubButton")] private AspectRatioPanel _changeClubButton;

        [Q("ManageTagsButton")] private AspectRatioPanel _manageTagsButton;

        [Q("ApplyNormalizationButton")] private AspectRatioPanel _applyNormalizationButton;

        [Q("DeleteButton")] private AspectRatioPanel _deleteButton;

        [Q("ClubIcon")] private VisualElement _clubIcon;

        [Q("ManageIcon")] private VisualElement _manageIcon;

        [Q("NormalizationIcon")] private VisualElement _normalizationIcon;

        [Q("DeleteIcon")] private VisualElement _deleteIcon;

        public IObservable<ContextMenuChoices> OnCloseSelectedObservable =>
            _onCloseSelectedSubject.AsObservable();

        private Subject<ContextMenuChoices> _onCloseSelectedSubject = new Subject<ContextMenuChoices>();

        /// <summary>
        /// The request currently on screen, set only by SetPositionAndShow; it is null while hidden
        /// and after a choice has been made.
        /// </summary>
        private ContextMenuClickModel _clickMenu;

        public ContextMenuPCController(VisualElement root) : base(root)
        {
            // The menu starts hidden and absolutely positioned, so it floats over other UI instead
            // of taking part in layout.
            Container.SetDisplay(false);
            Container.style.position = Position.Absolute;

            // Each button maps to one fixed choice, and these click subscriptions are added to
            // bec.
            _changeClubButton.OnClickAsObservable().Subscribe(x => { OnChoiceSelected(ContextMenuChoices.ChangeClubs); })
                .AddTo(bec);

            _manageTagsButton.OnClickAsObservable().Subscribe(x => { OnChoiceSelected(ContextMenuChoices.ManageTags); })
                .AddTo(bec);

            _applyNormalizationButton.OnClickAsObservable()
                .Subscribe(x => { OnChoiceSelected(ContextMenuChoices.ApplyNormalization); }).AddTo(bec);

            _deleteButton.OnClickAsObservable().Subscribe(x => { OnChoiceSelected(ContextMenuChoices.Delete); })
                .AddTo(bec);

            // Mouse over style events
            _changeClubButton.OnMouseOverAsObservable()
                .Subscribe(x =>
                {
                    _changeClubButton.EnableInClassList(STYLE_HOVER, true);
                    _clubIcon.EnableInClassList(STYLE_HOVER, true);
                });

            // Leaving clears the hover class and re-adds the normal class on both the button and
            // its icon.
            _changeClubButton.OnMouseOutAsObservable().Subscribe(x =>
            {
                _clubIcon.EnableInClassList(STYLE_HOVER, false);
                _clubIcon.EnableInClassList(STYLE_NORMAL, true);

                _changeClubButton.EnableInClassList(STYLE_HOVER, false);
                _changeClubButton.EnableInClassList(STYLE_NORMAL, true);
            });

            _manageTagsButton.OnMouseOverAsObservable()
                .Subscribe(x =>
                {
                    _manageIcon.EnableInClassList(STYLE_HOVER, true);
                    _manageTagsButton.EnableInClassList(STYLE_HOVER, true);
                });

            _manageTagsButton.OnMouseOutAsObservable().Subscribe(x =>
            {
                _manageIcon.EnableInClassList(STYLE_HOVER, false);
                _manageIcon.EnableInClassList(STYLE_NORMAL, true);

                _manageTagsButton.EnableInClassList(STYLE_HOVER, false);
                _manageTagsButton.EnableInClassList(STYLE_NORMAL, true);
            });

            _applyNormalizationButton.OnMouseOverAsObservable()
                .Subscribe(x =>
                {
                    _applyNormalizationButton.EnableInClassList(STYLE_HOVER, true);
                    _applyNormalizationButton.EnableInClassList(STYLE_NORMAL, true);

                    _normalizationIcon.EnableInClassList(STYLE_HOVER, true);
                    _normalizationIcon.EnableInClassList(STYLE_NORMAL, false);
                });

            _applyNormalizationButton.OnMouseOutAsObservable().Subscribe(x =>
            {
                _applyNormalizationButton.EnableInClassList(STYLE_HOVER, false);
                _applyNormalizationButton.EnableInClassList(STYLE_NORMAL, true);

                _normalizationIcon.EnableInClassList(STYLE_HOVER, false);
                _normalizationIcon.EnableInClassList(STYLE_NORMAL, true);
            });

            // The delete button uses the delete-specific classes, and its icon turns its normal
            // class off while hovered and back on when the pointer leaves.
            _deleteButton.OnMouseOverAsObservable()
                .Subscribe(x =>
                {
                    _deleteButton.EnableInClassList(STYLE_DELETE_HOVER, true);

                    _deleteIcon.EnableInClassList(STYLE_DELETE_ICON_NORMAL, false);
                    _deleteIcon.EnableInClassList(STYLE_DELETE_ICON_HOVER, true);
                });

            _deleteButton.OnMouseOutAsObservable().Subscribe(x =>
            {
                _deleteIcon.EnableInClassList(STYLE_DELETE_ICON_HOVER, false);
                _deleteIcon.EnableInClassList(STYLE_DELETE_ICON_NORMAL, true);

                _deleteButton.EnableInClassList(STYLE_DELETE_HOVER, false);
                _deleteButton.EnableInClassList(STYLE_DELETE_NORMAL, true);
            });

        }

        public void Hide()
        {
            // A menu closed without a click still answers the pending request, with None, before
            // the reference is dropped.
            if (_clickMenu != null)
            {
                _clickMenu.SetChoice(ContextMenuChoices.None);
            }

            _clickMenu = null;
            Container.SetDisplay(false);
        }

        public void SetPositionAndShow(ContextMenuClickModel model)
        {
            _clickMenu = model;
            // Coordinates are floored to whole pixels. For example, (120.7, 45.2) gives left 120
            // and top 45; negative values floor downward, so -0.5 becomes -1.
            Container.style.left = (float)Mathf.FloorToInt(model.Position.x);
            Container.style.top = (float)Mathf.FloorToInt(model.Position.y);
            Container.SetDisplay(true);

            // The first button's label depends on whether Tags is offered: with Tags it reads
            // CLUB, without it EDIT. For Buttons {Delete, Club} the label is EDIT, the club and
            // delete buttons show, and the tags and normalize buttons are hidden.
            _changeClubButton.Text = LanguageProcessor.GetString(model.Buttons.Contains(ContextMenuButtons.Tags) ? "CLUB" : "EDIT");
            _manageTagsButton.Text = LanguageProcessor.GetString("TAGS");
            _applyNormalizationButton.Text = LanguageProcessor.GetString("NORMALIZE");
            _deleteButton.Text = LanguageProcessor.GetString("DELETE");

            _changeClubButton.SetDisplay(model.Buttons.Contains(ContextMenuButtons.Club));
            _manageTagsButton.SetDisplay(model.Buttons.Contains(ContextMenuButtons.Tags));
            _applyNormalizationButton.SetDisplay(model.Buttons.Contains(ContextMenuButtons.Normalize));
            _deleteButton.SetDisplay(model.Buttons.Contains(ContextMenuButtons.Delete));
        }

        /// <summary>
        /// The choice is written into the model before the reference is cleared and before the
        /// observable fires, so subscribers to the model react first. The container is not hidden
        /// here.
        /// </summary>
        private void OnChoiceSelected(ContextMenuChoices choice)
        {
            _clickMenu.SetChoice(choice);
            _clickMenu = null;
            _onCloseSelectedSubject.OnNext(choice);
        }
    }
}
