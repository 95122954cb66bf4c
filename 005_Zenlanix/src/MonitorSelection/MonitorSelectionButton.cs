// One monitor in the monitor selection panel; dragging it to another place reorders the monitors (MultiMonitorDragComponent).
using UnityEngine;

namespace MonitorSelection
{
    /// <summary>
    /// Stands for one display; its place in the selection panel decides which window it shows.
    /// </summary>
    public class MonitorSelectionButton : MonoBehaviour
    {
        [SerializeField] private int _displayIndex;

        public int DisplayIndex
        {
            get => _displayIndex;
            set => _displayIndex = value;
        }

        /// <summary>
        /// Reports a drag from startIndex to endIndex to the panel that holds this button.
        /// </summary>
        public void Move(int startIndex, int endIndex)
        {
            var panel = GetComponentInParent<SelectionPanelComponent>();
            if (panel != null)
            {
                panel.MoveButton(startIndex, endIndex);
            }
        }
    }
}
