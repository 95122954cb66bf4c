// Stand-in for the LoopScrollRect asset (a scroll list that takes its rows from a pool and fills
// them through a data source), written from 005_Zenlanix's calls. Nothing is drawn here, so there
// is no viewport to fill: every row from 0 to totalCount - 1 is taken from the pool, put under the
// content and given its data.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    /// <summary>Hands out row objects and takes them back.</summary>
    public interface LoopScrollPrefabSource
    {
        GameObject GetObject(int index);
        void ReturnObject(Transform trans);
    }

    /// <summary>Fills a row with the data of an index.</summary>
    public interface LoopScrollDataSource
    {
        void ProvideData(Transform transform, int idx);
    }

    /// <summary>The scroll list.</summary>
    public class LoopScrollRect : ScrollRect
    {
        public LoopScrollPrefabSource prefabSource;
        public LoopScrollDataSource dataSource;
        public int totalCount;

        private readonly List<Transform> _cells = new List<Transform>();

        private Transform Container => content != null ? (Transform)content : transform;

        /// <summary>Gives every row back to the pool.</summary>
        public void ClearCells()
        {
            foreach (var cell in _cells)
            {
                prefabSource?.ReturnObject(cell);
            }
            _cells.Clear();
        }

        /// <summary>Builds the rows again from the pool, from the first index on.</summary>
        public void RefillCells()
        {
            ClearCells();
            for (int index = 0; index < totalCount; index++)
            {
                AddCell(index);
            }
        }

        /// <summary>Gives the rows there are their data again, taking or returning rows so that
        /// there are totalCount of them.</summary>
        public void RefreshCells()
        {
            while (_cells.Count > totalCount && _cells.Count > 0)
            {
                var last = _cells[_cells.Count - 1];
                _cells.RemoveAt(_cells.Count - 1);
                prefabSource?.ReturnObject(last);
            }

            for (int index = 0; index < _cells.Count; index++)
            {
                dataSource?.ProvideData(_cells[index], index);
            }

            for (int index = _cells.Count; index < totalCount; index++)
            {
                AddCell(index);
            }
        }

        private void AddCell(int index)
        {
            if (prefabSource == null)
            {
                return;
            }

            var row = prefabSource.GetObject(index);
            if (row == null)
            {
                return;
            }

            row.transform.SetParent(Container, false);
            _cells.Add(row.transform);
            dataSource?.ProvideData(row.transform, index);
        }
    }
}
