/*
 * Moves a selection across the child toggles with the arrow keys, treating each block of 12
 * children as one row: Up and Down jump 12, and Left and Right step by 1. Start makes sure one
 * toggle is on. LateUpdate reads the keys unless the settings page is active. ChooseBtn turns on
 * the target toggle, then shifts the container's pivot and anchored position so the chosen column
 * stays in view.
 */
using System.Collections.Generic;
using System.Linq;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Zenlanix.Workflows
{
    public class ClubButtonsKeyboardListener : MonoBehaviour
    {
        private IUiManager _uiManager;
        [SerializeField] private ToggleGroup toggleGroup;
        [SerializeField] private RectTransform container;
        private List<ToggleForScrollView> toggles;

        [Inject]
        private void Constructor(IUiManager uiManager)
        {
            _uiManager = uiManager;
        }

        private void Start()
        {
            // ChooseBtn rebuilds this list on every key press, so toggles added after Start are
            // picked up there.
            toggles = GetComponentsInChildren<ToggleForScrollView>().ToList();
            ToggleForScrollView selected = toggles.FirstOrDefault(toggle => toggle.isOn);
            if (selected == null)
            {
                // With no toggle on, the first child is switched on and its listeners are run
                // explicitly.
                toggles[0].isOn = true;
                toggles[0].onValueChanged.Invoke(true);
                toggles[0].isOn = true;
            }
        }

        private void LateUpdate()
        {
            if (_uiManager.CheckActive<MainSettingsPage>() || gameObject.activeInHierarchy == false)
                return;

            if (Input.GetKeyDown(KeyCode.DownArrow))
                ChooseBtn(12);

            if (Input.GetKeyDown(KeyCode.UpArrow))
                ChooseBtn(-12);

            if (Input.GetKeyDown(KeyCode.RightArrow))
                ChooseBtn(1);

            if (Input.GetKeyDown(KeyCode.LeftArrow))
                ChooseBtn(-1);
        }

        private void ChooseBtn(int move)
        {
            toggles = GetComponentsInChildren<ToggleForScrollView>().ToList();
            // The current position is the active toggle's sibling index, used as an index into the
            // toggles list, so sibling order and list order have to agree.
            var curIndex = toggleGroup.ActiveToggles().ToList()[0].transform.GetSiblingIndex();

            curIndex += move;
            // Clamping keeps the target in range: with 30 toggles, 25 + 12 = 37 becomes 29. A
            // non-interactable target leaves the selection where it was.
            curIndex = Mathf.Clamp(curIndex, 0, toggles.Count - 1);
            if (toggles[curIndex].IsInteractable() == false) return;

            toggles[curIndex].onValueChanged.Invoke(true);
            toggles[curIndex].isOn = true;
            // The column inside a row of 12, e.g. index 19 gives column 7.
            int modIndex = curIndex % 12;
            // Visible columns at 133 units each: a width of 1000 with sizeDelta.x 0 gives
            // floor(7.52) = 7, then 6 after the next line.
            int maxBtnWidth = Mathf.FloorToInt((container.rect.width - container.sizeDelta.x) / 133f);
            maxBtnWidth -= 1; // Ok (The column that is on the grid and cannot be seen completely).
            // Columns past the last fully visible one right-align the container (pivot 1, x -10);
            // earlier columns left-align it (pivot 0, x 10).
            int changePivot = modIndex > maxBtnWidth ? 1 : 0;
            int containerPos = modIndex > maxBtnWidth ? -10 : 10;
            container.pivot = new Vector2(changePivot, 0.5f);
            container.anchoredPosition = new Vector2(containerPos, container.anchoredPosition.y);
        }
    }
}
