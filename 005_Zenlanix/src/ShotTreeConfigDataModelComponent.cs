/*
 * Drives a grid of data tiles, one per shot parameter, that show values of the active shot and let
 * the user choose which parameter the saved model stores as AvgParameter. Awake collects every
 * DataTileComponent under the serialized grids and gives each a placeholder text and a toggle
 * listener. It then selects the tile matching the saved AvgParameter and subscribes to the
 * session's active-shot stream. Each active-shot event rewrites every tile's value, unit and name,
 * or resets them to a dash when there is no shot. Turning a tile's toggle on records and saves its
 * parameter.
 */
using Sentry.Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using DataSystem;
using Zenlanix.Repositories;
using Zenlanix.Saving;
using Zenlanix.Saving.Components;
using Zenlanix.Tools.ShotTree.Models;
using Zenlanix.UnitDisplay;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Data model component for controlling views related to the Shot Tree
/// </summary>
public class ShotTreeConfigDataModelComponent : SaveDataModelComponent
{
    [SerializeField]
    private GameObject[] toggleGrids;
    
    /// <summary>
    /// The relevant data model
    /// </summary>
    private ShotTreeConfigDataModel shotTreeConfigDataModel;
    /// <summary>
    /// Filled once in InitializeToggles, in the order of the grids array and then child order
    /// within each grid.
    /// </summary>
    private readonly List<DataTileComponent> parameterToggles = new List<DataTileComponent>();
    private DataSystemFacade _dataSystemFacade;
    private IGenericSessionDataSource _sessionDataSource;

    /// <summary>
    /// Zenject injection; Awake subscribes through _sessionDataSource, so it relies on this having
    /// run first.
    /// </summary>
    [Inject]
    private void Constructor(DataSystemFacade dataSystemFacade, IGenericSessionDataSource sessionDataSource)
    {
        _dataSystemFacade = dataSystemFacade;
        _sessionDataSource = sessionDataSource;
    }

    /// <summary>
    /// Initialize on Monobehavior Awake
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        if (toggleGrids == null)
        {
            throw new NullReferenceException($"{nameof(toggleGrids)} was null on Awake!");
        }
        // Tiles must be collected before InitializeModel searches them for the saved AvgParameter.
        InitializeToggles();

        InitializeModel();
        
        _sessionDataSource.OnShotSetAsActiveObservable
            .Subscribe(OnShotSelectedDataUpdate)
            .AddTo(this);
    }

    /// <summary>
    /// Calls DisableTile on every collected tile, including tileToEnable, then enables only that
    /// one.
    /// </summary>
    public void DisableAllTiles(DataTileComponent tileToEnable)
    {
        foreach(var toggle in parameterToggles)
        {
            toggle.DisableTile();
        }
        tileToEnable.EnableTile();
    }

    private void InitializeModel()
    {
        try
        {
            shotTreeConfigDataModel = saveDataModel as ShotTreeConfigDataModel;
            // Finds the first tile whose parameter equals the saved one, and if none matches
            // nothing is selected. A null model throws inside the try and is only logged.
            var toggleForAverage = parameterToggles.Find(p => p.MyParameter() == shotTreeConfigDataModel.AvgParameter);
            if (toggleForAverage)
            {
                // When the toggle was off, setting isOn raises the listener added in
                // InitializeToggles, so SelectParameter also runs and writes the same parameter to
                // JSON.
                toggleForAverage.GetComponent<Toggle>().isOn = true;
                toggleForAverage.SetToggleUIState(true);
            }
        }
        catch (Exception e)
        {
            Zenlanix.Tools.Logger.LogError(e);
        }
    }

    /// <summary>
    /// Initialize the grid of toggles
    /// </summary>
    private void InitializeToggles()
    {
        foreach (var grid in toggleGrids)
        {
            grid.GetComponentsInChildren<DataTileComponent>().ToList()
                .ForEach(x => parameterToggles.Add(x));
        }

        foreach (DataTileComponent tile in parameterToggles)
        {
            ShotParameter parameter = tile.MyParameter();
            DisplayInfo display = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(parameter);
            string language = ServiceLocator.Instance.LangugageDataModel.SelectedLanguage;
            // Dash placeholder until a shot arrives.
            tile.SetDataTileText("-", display.Unit, display.Name, language);
            tile.GetComponent<Toggle>().onValueChanged.AddListener((on) =>
            {
                SelectParameter(tile, on);
            });
        }

    }
    
    private void OnShotSelectedDataUpdate(BehaviorSubject<ShotViewModel> shotViewModel)
    {
        _ = ServiceLocator.Instance;
        // Unwraps the subject's current ShotViewModel, then its PerformanceShot; a null shot takes
        // the placeholder branch below.
        PerformanceShot performanceShot = shotViewModel.Value.Value;
        DataTileComponent toggle = null;
        var parameter = ShotParameter.None;
        var language = string.Empty;
        
        for (var i = 0; i < parameterToggles.Count; i++)
        {
            toggle = parameterToggles[i];
            parameter = toggle.MyParameter();
            language = ServiceLocator.Instance.LangugageDataModel.SelectedLanguage;

            if (performanceShot is null)
            {
                var displayInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(parameter);
                toggle.SetDataTileText("-", displayInfo.Unit, displayInfo.Name, language);
            } 
            else
            {
                var dataInfo = ServiceLocator.Instance.ViewDataFactory.GetDataInfoFromShot(performanceShot, parameter);
                toggle.SetDataTileText(dataInfo.DisplayValue(), dataInfo.GetUnit(), dataInfo.GetName(), language);
            }
        }
    }

    /// <summary>
    /// Save change to selected parameter
    /// </summary>
    /// <param name="tile">Parameter toggled</param>
    private void SelectParameter(DataTileComponent tile, bool on)
    {
        // Only the on transition saves. Switching off just updates the tile state, so AvgParameter
        // keeps its last value.
        if (on)
        {
            tile.SetState(true);
            shotTreeConfigDataModel.AvgParameter = tile.MyParameter();
            ServiceLocator.Instance.SaveLibrary.WriteJson(shotTreeConfigDataModel);
        }
        else
        {
            tile.SetState(false);
        }
    }
}
