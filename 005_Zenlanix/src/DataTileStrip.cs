/*
 * Displays a strip of data tiles that mirrors the parameter list in a saved tile configuration,
 * reusing child tiles and creating more through the injected factory. Zenject injection resolves
 * the factory and subscribes to the "DefaultLayout" layout, whose drag component then drives panel
 * fades through its begin and end show/hide streams. Awake initializes tiles and subscribes to
 * parameter-change and lower-panel events, which OnDestroy removes; Start then applies the saved
 * configuration. ReceiveDataSelection reads _layoutDragComponent, so it must be set, from the
 * inspector or the layout stream, before tiles are applied.
 */
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using Zenlanix;
using Zenlanix.Components;
using Zenlanix.EventSystem;
using Zenlanix.Events;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.UnitDisplay;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class DataTileStrip : DataTileView
{
    [SerializeField] private string dataTileSaveDataModelGuid;
    [SerializeField] private GameObject dataTileObject;
    [SerializeField] private RectTransform dataTileParent;
    [SerializeField] CanvasGroup[] _objectsToHide;
    [SerializeField] private GameObject _settingsButton;

    [SerializeField] private LayoutDragComponent _layoutDragComponent;
    private CanvasGroup _panelCanvasGroup;
    
    /// <summary>
    /// Alpha values for the hidden objects: fully opaque or fully transparent.
    /// </summary>
    const int EnabledPanel = 1;
    const int DisabledPanel = 0;

    private DataTilesFactory _dataTilesFactory;
    
    private Components.Layout.Coordinators.LayoutDragComponentCoordinator _layoutDragComponentCoordinator;
    
    [Zenject.Inject]
    private void Constructor(DataTilesFactory dataTilesFactory, Components.Layout.Coordinators.LayoutDragComponentCoordinator layoutDragComponentCoordinator)
    {
        _dataTilesFactory = dataTilesFactory;
        _layoutDragComponentCoordinator = layoutDragComponentCoordinator;
        
        // AddTo(this) disposes the subscription when this component's GameObject is destroyed.
        _layoutDragComponentCoordinator.GetLayout("DefaultLayout").Subscribe(OnLayoutDragComponentReceived).AddTo(this);
    }
    
    private void OnLayoutDragComponentReceived(LayoutDragComponent layoutDragComponent)
    {
        _layoutDragComponent = layoutDragComponent;
        
        // Subscribe to show/hide events.
        layoutDragComponent.OnBeginShowHideTiles.Subscribe(OnBeginShowHideTiles).AddTo(this);
        layoutDragComponent.OnEndShowHideTiles.Subscribe(OnEndShowHideTiles).AddTo(this);
    }

    private void OnValidate()
    {
        _objectsToHide.HandleNullChecksArray();
        new UnityEngine.Object[] { dataTileObject, dataTileParent }.HandleNullChecks();
    }

    private void Awake()
    {
        _panelCanvasGroup = GetComponent<CanvasGroup>();
        new UnityEngine.Object[] { dataTileObject, dataTileParent, _panelCanvasGroup }.HandleNullChecks();
        UnityEngine.Object[] objectsToCheck = _objectsToHide;
        objectsToCheck.HandleNullChecks();
        InitializeTiles();
        // Subscribed here and removed in OnDestroy, so the event manager stops calling into this
        // strip once it is destroyed.
        EventManager.Instance.GetEvent<OnDataTileParametersChangedEvent>().simpleEvent += HandleParametersChangedEvent;
        EventManager.Instance.GetEvent<SetLowerPanelTilesEvent>().objectEvent += SetPerformanceFittingAverageData;
    }

    private void OnDestroy()
    {
        EventManager.Instance.GetEvent<OnDataTileParametersChangedEvent>().simpleEvent -= HandleParametersChangedEvent;
        EventManager.Instance.GetEvent<SetLowerPanelTilesEvent>().objectEvent -= SetPerformanceFittingAverageData;
    }

    private void Start()
    {
        // Applies the saved configuration after Awake has set up the panel; moving to the last
        // sibling draws the strip above its siblings.
        HandleParametersChangedEvent();
        transform.SetAsLastSibling();
    }


    protected override void OnEnable()
    {
        base.OnEnable();
        // Outside the signature fit state the hidden objects become opaque and the panel is shown;
        // inside it they turn transparent and the panel is left as it is.
        HideOnPerformanceFitting(!ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>());
    }

    /// <summary>
    /// Reports parameters of tiles active in the hierarchy, so tiles deactivated for lacking a
    /// parameter are left out; the list is empty if the strip itself is inactive.
    /// </summary>
    public override List<ShotParameter> SendDataSelection()
    {
        List<ShotParameter> shotParameters = new List<ShotParameter>();
        foreach (DataTileComponent tile in dataTiles)
        {
            if (tile.gameObject.activeInHierarchy)
            {
                shotParameters.Add(tile.MyParameter());
            }
        }

        return shotParameters;
    }

    public void HandleParametersChangedEvent()
    {
        // Reads the tile configuration from the save model with the serialized GUID and applies
        // its parameter list.
        DataTileConfig config = (ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(dataTileSaveDataModelGuid) as DataTileConfigDataModel).GetConfig("") as DataTileConfig;
        ReceiveDataSelection(config.parameters);
    }
    
    public override void ReceiveDataSelection(List<ShotParameter> parameters)
    {
        // GetComponentsInChildren without includeInactive collects only active tiles, so the pool
        // starts from the tiles currently shown; the factory then tops it up to one tile per
        // parameter. Example: 3 parameters and 2 active tiles create one new tile; 2 parameters
        // and 4 tiles deactivate the last two.
        dataTiles = dataTileParent.GetComponentsInChildren<DataTileComponent>().ToList();
        while (dataTiles.Count < parameters.Count)
        {
            var tile = _dataTilesFactory.Create(dataTileObject, dataTileParent);
            dataTiles.Add(tile);
        }
        
        for (int i = 0; i < dataTiles.Count; i++)
        {
            var tile = dataTiles[i];

            if (i < parameters.Count)
            {
                var parameter = parameters[i];
                tile.gameObject.SetActive(true);
                // Only z is reset to 0; the tile keeps its x and y.
                tile.transform.localPosition = new Vector3(tile.transform.localPosition.x, tile.transform.localPosition.y, 0f);
                if (tile.TryGetComponent<RectTransform>(out var tileRect) && tile.TryGetComponent<LayoutElement>(out var tileLayoutElements))
                {
                    // The whole panel follows the layout's TilesHidden state; the tile is then
                    // sized to its LayoutElement's preferred width and height.
                    if (_layoutDragComponent.TilesHidden)
                    {
                        HideTiles();
                    }
                    else
                    {
                        ShowTiles();
                    }
                    tileRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, tileLayoutElements.preferredWidth);
                    tileRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tileLayoutElements.preferredHeight);
                }
                
                tile.SetMyParameter(parameter);
            }
            else
            { 
                tile.gameObject.SetActive(false); 
            }
        }
        // Refreshes tile values with the last shot and raises the colour theme change once the
        // tiles are rebuilt.
        SetDataTileValues(_lastShot);
        ServiceLocator.Instance.ColorChangeController.OnChangeColorTheme.Invoke();
    }

    public void OnViewOptionsButtonsHandler()
    {
        EventManager.Instance.Invoke<OnOpenViewOptionsEvent>();
    }

    private void SetPerformanceFittingAverageData(object shot)
    {
        // Objects that are not a PerformanceShot arrive as null through the as cast.
        ProcessProjectileData(shot as PerformanceShot);
    }

    /// <summary>
    /// Sets the alpha of every listed group; only the true case shows the panel, and false never
    /// hides it.
    /// </summary>
    private void HideOnPerformanceFitting(bool isActive)
    {
        for (int canvasGroup = 0; canvasGroup < _objectsToHide.Length; canvasGroup++)
        {
            _objectsToHide[canvasGroup].alpha = isActive ? EnabledPanel : DisabledPanel;
        }

        if (isActive)
        {
            ShowTiles();
        }
    }

    /// <summary>
    /// Ignores its argument and always shows the panel.
    /// </summary>
    private void UpdatePanelValue(bool obj)
    {
        ShowTiles();
    }

    private void ShowTiles()
    {
        // _panelCanvasGroup is assigned in Awake; before that, both show and hide do nothing.
        if (_panelCanvasGroup == null)
        {
            return;
        }
        _panelCanvasGroup.ShowAndActivate();
    }

    private void HideTiles()
    {
        if (_panelCanvasGroup == null)
        {
            return;
        }
        _panelCanvasGroup.HideAndDeactivate();
    }

    private void OnBeginShowHideTiles(bool isShowing)
    {
        // Unity's bool conversion also treats a destroyed canvas group as missing.
        if (!_panelCanvasGroup)
        {
            return;
        }

        // Showing starts 0.3 s later and fades in over 0.3 s; hiding fades out over 0.3 s right
        // away.
        if (isShowing)
        {
            // Wait for the detail view to fade out.
            Observable
               .Timer(TimeSpan.FromSeconds(0.3f))
               .Subscribe(x =>
                {
                    _panelCanvasGroup.FadeInAndEnable(0.3f);
                });
        }
        else
        {
            _panelCanvasGroup.FadeOutAndDisable(0.3f);
        }
    }

    private void OnEndShowHideTiles(bool isShowing)
    {
        // Only the end of a hide acts: HideTiles leaves the panel hidden and deactivated after the
        // fade, while the end of a show changes nothing.
        if (isShowing)
        {
            return;
        }

        HideTiles();
    }
}
