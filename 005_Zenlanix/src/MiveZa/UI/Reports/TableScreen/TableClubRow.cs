/*
 * Header row for one shot group (club), showing the group's name and colour, a toggle that adds
 * the group to or removes it from comparison, and a caret that expands or collapses the shot rows
 * in ShotRows. Clicking the toggle writes the group's Enabled flag and tells the comparison
 * system. A PropertyChanged event for "Enabled" then brings the toggle back in line with the data
 * without firing it again. The row listens for comparison and language events and for group
 * property changes. It attaches these in Initialize the first time, again in OnEnable once
 * initialized, and detaches them in OnDisable.
 */
using DataSystem;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.Tools;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace MiveZa.UI.Reports.TableScreen
{
    public class TableClubRow : TableBaseRow
    {
        [SerializeField] private TMPro.TMP_Text clubName;
        [SerializeField] private Toggle clubToggle = default;
        [SerializeField] private Toggle caret = default;

        /// <summary>
        /// Shot rows belonging to this group, filled by the owner. Expanding, collapsing and
        /// DeleteShot all work on this list, and each entry must carry a TableShotRow component.
        /// </summary>
        public List<GameObject> ShotRows { get; set; }

        public bool Expanded = true;

        /// <summary>
        /// Property name compared against PropertyChanged events to detect changes to the group's
        /// enabled flag.
        /// </summary>
        private const string EnableKey = "Enabled";

        public override void Initialize(ShotGroup group)
        {
            // The Initialized guard means repeated calls neither replace the group nor add the
            // handlers a second time.
            if (!Initialized)
            {
                base.Initialize(group);

                ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleComparisonOfShotGroups;
                ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
                shotGroup.PropertyChanged += HandleShotGroupPropertyChange;
            }
        }

        private void OnEnable()
        {
            if (Initialized)
            {
                ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups += HandleComparisonOfShotGroups;
                ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange += HandleLanguageChange;
                shotGroup.PropertyChanged += HandleShotGroupPropertyChange;
            }
        }

        private void OnDisable()
        {
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -= HandleComparisonOfShotGroups;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -= HandleLanguageChange;

            // shotGroup is dereferenced without a check, so it must be set by the time the row is
            // disabled.
            shotGroup.PropertyChanged -= HandleShotGroupPropertyChange;
        }

        // called by group toggle object
        public void OnClickClubToggle(bool isEnabled)
        {
            // Clicks that arrive before a group is assigned are ignored.
            if (shotGroup == null)
                return;

            shotGroup.Enabled = isEnabled;
            ServiceLocator.Instance.ComparisonSystem.SetEnabledForComparison(shotGroup, isEnabled);
        }

        /// <summary>
        /// Expanded records the most recent choice so callers can read the caret's state.
        /// </summary>
        public void ToggleShots(bool expand)
        {
            if (expand)
            {
                ExpandShots();
                Expanded = true;
            }
            else
            {
                CollapseShots();
                Expanded = false;
            }
        }

        public void DeleteShot(PerformanceShot shot)
        {
            // The break is required: it stops the loop right after the list is modified, because
            // continuing to enumerate a changed List throws. As a result, only the first matching
            // row is removed and destroyed.
            foreach (GameObject row in ShotRows
                         .Where(row => row.GetComponent<TableShotRow>().m_TheShot == shot))
            {
                ShotRows.Remove(row);
                Destroy(row);
                break;
            }
        }

        /// <summary>
        /// Rebinds the row to the given group, then refreshes the toggle, the name text and the
        /// background colour from it.
        /// </summary>
        public override void SetClubValuesFromData(ShotGroup group)
        {
            shotGroup = group;
            UpdateClubSelected();

            clubName.text = group.Name;
            SetRowBackgroundColor(group.Color);
            //Hack for UI to trigger
            gameObject.SetActive(false);
            // Switching the object off and on also runs OnDisable and then OnEnable, so this row's
            // event handlers are detached and attached again.
            gameObject.SetActive(true);
        }

        /// <summary>
        /// SetIsOnWithoutNotify changes the toggle without raising its value-changed event, so
        /// syncing from data does not feed back into OnClickClubToggle.
        /// </summary>
        protected void UpdateClubSelected()
        {
            if (shotGroup == null)
            {
                Zenlanix.Tools.Logger.Log("ATTEMPTING TO ENABLE A NULL GROUP");
                return;
            }

            bool enabled = shotGroup.Enabled;
            clubToggle.SetIsOnWithoutNotify(enabled);
        }

        //	update colors based on the comparison
        protected override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison args)
        {
            // Reapplies name, colour and toggle from the current group after any comparison
            // change.
            SetClubValuesFromData(shotGroup);
            UpdateClubSelected();
        }

        private void HandleShotGroupPropertyChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == EnableKey)
            {
                UpdateClubSelected();
            }
        }

        /// <summary>
        /// Shows each shot row and refreshes its eye icon and text colour. Hidden rows are detached
        /// from comparison events, so their enabled state may be out of date.
        /// </summary>
        private void ExpandShots()
        {
            caret.isOn = true;

            foreach (GameObject shot in ShotRows)
            {
                shot.SetActive(true);
                shot.GetComponent<TableShotRow>().UpdateShotEnabled();
            }
        }

        /// <summary>
        /// Collapsing only hides the rows. They stay in ShotRows and can be shown again.
        /// </summary>
        private void CollapseShots()
        {
            caret.isOn = false;

            foreach (GameObject shot in ShotRows)
            {
                shot.SetActive(false);
            }
        }
    }
}
