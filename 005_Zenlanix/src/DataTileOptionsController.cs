/*
 * Manages a selectable set of data tiles gathered from the child objects of the configured
 * containers, each wired through its Toggle to SelectTile. Initialization runs once, from either
 * Awake or InitData, guarded by isInited. Selection is capped by maximumSelections and drops the
 * oldest choice when full. ReceiveDataSelection replaces the selection from a parameter list and
 * SendDataSelection reads it back; both update selectedShotParameter, which GetSelectedParameter
 * returns.
 */
using Zenlanix;
using Zenlanix.EventSystem;
using Zenlanix.Saving;
using Zenlanix.Saving.Components;
using Zenlanix.UnitDisplay;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class DataTileOptionsController : DataTileView
{
    [SerializeField] private List<GameObject> tileContainers;

    [SerializeField] protected ShotParameterConfigDataModelComponent shotParameterConfigDataModel;

    [SerializeField] private ShotParameter selectedShotParameter;

    private List<DataTileComponent> SelectedTiles;
    private int maximumSelections = 1;
    private bool isInited;


    private void Awake()
    {
        if (!isInited)
        {
            InitializeDataTileComponentsFromTransform();
            SelectedTiles = new List<DataTileComponent>();
            base.Awake();
            isInited = true;
        }
    }

    /// <summary>
    /// Lets callers initialize before Unity calls Awake, for example on an inactive object; the
    /// shared isInited flag makes whichever runs second do nothing.
    /// </summary>
    public void InitData()
    {
        if (!isInited)
        {
            InitializeDataTileComponentsFromTransform();
            SelectedTiles = new List<DataTileComponent>();
            base.Awake();
            isInited = true;
        }
    }

    /// <summary>
    /// Every direct child of each container must carry both a DataTileComponent and a Toggle;
    /// toggling a child forwards its new value to SelectTile.
    /// </summary>
    private void InitializeDataTileComponentsFromTransform()
    {
        foreach (var tileContainer in tileContainers)
        {
            foreach (Transform tile in tileContainer.transform)
            {
                var tileComponent = tile.GetComponent<DataTileComponent>();
                var parameter = tileComponent.MyParameter();
                var displayInfo = ServiceLocator.Instance.ViewDataFactory.GetDisplayInfo(parameter);
                this.dataTiles.Add(tileComponent);
                tile.GetComponent<Toggle>().onValueChanged.AddListener(
                    on => this.SelectTile(tileComponent, on));
            }
        }
    }

    public List<DataTileComponent> GetTiles()
    {
        return this.dataTiles;
    }

    /// <summary>
    /// Changes the cap and switches every tile off; entries already in SelectedTiles stay in the
    /// list.
    /// </summary>
    public void SetMaxSelection(int max)
    {
        this.maximumSelections = max;
        foreach (var tile in this.dataTiles)
        {
            tile.SetState(false);
        }
    }

    public void SelectTile(DataTileComponent tile, bool add)
    {
        if (add)
        {
            if (!SelectedTiles.Contains(tile))
            {
                // When full, the oldest selection (index 0) is dropped first. Example: with a cap
                // of 2 and [A, B] selected, selecting C turns A off and leaves [B, C].
                if (SelectedTiles.Count >= maximumSelections)
                {
                    var oldTile = SelectedTiles[0];
                    oldTile.SetState(false);
                    SelectedTiles.Remove(oldTile);
                }

                SelectedTiles.Add(tile);
                tile.SetState(true);
            }
        }
        else
        {
            SelectedTiles.Remove(tile);
            tile.SetState(false);
        }
    }

    /// <summary>
    /// Returns parameters of selected tiles that are Activated, in selection order;
    /// selectedShotParameter ends as the last of these, or stays unchanged when none qualify.
    /// </summary>
    public override List<ShotParameter> SendDataSelection()
    {
        List<ShotParameter> selections = new List<ShotParameter>();
        foreach (var tile in SelectedTiles)
        {
            if (tile.Activated)
            {
                selections.Add(tile.MyParameter());
                selectedShotParameter = tile.MyParameter();
            }
        }

        return selections;
    }
    
    public void SendDataSelectionToReceiver()
    {
        SendDataSelection();
    }

    /// <summary>
    /// Turns every tile off, then selects each tile whose parameter is listed, in dataTiles order
    /// and without applying maximumSelections.
    /// </summary>
    public override void ReceiveDataSelection(List<ShotParameter> parameters)
    {
        foreach (DataTileComponent dataTile in dataTiles)
        {
            dataTile.SetState(false);
        }
        SelectedTiles.Clear();
        foreach (DataTileComponent dataTile in dataTiles)
        {
            if (parameters.Contains(dataTile.MyParameter()))
            {
                selectedShotParameter = dataTile.MyParameter();
                SelectedTiles.Add(dataTile);
                dataTile.SetState(true);
            }
        }
    }


    /// <summary>
    /// The receiver must be a GameObject; one without a ShotDataDisplay is ignored and the previous
    /// receiver is kept.
    /// </summary>
    public void SetReceiver(object receiver)
    {
        if (((GameObject)receiver).GetComponent<ShotDataDisplay>() == null)
        {
            return;
        }

        _dataReceiver = receiver;
    }

    public ShotParameter GetSelectedParameter()
    {
        return selectedShotParameter;
    }
}
