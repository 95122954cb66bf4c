/*
 * Exposes the club panel's buttons, shot counters and tendency panel as public fields for other
 * code to fill, checks them for null in Awake, and on every enable sets the header to the Analysis
 * dropdown with the driving range layout and applies it.
 */
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.PerformanceFitting;
using Zenlanix.Tools;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UiManagment.PageComponents;
using Zenlanix.Workflow;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.PageComponents
{
    public class PerformanceFittingClubPanelComponent : HeaderDisplayerComponent, IPageComponent
    {
        public Button switchViewButton;
        public TMP_Text currentShotsValue;
        public TMP_Text targetShotsValue;
        public GameObject tendentionPanel;
        public Button tendentionYesButton;
        public Button tendentionNoButton;

        private void Awake()
        {
            ExtensionMethods.HandleNullChecks(switchViewButton, currentShotsValue, targetShotsValue, tendentionPanel,
                tendentionYesButton, tendentionNoButton);
        }

        private void OnEnable()
        {
            SetupHeaderForPage();
        }

        public GameObject GetPage()
        {
            return gameObject;
        }

        /// <summary>
        /// Applies the header inside this method, so each OnEnable both configures and displays it.
        /// </summary>
        protected override void SetupHeaderForPage()
        {
            _dropdownType = DropDownPanel.DropdownType.Analysis;
            _headerType = UniversalHeaderComponent.HeaderLayoutType.DrivingRange;
            HandlePageDisplay();
        }
    }
}
