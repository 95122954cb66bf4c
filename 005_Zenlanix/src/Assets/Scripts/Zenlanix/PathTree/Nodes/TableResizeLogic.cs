/*
 * Fits grid cells to a parent's width: SetTableWidth reads the parent rect's current width and
 * gives every grid a cell width of that width divided by 13.2, keeping cell heights, so 660 wide
 * gives 50-wide cells. It must be called again after the parent resizes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Zenlanix.PathTree.Nodes
{
    public class TableResizeLogic
    {
        private const float TableDivider = 13.2f;

        private GridLayoutGroup[] _gridLayoutGroups;
        private RectTransform _rectTransform;

        public TableResizeLogic(RectTransform parentRect, params GridLayoutGroup[] gridLayoutGroups)
        {
            _gridLayoutGroups = gridLayoutGroups;
            _rectTransform = parentRect;
        }

        public void SetTableWidth()
        {
            var width = _rectTransform.rect.width;
            for (var i = 0; i < _gridLayoutGroups.Length; i++)
            {
                var group = _gridLayoutGroups[i];
                group.cellSize = new Vector2(width / TableDivider, group.cellSize.y);
            }
        }
    }
}
