/*
 * Base component for one row of the report table, holding the shot group, shot and parameter
 * columns the row shows, plus the colour palette, background image and cell layout used to draw
 * it. Subclasses fill in the empty virtual setters and event handlers. While the row is enabled,
 * this class attaches those handlers to the shot-group comparison and language-change events, and
 * it offers helpers that recolour every cell's text and the row background.
 */
using System.Collections.Generic;
using Zenlanix.DataStructures.Shot;
using Zenlanix.EventSystem;
using Zenlanix.UnitDisplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace MiveZa.UI.Reports.TableScreen
{
    public class TableBaseRow : MonoBehaviour
    {
        public ShotGroup shotGroup;
        public PerformanceShot m_TheShot;
        public List<ShotParameter> columns;
        [SerializeField] protected Color[] rowColors = default;
        [SerializeField] protected Image background = null;
        [SerializeField] protected GameObject rowLayout = null;
        public bool Initialized { get; protected set; }

        /// <summary>
        /// Stores the group and marks the row as initialized. Subclasses check Initialized so their
        /// one-time setup runs only once.
        /// </summary>
        public virtual void Initialize(ShotGroup group)
        {
            shotGroup = group;
            Initialized = true;
        }

        /// <summary>
        /// Attaches while active and detaches in OnDisable, so a hidden row does not react to
        /// comparisons or language changes.
        /// </summary>
        private void OnEnable()
        {
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups +=
                HandleComparisonOfShotGroups;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange +=
                HandleLanguageChange;
        }

        private void OnDisable()
        {
            ServiceLocator.Instance.ComparisonSystem.OnComparisonOfShotGroups -=
                HandleComparisonOfShotGroups;
            ServiceLocator.Instance.LangugageDataModel.NotifyLanguageChange -=
                HandleLanguageChange;
        }

        public virtual void SetClubValuesFromData(ShotGroup group)
        {
        }

        public virtual void SetShotValuesFromData(PerformanceShot shot, List<ShotParameter> parameters)
        {
        }

        public virtual void SetAverageValues(ShotGroup group, List<ShotParameter> parameters)
        {
        }

        public virtual void SetAccuracyValues(ShotGroup shotGroup, List<ShotParameter> parameters)
        {
        }

        protected virtual void SetAllTextColour(Color xCol)
        {
            // Looks only at direct children of rowLayout and tints the first TMP_Text found in
            // each one or its descendants. Children with no text component are skipped.
            foreach (Transform child in rowLayout.transform)
            {
                TMP_Text itm = child.gameObject.GetComponentInChildren<TMP_Text>();
                if (itm)
                {
                    itm.color = xCol;
                }
            }
        }

        protected virtual void SetRowBackgroundColor(Color32 color)
        {
            // A row without a background image keeps working and simply ignores the colour.
            if (background)
            {
                background.color = color;
            }
        }

        protected virtual void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison args)
        {
        }

        protected virtual void HandleLanguageChange(string language)
        {
        }
    }
}
