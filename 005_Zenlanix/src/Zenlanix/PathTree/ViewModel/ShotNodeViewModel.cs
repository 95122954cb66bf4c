/*
 * Tree node view model for a performance shot. It holds selection, enabled state, the shown shot
 * parameter and whether its shot tree is expanded. Each setter raises its event only when the
 * value changes. SetEnabled also writes the enabled flag through DataSystemFacade and clears the
 * active shot when this shot is disabled. The parent must be a ShotGroupNodeViewModel, whose
 * comparison state is forwarded at construction through OnParentEnabledForComparison, and
 * GetGameObject exposes the node GameObject made by the base constructor.
 */
using System;
using Zenlanix.Mobile;
using Zenlanix.UnitDisplay;
using Zenlanix.Tools;
using UnityEngine;


namespace Zenlanix.PathTree.ViewModel
{
    public class ShotNodeViewModel : NodeViewModel
    {
        private ShotParameter _shotParameter;
        private bool _isSelected;
        private bool _isEnabled;
        private bool _isShotTreeExpanded;
        /// <summary>
        /// Raised only from NotifyShotTreeExpansion, and only after the stored flag has changed.
        /// </summary>
        public event BooleanDelegate OnShotTreeExpansion;
        
        public PerformanceShot Shot
        {
            get { return Object as PerformanceShot; }
        }

        public ShotParameter ShotParameter
        {
            get
            {
                return _shotParameter;
            }

            private set
            {
                _shotParameter = value;
            }
        }

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }

            private set
            {
                _isSelected = value;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }

            private set
            {
                _isEnabled = value;
            }
        }

        public bool IsShotTreeExpanded
        {
            get
            {
                return _isShotTreeExpanded;
            }
            
            private set
            {
                _isShotTreeExpanded = value;
            }
        }

        public EventHandler OnShotUpdated;
        public EventHandler<ShotParameter> OnSetShotParameter;
        public EventHandler<bool> OnSelect;
        public EventHandler<bool> OnEnable;

        public EventHandler<bool> OnParentEnabledForComparison;

        private DataSystem.DataSystemFacade _dataSystemFacade;

        public ShotNodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory, DataSystem.DataSystemFacade dataSystemFacade) : base(parent, nodeObject, nodeGameObjectFactory)
        {
            _dataSystemFacade = dataSystemFacade;

            // Requires a ShotGroupNodeViewModel parent; any other parent makes the cast null and
            // reading IsSelectedForComparison throws.
            HandleOnParentComparison(this, (Parent as ShotGroupNodeViewModel).IsSelectedForComparison);
        }
        
        public void SetSelected(bool isSelected)
        {
            if (_isSelected != isSelected)
            {
                _isSelected = isSelected;
                OnSelect?.Invoke(this, isSelected);
            }
        }

        public void SetEnabled(bool isEnabled)
        {
            if (_isEnabled != isEnabled)
            {
                _isEnabled = isEnabled;
                // The data system is updated before listeners are told, so handlers of OnEnable
                // see the new state there.
                _dataSystemFacade.SetShotEnabled(Shot, isEnabled);
                OnEnable?.Invoke(this, isEnabled);
            }

            // This check runs even when the flag was already false, so disabling again still
            // resets the active shot to null if it is this shot.
            if (!isEnabled && _dataSystemFacade.GetActiveShot() == Shot)
            {
                _dataSystemFacade.SetActiveShot(null, true);
            }
        }

        public void SetShotParameter(ShotParameter shotParameter)
        {
            // An unchanged parameter raises no event.
            if (_shotParameter != shotParameter)
            {
                _shotParameter = shotParameter;
                OnSetShotParameter?.Invoke(this, shotParameter);
            }
        }

        /// <summary>
        /// Only raises OnShotUpdated; no state changes here.
        /// </summary>
        public void UpdateShot()
        {
            OnShotUpdated?.Invoke(this, EventArgs.Empty);
        }

        public void HandleOnParentComparison(object sender, bool selectedForComparison)
        {
            OnParentEnabledForComparison?.Invoke(this, selectedForComparison);
        }
        
        public void NotifyShotTreeExpansion(bool expand, bool inMotion)
        {
            // Calls made while inMotion is true are ignored. For example, (true, true) does
            // nothing, then (true, false) stores true and raises OnShotTreeExpansion, and a second
            // (true, false) does nothing.
            if (!inMotion && _isShotTreeExpanded != expand)
            {
                _isShotTreeExpanded = expand;
                OnShotTreeExpansion?.Invoke(this, _isShotTreeExpanded);
            }
        }

        public GameObject GetGameObject()
        {
            return _nodeGameObject;
        }
    }
}
