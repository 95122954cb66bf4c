// The panel of monitor buttons; their order gives the main and the secondary display (MultiMonitorDragComponent, MonitorSelectionButton).
using System.Collections.Generic;
using UnityEngine;
using Zenject;

namespace MonitorSelection
{
    /// <summary>
    /// The first button's display holds the main window, the second button's the secondary one.
    /// </summary>
    public class SelectionPanelComponent : MonoBehaviour
    {
        [SerializeField] private List<MonitorSelectionButton> _monitorSelectionButtons = new List<MonitorSelectionButton>();

        public List<MonitorSelectionButton> MonitorSelectionButtons => _monitorSelectionButtons;

        private MultiMonitorComponent _multiMonitorComponent;

        [Inject]
        private void Constructor(MultiMonitorComponent multiMonitorComponent)
        {
            _multiMonitorComponent = multiMonitorComponent;
        }

        public void MoveButton(int startIndex, int endIndex)
        {
            if (startIndex == endIndex || startIndex < 0 || startIndex >= _monitorSelectionButtons.Count)
            {
                return;
            }

            var button = _monitorSelectionButtons[startIndex];
            _monitorSelectionButtons.RemoveAt(startIndex);
            _monitorSelectionButtons.Insert(Mathf.Clamp(endIndex, 0, _monitorSelectionButtons.Count), button);

            if (_multiMonitorComponent == null || _monitorSelectionButtons.Count == 0)
            {
                return;
            }

            var main = _monitorSelectionButtons[0].DisplayIndex;
            var secondary = _monitorSelectionButtons.Count > 1 ? _monitorSelectionButtons[1].DisplayIndex : main;
            _multiMonitorComponent.SetDisplayOrder(main, secondary);
        }
    }
}
