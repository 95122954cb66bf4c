/*
 * Runs the second-screen information page: it gathers data tile components and four club view
 * panels from fixed paths under the page, then sets which shot parameter each tile shows and which
 * panels are visible from SettingsDataModel and the "SecondScreen" DataTileConfig. Initialize must
 * run first, because it loads both data models, finds the panels and subscribes the handlers;
 * Dispose removes the same subscriptions. The settings toggle, club view selection and parameter
 * removal events end in the tile refresh or the club panel switch, and SetActive(true) runs both
 * before the page is shown. Parameter edits change the config's list in place and then write the
 * data model back through the save library.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenlanix.ColorChangeSystem;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.UiManagment.Pages;
using Zenlanix.UnitDisplay;
using MiveZa.UI;
using MiveZa.UI.Reports.ClubScreen;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Zenlanix.UiManagment.Pages
{
    public class AdditionalInformationDisplay2 : BasePage
    {

        private GameObject _topLeftTilesPanel;
        private GameObject _bottomRightTilesPanel;
        private GameObject bottomTilesPanel;
        private GameObject clubDataPanel;
        /// <summary>
        /// Needs at least six entries, because the tile refresh addresses indices 0 to 5 directly.
        /// </summary>
        private List<DataTileComponent> topDataTilePanels;
        /// <summary>
        /// Needs at least two entries; only the first two are used, one per configured parameter.
        /// </summary>
        private List<DataTileComponent> bottomDataTilePanels;
        private DataTileView dataTileView;

        /// <summary>
        /// The four panels switched by view index; entry i is child i + 2 of clubDataPanel.
        /// </summary>
        private List<ClubPanelBase> _clubViewPanels;
        private SettingsDataModel settingsDataModel;
        private DataTileConfigDataModel dataTileConfigDataModel;
        private DataTileConfig dataTileConfig;


        public AdditionalInformationDisplay2(IUiManager uiManager, SaveLibrary saveLibrary) : base(uiManager, saveLibrary)
        {
        }

        public override void Initialize()
        {
            base.Initialize();
            settingsDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.SettingsDataModelGuid) as SettingsDataModel;
            dataTileConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig) as DataTileConfigDataModel;
            // The parameters list of this config is edited in place by the add and remove
            // handlers, so writing dataTileConfigDataModel saves those edits.
            dataTileConfig = dataTileConfigDataModel.GetConfig("SecondScreen") as DataTileConfig;

            // These paths must exist under the page: Transform.Find returns null for a missing
            // path, and reading gameObject from that throws before the null check below runs.
            _topLeftTilesPanel = page.transform.Find("Panel-Background/DataTilePanel/TopLeft").gameObject;
            _bottomRightTilesPanel = page.transform.Find("Panel-Background/DataTilePanel/BottomRight").gameObject;
            bottomTilesPanel = page.transform.Find("Panel-Background/CustomizableDataTilePanel").gameObject;
            clubDataPanel = page.transform.Find("Panel-Background/ClubViewDataPanel").gameObject;
            ExtensionMethods.HandleNullChecks(_topLeftTilesPanel, _bottomRightTilesPanel, bottomTilesPanel, clubDataPanel);


            topDataTilePanels = new List<DataTileComponent>();
            bottomDataTilePanels = new List<DataTileComponent>();
            _clubViewPanels = new List<ClubPanelBase>();
            dataTileView = page.GetComponent<DataTileView>();

            for (int i = 0; i < _topLeftTilesPanel.transform.childCount; i++)
            {
                topDataTilePanels.Add(_topLeftTilesPanel.transform.GetChild(i).GetComponent<DataTileComponent>());
            }

            // Bottom-right children are appended to the same list after the top-left ones, so the
            // indices run on across both panels.
            for (int i = 0; i < _bottomRightTilesPanel.transform.childCount; i++)
            {
                topDataTilePanels.Add(_bottomRightTilesPanel.transform.GetChild(i).GetComponent<DataTileComponent>());
            }

            for (int i = 0; i < bottomTilesPanel.transform.childCount; i++)
            {
                bottomDataTilePanels.Add(bottomTilesPanel.transform.GetChild(i).GetComponent<DataTileComponent>());
            }

            // Skips the first two children and takes the next four, so clubDataPanel needs at
            // least six children; view index 0 maps to child 2.
            for (int i = 0; i < 4; i++)
            {
                _clubViewPanels.Add(clubDataPanel.transform.GetChild(i + 2).GetComponent<ClubPanelBase>());
            }

            //Events
            EventManager.Instance.GetEvent<OnSecondDisplayDataTileToggleChanged>().simpleEvent += HandleSecondDisplayDataTileToggleChanged;
            EventManager.Instance.GetEvent<OnSecondDisplayClubToggleChanged>().intEvent += HandleClubViewToggleChanged;
            // The open and close events are bound directly to Show and Hide.
            EventManager.Instance.GetEvent<OnOpenSecondScreenAdditionalInformation>().simpleEvent += Show;
            EventManager.Instance.GetEvent<OnCloseSecondScreenAdditionalInformation>().simpleEvent += Hide;
            EventManager.Instance.GetEvent<OnRemoveSecondDisplayParameter>().intEvent += OnHandleRemoveSecondDisplayParametr;
        }

        public override void Dispose()
        {
            base.Dispose();


            // Each removal matches one subscription in Initialize; a handler left attached would
            // keep running after the page is disposed.
            EventManager.Instance.GetEvent<OnSecondDisplayDataTileToggleChanged>().simpleEvent -= HandleSecondDisplayDataTileToggleChanged;
            EventManager.Instance.GetEvent<OnSecondDisplayClubToggleChanged>().intEvent -= HandleClubViewToggleChanged;
            EventManager.Instance.GetEvent<OnOpenSecondScreenAdditionalInformation>().simpleEvent -= Show;
            EventManager.Instance.GetEvent<OnCloseSecondScreenAdditionalInformation>().simpleEvent -= Hide;
            EventManager.Instance.GetEvent<OnRemoveSecondDisplayParameter>().intEvent -= OnHandleRemoveSecondDisplayParametr;
        }

        private void ShowHide(bool isOn)
        {
            if (isOn)
            {
                Hide();
                return;
            }
            Show();
        }

        public override void SetActive(bool state)
        {
            // Before the page becomes visible, the tiles and the selected club view are rebuilt
            // from current settings and every club panel's data is cleared; deactivating only
            // hides the GameObject.
            if (state)
            {
                HandleSecondDisplayDataTileToggleChanged();
                HandleClubViewToggleChanged(settingsDataModel.secondDisplayClubViewTypeSelected);

                for (int i = 0; i < _clubViewPanels.Count; i++)
                {
                    _clubViewPanels[i].ClearData();
                }
            }
            page.SetActive(state);
        }

        private void OnClickSettingsHandler()
        {
            _uiManager.ShowPopup<SecondScreenOptionsPage>();
        }

        private bool _isOnSecondTile;
        private void HandleSecondDisplayDataTileToggleChanged()
        {
            // Panel visibility comes straight from the settings flags; the tiles inside are still
            // configured below even when their panel is hidden.
            bottomTilesPanel.SetActive(settingsDataModel.secondDisplayEnableMultimonitorTiles);
            clubDataPanel.SetActive(settingsDataModel.secondDisplayClubView);

            // A true carry-or-total flag picks the carry variant (Carry, or Offline for the
            // offline tile); false picks TotalDistance or TotalOffline.
            topDataTilePanels[0].SetMyParameter(settingsDataModel.secondDisplayDistanceCarryOrTotal ? ShotParameter.Carry : ShotParameter.TotalDistance);
            topDataTilePanels[0].gameObject.SetActive(settingsDataModel.secondDisplayDistance);
            topDataTilePanels[1].SetMyParameter(settingsDataModel.secondDisplayOfflineCarryOrTotal ? ShotParameter.Offline : ShotParameter.TotalOffline);
            topDataTilePanels[1].gameObject.SetActive(settingsDataModel.secondDisplayOffline);
            topDataTilePanels[2].SetMyParameter(ShotParameter.Curve);
            topDataTilePanels[2].gameObject.SetActive(settingsDataModel.secondDisplayCurve);

            // Tiles 3 to 5 get fixed parameters, and their visibility is not changed here.
            topDataTilePanels[3].SetMyParameter(ShotParameter.HitTargetDistance);
            topDataTilePanels[4].SetMyParameter(ShotParameter.GreensInReg);
            topDataTilePanels[5].SetMyParameter(ShotParameter.DistanceToTarget);

            // The bottom tiles follow the configured count: a null or empty list hides both, one
            // entry shows only tile 0, and two or more show both tiles with entries 0 and 1.
            if (dataTileConfig.parameters == null || dataTileConfig.parameters.Count == 0)
            {
                bottomDataTilePanels[0].gameObject.SetActive(false);
                bottomDataTilePanels[1].gameObject.SetActive(false);
            }
            else if (dataTileConfig.parameters.Count == 1)
            {
                bottomDataTilePanels[0].gameObject.SetActive(true);
                bottomDataTilePanels[1].gameObject.SetActive(false);
                bottomDataTilePanels[0].SetMyParameter(dataTileConfig.parameters[0]);
            }
            else
            {
                bottomDataTilePanels[0].gameObject.SetActive(true);
                bottomDataTilePanels[1].gameObject.SetActive(true);

                ShotParameter firstShotParameter, secondShotParameter;

                if (_isOnSecondTile)
                {
                    firstShotParameter = dataTileConfig.parameters[0];
                    secondShotParameter = dataTileConfig.parameters[1];
                    bottomDataTilePanels[0].SetMyParameter(firstShotParameter);
                    bottomDataTilePanels[1].SetMyParameter(secondShotParameter);
                }
                else
                {
                    firstShotParameter = dataTileConfig.parameters[1];
                    secondShotParameter = dataTileConfig.parameters[0];
                    bottomDataTilePanels[0].SetMyParameter(secondShotParameter);
                    bottomDataTilePanels[1].SetMyParameter(firstShotParameter);
                }
                _isOnSecondTile = !_isOnSecondTile;

            }
            // Runs after all parameters have been assigned, so the view updates against the new
            // setup.
            dataTileView.UpdateData();

        }

        /// <summary>
        /// Shows only the panel whose position equals viewIndex; an index outside 0 to 3, such as
        /// -1, hides all four.
        /// </summary>
        private void HandleClubViewToggleChanged(int viewIndex)
        {
            for (int i = 0; i < _clubViewPanels.Count; i++)
            {
                _clubViewPanels[i].gameObject.SetActive(i == viewIndex);
            }
        }

        /// <summary>
        /// The event carries the parameter as an int, which is cast to ShotParameter. The model is
        /// written only when an entry was actually removed, but the tiles are refreshed either way.
        /// </summary>
        private void OnHandleRemoveSecondDisplayParametr(int param)
        {
            if (dataTileConfig.parameters.Contains((ShotParameter)param))
            {
                dataTileConfig.parameters.Remove((ShotParameter)param);
                ServiceLocator.Instance.SaveLibrary.WriteJson(dataTileConfigDataModel);
            }
            HandleSecondDisplayDataTileToggleChanged();
        }

        /// <summary>
        /// Keeps at most two parameters. A duplicate, or a list already holding three, is ignored.
        /// When two are present, the last is removed first to make room; Contains rules out
        /// duplicates, so Remove hits that last entry. Example: [Carry, Curve] plus Offline gives
        /// [Carry, Offline].
        /// </summary>
        private void OnHandleAddSecondDisplayParametr(int param)
        {
            if (!dataTileConfig.parameters.Contains((ShotParameter)param) && dataTileConfig.parameters.Count < 3)
            {
                if (dataTileConfig.parameters.Count == 2)
                {
                    dataTileConfig.parameters.Remove(dataTileConfig.parameters.LastOrDefault());
                }

                dataTileConfig.parameters.Add((ShotParameter)param);
                ServiceLocator.Instance.SaveLibrary.WriteJson(dataTileConfigDataModel);
            }
            HandleSecondDisplayDataTileToggleChanged();
        }

        /// <summary>
        /// Creates an empty list when the config has none, so callers get 0 and the config holds a
        /// list afterwards.
        /// </summary>
        public int GetCountOfActiveParameters()
        {
            if(dataTileConfig.parameters == null)
            {
                dataTileConfig.parameters = new List<ShotParameter>();
            }

            return dataTileConfig.parameters.Count;
        }
    }
}
