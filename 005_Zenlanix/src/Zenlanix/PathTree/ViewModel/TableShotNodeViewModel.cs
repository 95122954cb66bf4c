/*
 * Tree node view model for a shot shown as a table row, holding its enabled state and the shot
 * parameters used as the table's columns. The parameter list is taken from the parent
 * TableClubGroupNodeViewModel at construction, and it can be replaced later through
 * HandleOnParentParametersSet. SetEnabled writes through DataSystemFacade and raises OnEnable only
 * when the value changes. UpdateShot and UpdateShotRows only raise their events.
 */
using System;
using System.Collections.Generic;
using Zenlanix.Mobile;
using Zenlanix.UnitDisplay;

namespace Zenlanix.PathTree.ViewModel
{
    public class TableShotNodeViewModel : NodeViewModel
    {
        public event NodeViewModel.BooleanDelegate OnShotTreeExpansion;
        public event NodeViewModel.BooleanDelegate OnTableTreeExpansion;

        public EventHandler<bool> OnEnable;
        public EventHandler<ShotParameter> OnSetShotParameter;
        public EventHandler<(int columnIndex, int headerKeyIndex)> OnSetTablePage;
        public EventHandler<List<ShotParameter>> OnSetTableParameters;
        public EventHandler OnShotUpdated;
        public EventHandler<ShotGroup> OnShotDeleted;
        private DataSystem.DataSystemFacade _dataSystemFacade;


        public PerformanceShot Shot
        {
            get { return Object as PerformanceShot; }
        }

        public bool IsEnabled { get; private set; }
        public ShotParameter ShotParameter { get; private set; }
        public List<ShotParameter> TableParameters { get; private set; }

        public TableShotNodeViewModel(NodeViewModel parent, object nodeObject, NodeGameObjectFactory nodeGameObjectFactory, DataSystem.DataSystemFacade dataSystemFacade) : base(parent, nodeObject, nodeGameObjectFactory)
        {
            _dataSystemFacade = dataSystemFacade;
            // Requires a TableClubGroupNodeViewModel parent. The same list instance is shared
            // rather than copied, so later edits to the parent's list show here too.
            HandleOnParentParametersSet((Parent as TableClubGroupNodeViewModel).TableParameters);
        }

        ~TableShotNodeViewModel()
        {
        
        }

        public void SetEnabled(bool isEnabled)
        {
            // Repeating the current value neither writes to the data system nor raises OnEnable.
            if (IsEnabled != isEnabled)
            {
                IsEnabled = isEnabled;
                _dataSystemFacade.SetShotEnabled(Shot, isEnabled);
                OnEnable?.Invoke(this, isEnabled);
            }
        }

        public void SetTableParameters(List<ShotParameter> parameters)
        {
            // Stored and forwarded every time, even when the list is unchanged or null.
            TableParameters = parameters;
            OnSetTableParameters?.Invoke(this, parameters);
        }

        public void UpdateShot()
        {
            OnShotUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Forwards the group through OnShotDeleted; nothing is removed here.
        /// </summary>
        public void UpdateShotRows(ShotGroup group)
        {
            OnShotDeleted?.Invoke(this, group);
        }

        /// <summary>
        /// Replaces the row's parameters with the given list and notifies listeners through
        /// SetTableParameters.
        /// </summary>
        public void HandleOnParentParametersSet(List<ShotParameter> tableParameters)
        {
            SetTableParameters(tableParameters);
        }        
    }
}
