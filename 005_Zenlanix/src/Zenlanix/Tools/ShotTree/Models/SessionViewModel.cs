/*
 * Wraps a PerformanceSession as a reactive view model for the shot tree. Property setters store
 * the value, record what changed in ChangeType and call SetAsDirty, so observers can tell an added
 * shot, an added shot group, comparability or compare mode apart. The helper methods reorder the
 * session's shot groups and build club and tag text from them.
 */
using System.Linq;
using Zenlanix;
using Zenlanix.ShotTree.Models;
using System.Collections.ObjectModel;

using UnityEngine;

namespace Zenlanix.Tools.ShotTree.Models
{
    public class SessionViewModel : ReactiveViewModel<PerformanceSession>
    {
        /// <summary>
        /// Plain field: setting it records no change type and marks nothing dirty.
        /// </summary>
        public bool IsActive;

        private bool _isCompareModeOn;
        
        private bool _isDeleted;

        public void ShotAdded()
        {
            ChangeType = ViewModelChangeType.ShotAdded;
            SetAsDirty();
        }

        public void ShotGroupAdded()
        {
            ChangeType = ViewModelChangeType.ShotGroupAdded;
            SetAsDirty();
        }

        /// <summary>
        /// Defaults to true through the field initialiser below. Setting it, even to the same
        /// value, marks the model dirty.
        /// </summary>
        public bool IsComparable
        {
            get => _isComparable;
            set
            {
                _isComparable = value;
                ChangeType = ViewModelChangeType.IsComparable;
                SetAsDirty();
            }
        }

        public bool IsCompareModeOn
        {
            get => _isCompareModeOn;
            set
            {
                _isCompareModeOn = value;
                ChangeType = ViewModelChangeType.IsCompareModeOn;
                SetAsDirty();
            }
        }

        /// <summary>
        /// A null ShotGroups collection makes the lifted comparison false, so this reads false
        /// instead of throwing.
        /// </summary>
        public bool HasShotGroups => _value.ShotGroups?.Count > 0;

        public bool IsDeleted
        {
            get => _isDeleted;
            // Marks the model dirty without setting ChangeType, so observers still see the
            // previous change type.
            set
            {
                _isDeleted = value;
                SetAsDirty();
            }
        }

        public bool HasShots => _value.ShotCount > 0;
        private bool _isComparable = true;

        public SessionViewModel(PerformanceSession value) : base(value)
        {
        }

        public void ReverseShotGroups()
        {
            // Copies the reversed order first because the source is cleared next; refilling keeps
            // the same collection object. Neither ChangeType nor the dirty state is touched.
            var tmp = new ObservableCollection<ShotGroup>(_value.ShotGroups.Reverse());
            _value.ShotGroups.Clear();

            foreach (var shotGroup in tmp)
            {
                _value.ShotGroups.Add(shotGroup);
            }
        }

        public string GetClubsStringFromShotGroups()
        {
            var shotGroups = _value.ShotGroups.ToList();
            // Groups without a club are skipped, duplicates are kept, and each club is turned into
            // text by its ToString. Example: Driver, no club, 7i gives "Driver, 7i". With no clubs
            // the result is an empty string, not the "-" used for tags.
            shotGroups = shotGroups.Where(shotGroup => shotGroup.Club != null).ToList();
            return string.Join(", ", shotGroups.Select(shotGroup => shotGroup.Club));
        }

        public string GetTagsStringFromShotGroups()
        {
            var shotGroups = _value.ShotGroups.ToList();
            // Groups with no tags are skipped, and when none remain the result is "-".
            shotGroups = shotGroups.Where(shotGroup => shotGroup.Tags.Count > 0).ToList();
            if (shotGroups.Count == 0)
                return "-";
            // The tags of every group are returned, joined by a comma with no space.
            return string.Join(",", shotGroups.SelectMany(shotGroup => shotGroup.Tags.Select(tag => tag.name)));
        }
    }
}
