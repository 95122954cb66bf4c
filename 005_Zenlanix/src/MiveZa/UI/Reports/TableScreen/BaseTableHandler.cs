/*
 * Builds a report table under tableRowParent from performance sessions. For each shot group it
 * adds one row per shot, then accuracy and average aggregate rows, then a club header row, with
 * divider rows between them. Every new row is moved to the top with SetAsFirstSibling, so each
 * group appears above the groups added before it and its shots end up in reverse order. Rows keep
 * their ShotGroup, which lets RefreshAggregateValues and FindClubRow find them later.
 */
using System.Collections.Generic;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.UI;

namespace MiveZa.UI.Reports.TableScreen
{
    public class BaseTableHandler : MonoBehaviour
    {
        [Header("Prefabs")]
        [SerializeField] private GameObject shotRowPrefab;
        [SerializeField] private GameObject clubRowPrefab;
        [SerializeField] private GameObject aggRowPrefab;
        [SerializeField] private GameObject dividerRowPrefab;

        [Header("Colors")]
        [SerializeField] private Color32[] dividerColors;

        [Header("Content Rect")]
        public RectTransform tableRowParent;

        /// <summary>
        /// Unity defers Destroy to the end of the frame, so the removed rows are still children
        /// until then.
        /// </summary>
        private void DeleteContents()
        {
            foreach (Transform child in tableRowParent)
            {
                Destroy(child.gameObject);
            }
        }

        public void ResetTable()
        {
            DeleteContents();
        }
        
        // Display One or Many Sessions in one screen
        public void DisplaySessions(List<PerformanceSession> sessions, List<ShotParameter> columns)
        {
            // Null sessions are skipped. The layout is rebuilt once, after all groups are added,
            // so row sizes are correct immediately.
            foreach (var session in sessions)
            {
                if (session == null)
                    continue;
            
                var groups = new List<ShotGroup>(session.ShotGroups);
                DisplayGroups(groups, columns);
            }
            LayoutRebuilder.ForceRebuildLayoutImmediate(tableRowParent.GetComponent<RectTransform>());
        }

        // Display One or Many Clubs in one screen
        public void DisplayGroups(List<ShotGroup> groups, List<ShotParameter> columns)
        {
            // Trace for a group with shots S1 and S2, from top to bottom afterwards: divider, club
            // row, divider, average row, second-color divider, accuracy row, divider, S2, S1.
            foreach (var group in groups)
            {
                var shotRows = new List<GameObject>();
                foreach (var shot in group.Shots)
                {
                    var shotRow = AddShotData(shot, columns);
                    shotRow.transform.SetAsFirstSibling();
                    shotRows.Add(shotRow);
                }
                
                AggregateCalculation(group, columns);
                
                var clubGroup = AddClubData(group);
                clubGroup.GetComponent<TableClubRow>().ShotRows = shotRows;
                CheckExpansion(clubGroup.GetComponent<TableClubRow>());
            }

        }

        public GameObject AddClubData(ShotGroup group)
        {
            // dividerColors needs at least one entry here and two in AggregateCalculation, or the
            // indexing throws.
            AddDivider(dividerColors[0]);
            var clubRowObject = Instantiate(clubRowPrefab, tableRowParent.transform);
            var clubRow = clubRowObject.GetComponent<TableBaseRow>();
            if (clubRow != null)
            {
                clubRow.Initialize(group);
                clubRow.SetClubValuesFromData(group);
            }
            clubRowObject.transform.SetAsFirstSibling();

            AddDivider(dividerColors[0]);
            return clubRowObject;
        }

        /// <summary>
        /// Appends the row at the end of tableRowParent; a caller that wants it on top must move
        /// it, as DisplayGroups does.
        /// </summary>
        public GameObject AddShotData(PerformanceShot shot, List<ShotParameter> parameters)
        {
            var shotRowObject = Instantiate(shotRowPrefab, tableRowParent);
            var shotRow = shotRowObject.GetComponent<TableBaseRow>();
            if (null != shotRow)
            {
                shotRow.m_TheShot = shot;
                shotRow.SetShotValuesFromData(shot, parameters);
            }
            return shotRowObject;
        }

        public void AddDivider(Color32 color)
        {
            var divider = Instantiate(dividerRowPrefab, tableRowParent.transform);
            divider.transform.SetAsFirstSibling();
            divider.GetComponent<Image>().color = color;
        }

        /// <summary>
        /// Both aggregate rows come from the same prefab. Accuracy is added first and average
        /// second, so the average row ends up above the accuracy row.
        /// </summary>
        public void AggregateCalculation(ShotGroup shotGroup, List<ShotParameter> parameters)
        {
            AddDivider(dividerColors[0]);
            var accuracyRowObject = Instantiate(aggRowPrefab, tableRowParent.transform);
            var aggRow = accuracyRowObject.GetComponent<TableBaseRow>();
            accuracyRowObject.transform.SetAsFirstSibling();
            if (null != aggRow)
            {
                aggRow.Initialize(shotGroup);
                aggRow.SetAccuracyValues(shotGroup, parameters);
            }

            AddDivider(dividerColors[1]);
            var averageRowObject = Instantiate(aggRowPrefab, tableRowParent.transform);
            aggRow = averageRowObject.GetComponent<TableBaseRow>();
            averageRowObject.transform.SetAsFirstSibling();
            if (null != aggRow)
            {
                aggRow.Initialize(shotGroup);
                aggRow.SetAverageValues(shotGroup, parameters);
            }
        }

        public void RefreshAggregateValues(ShotGroup group)
        {
            // Searches every active TableAggregateRow in the scene, not only this table's
            // children, and matches the group by reference.
            var objs = FindObjectsOfType<TableAggregateRow>();
            foreach (var row in objs)
            {
                if (row.shotGroup == group)
                {
                    row.UpdateAggregateValues();
                }
            }
        }
        
        public void CheckExpansion(TableClubRow club)
        {
        }

        public void HandleToggleClubRow(ShotGroup group, bool expanded)
        {
            // Calls ToggleShots only when the requested state differs from the row's current
            // Expanded value.
            var row = FindClubRow(group);

            if (row.Expanded != expanded)
                row.ToggleShots(expanded);
        }
        
        public TableClubRow FindClubRow(ShotGroup group)
        {
            var ret = new TableClubRow();
            // When several rows share the group, the last one in hierarchy order is returned.
            foreach (var x in tableRowParent.GetComponentsInChildren<TableClubRow>())
            {
                if (x.shotGroup == group)
                {
                    ret = x;
                }
            }
            return ret;
        }
    }
}
