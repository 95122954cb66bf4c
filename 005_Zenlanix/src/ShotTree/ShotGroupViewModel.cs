// View model over one ShotGroup in the left menu, in the manner of SessionViewModel and ShotViewModel.
using Zenlanix.ShotTree.Models;
using Zenlanix.UnitDisplay;

namespace ShotTree
{
    /// <summary>
    /// Each property change sets a ChangeType and marks the model dirty so views can refresh.
    /// </summary>
    public class ShotGroupViewModel : ReactiveViewModel<ShotGroup>
    {
        private bool _isActive;
        private bool _isExpanded;
        private bool _isComparable = true;
        private bool _isCompareModeOn;
        private bool _isDeleted;
        private ShotParameter _shotParameter;

        public ShotGroupViewModel(ShotGroup value) : base(value)
        {
        }

        /// <summary>
        /// Gives false when Shots is null, because the null-conditional count then compares as
        /// false.
        /// </summary>
        public bool HasShots => _value.Shots?.Count > 0;

        public bool IsActive
        {
            get => _isActive;
            set
            {
                _isActive = value;
                ChangeType = ViewModelChangeType.IsActive;
                SetAsDirty();
            }
        }

        public bool IsExpanded
        {
            get => _isExpanded;
            set
            {
                _isExpanded = value;
                ChangeType = ViewModelChangeType.IsExpanded;
                SetAsDirty();
            }
        }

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

        public bool IsDeleted
        {
            get => _isDeleted;
            set
            {
                _isDeleted = value;
                ChangeType = ViewModelChangeType.IsDeleted;
                SetAsDirty();
            }
        }

        public ShotParameter ShotParameter
        {
            get => _shotParameter;
            set
            {
                _shotParameter = value;
                ChangeType = ViewModelChangeType.ShotParameter;
                SetAsDirty();
            }
        }

        /// <summary>
        /// Marks the model as just created (or not) without publishing anything.
        /// </summary>
        public void SetCreated(bool isCreated)
        {
            ChangeType = isCreated ? ViewModelChangeType.Created : ViewModelChangeType.None;
        }

        public void ShotAdded()
        {
            ChangeType = ViewModelChangeType.ShotAdded;
            SetAsDirty();
        }

        public void ShotEdited()
        {
            ChangeType = ViewModelChangeType.ShotEdited;
            SetAsDirty();
        }
    }
}
