/*
 * Row for a single shot. SetShotValuesFromData creates one cell per table parameter from the
 * shot's display data, and an eye toggle switches the shot in or out of the data set. The enabled
 * state is shown by the eye sprite and by tinting all cell text. It is refreshed on each click,
 * after the row is filled, and whenever shot groups are compared. After a click, the table handler
 * recomputes the aggregate values of the shot's group.
 */
using DataSystem;
using Zenlanix.DataStructures.Shot;
using Zenject;
using Zenlanix.UnitDisplay;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MiveZa.UI.Reports.TableScreen
{
    public class TableShotRow : TableBaseRow
    {
        [SerializeField] private TMP_Text shotNumber = default;
        [SerializeField] private GameObject tableItem = null;
        [SerializeField] private Image eyeImage = null;
        [SerializeField] private Sprite enabledEye = null;
        [SerializeField] private Sprite disabledEye = null;
        [SerializeField] private Color enabledTextColor = default;
        [SerializeField] private Color disabledTextColor = default;

        private DataSystemFacade _dataSystemFacade;

        /// <summary>
        /// Zenject calls this to supply the facade through which the shot's enabled state is
        /// changed.
        /// </summary>
        [Inject]
        private void Constructor(DataSystemFacade dataSystemFacade)
        {
            _dataSystemFacade = dataSystemFacade;
        }
        
        public void OnClickEnableDisableToggle()
        {
            if (m_TheShot == null)
                return;

            // Flips the shot's enabled state through the facade, then redraws the eye and text to
            // match.
            _dataSystemFacade.SetShotEnabled(m_TheShot, !m_TheShot.Enabled);
            UpdateShotEnabled();

            // Looks up a BaseTableHandler in the scene so the averages for the shot's group
            // reflect the change.
            FindObjectOfType<BaseTableHandler>().RefreshAggregateValues(m_TheShot.ShotGroup);
        }

        /// <summary>
        /// m_TheShot is not set here. The caller must assign it beforehand, or the
        /// UpdateShotEnabled call at the end does nothing. Every parameter must be a key in the
        /// data dictionary, or the lookup throws.
        /// </summary>
        public override void SetShotValuesFromData(PerformanceShot shot, List<ShotParameter> parameters)
        {
            Dictionary<ShotParameter, DataInfo> dataDictionary = ServiceLocator.Instance.ViewDataFactory.GetAllDataInfoFromShot(shot);

            for (int i = 0; i < parameters.Count; i++)
            {
                GameObject itemGameObject = Instantiate(tableItem, rowLayout.transform);
                // Sibling index i + 1 leaves whatever sits at index 0 first and places the cells
                // in parameter order. For example, the third parameter (i = 2) lands at index 3.
                itemGameObject.transform.SetSiblingIndex(i + 1);

                // Alternates the background by shot number: shot 4 uses rowColors[0] and shot 5
                // uses rowColors[1], so rowColors needs at least two entries.
                SetRowBackgroundColor(rowColors[shot.ShotNumber % 2]);

                ShotParameter param = parameters[i];
                var info = dataDictionary[param];
                string value;

                // Group-level parameters have no per-shot value, so their cells show a dash.
                if (info.IsGroupParameter())
                    value = "-";
                else
                    value = info.DisplayValue().ToString();

                itemGameObject.GetComponentInChildren<TMP_Text>().text = value;
            }
            
            this.shotNumber.text = shot.ShotNumber.ToString();
            
            UpdateShotEnabled();
            
            eyeImage.gameObject.SetActive(true);
        }

        /// <summary>
        /// Public so the club row can refresh a shot when it is expanded again. Does nothing until
        /// a shot is assigned.
        /// </summary>
        public void UpdateShotEnabled()
        {
            if (m_TheShot == null)
                return;
            var isEnabled = m_TheShot.Enabled;
            eyeImage.sprite = isEnabled ? enabledEye : disabledEye;
            SetAllTextColour(isEnabled ? enabledTextColor : disabledTextColor);
        }

        protected override void HandleComparisonOfShotGroups(ShotGroupDataModel.ShotGroupsForComparison args)
        {
            UpdateShotEnabled();
        }
    }
}
