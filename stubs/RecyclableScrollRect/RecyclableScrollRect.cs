// Stand-in for PolyAndCode's Recyclable Scroll Rect (PolyAndCode.UI), written from 005_Zenlanix's
// calls: a scroll list whose rows are copies of a prototype cell, each filled by the data source.
// Nothing is drawn here, so there is no viewport to recycle rows through: ReloadData makes one
// row per item.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PolyAndCode.UI
{
    /// <summary>A row component that a data source fills.</summary>
    public interface ICell
    {
    }

    /// <summary>Says how many rows there are and fills each.</summary>
    public interface IRecyclableScrollRectDataSource
    {
        int GetItemCount();
        void SetCell(ICell cell, int index);
    }

    /// <summary>The scroll list.</summary>
    public class RecyclableScrollRect : ScrollRect
    {
        [SerializeField] private RectTransform PrototypeCell;

        private readonly List<GameObject> _rows = new List<GameObject>();

        public IRecyclableScrollRectDataSource DataSource { get; set; }

        /// <summary>Throws the rows away and makes them again from the data source.</summary>
        public void ReloadData()
        {
            foreach (var row in _rows)
            {
                if (row != null) Destroy(row);
            }
            _rows.Clear();

            if (DataSource == null || PrototypeCell == null)
            {
                return;
            }

            Transform parent = content != null ? (Transform)content : transform;
            int count = DataSource.GetItemCount();
            for (int index = 0; index < count; index++)
            {
                var row = Instantiate(PrototypeCell.gameObject, parent, false);
                row.SetActive(true);
                _rows.Add(row);
                DataSource.SetCell(row.GetComponent<ICell>(), index);
            }
        }
    }
}
