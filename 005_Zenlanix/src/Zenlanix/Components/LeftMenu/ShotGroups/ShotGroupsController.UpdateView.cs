// The redraw of a shot group row that ShotGroupsController calls after every model, unit, polarity or normalization change (UpdateView), drawn as ShotController.UpdateView draws a shot row.
using System.Collections.Generic;
using System.Linq;
using Zenlanix.ShotTree.Models;
using Zenlanix.Tags;
using Zenlanix.UnitDisplay;
using UniRx;
using UnityEngine.UIElements;

namespace Zenlanix.Components.LeftMenu.ShotGroups
{
    public partial class ShotGroupsController
    {
        private const string TagCountFormat = "+{0}";

        private bool _areTagsClickable;

        /// <summary>
        /// Draws the club, the group average of the view model's parameter, the comparison
        /// checkbox and the first two tags, adds a row for every shot not shown yet and opens or
        /// closes the shot list to match IsExpanded. Nothing is drawn before the first model.
        /// </summary>
        private void UpdateView()
        {
            if (_model == null || _viewModel == null)
            {
                return;
            }

            _clubValue.text = _model.ClubName;

            var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromGroup(_model, _viewModel.ShotParameter, CalculationType.Average);
            var unitStr = LanguageProcessor.GetString(dataInfo.GetUnit());
            _averageValue.text = $"{dataInfo.DisplayValue()} <size=60%>{unitStr}</size>";

            _checkboxOn.SetDisplay(_viewModel.IsComparable);
            _checkboxOff.SetDisplay(!_viewModel.IsComparable);

            UpdateTags();
            UpdateShots();

            // A new shot opens the group so that it can be seen.
            if (_viewModel.ChangeType == ViewModelChangeType.ShotAdded && !_viewModel.IsExpanded && _model.Shots.Count > 0)
            {
                ForceShow();
                return;
            }

            if (_viewModel.IsExpanded != _isShowingShots && !_isAnimatingExpand)
            {
                _isAnimatingExpand = true;
                if (_viewModel.IsExpanded)
                {
                    Show();
                }
                else
                {
                    Hide();
                }

                AnimateOpenOrClosed(_viewModel.IsExpanded, _viewModel.ChangeType == ViewModelChangeType.Created);
            }

            _viewModel.Consumed();
        }

        private void UpdateTags()
        {
            var tags = _model.Tags ?? new List<Tag>();
            var names = tags.Select(tag => tag.name).ToList();

            // A target mode group names its target distance in its first tag, shown in the
            // selected distance unit.
            if (_model.IsTargetMode && names.Count > 0)
            {
                names[0] = ConvertTargetModeTagsByUnitSystem(names[0], _model.TargetPosition);
            }

            _tag0.text = names.Count > 0 ? names[0] : string.Empty;
            _tag1.text = names.Count > 1 ? names[1] : string.Empty;
            _tag0.SetDisplay(names.Count > 0);
            _tag1.SetDisplay(names.Count > 1);
            _tagCount.text = string.Format(TagCountFormat, names.Count - 2);
            _tagCount.SetDisplay(names.Count > 2);

            _tagsContainer.visible = names.Count > 0;
            _colorColumnTags.SetDisplay(names.Count > 0);

            if (!_areTagsClickable)
            {
                _areTagsClickable = true;
                _tagsContainer.OnPointerDownAsObservable()
                    .Subscribe(evt => OnTagsMenuSelected(evt, _model.Tags ?? new List<Tag>()))
                    .AddTo(bec);
            }
        }

        /// <summary>
        /// Shots already shown keep their rows; rows of removed shots are dropped in OnModelUpdate.
        /// </summary>
        private void UpdateShots()
        {
            foreach (var shot in _model.Shots)
            {
                if (shot == null || _shotsList.ContainsKey(shot.Id))
                {
                    continue;
                }

                var row = _prefabLoaderFactory.CreateUIElement(_prefabPath);
                _shotsContainer.Add(row);

                var controller = _shotControllerFactory.Create(row);
                _shotsList[shot.Id] = controller;
                controller.OnVisibilityChanged += UpdateShotGroupVisibility;
                controller.SetData(shot);
                WaitForIsInitializedOnShotController(controller);
            }

            foreach (var controller in _shotsList.Values)
            {
                controller.UpdateView();
            }
        }
    }
}
