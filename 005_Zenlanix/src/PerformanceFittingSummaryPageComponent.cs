/*
 * Runs a summary page that shows either an overview panel of gauge tiles or a detailed panel. Tile
 * buttons, pagination toggles and the previous and next buttons all go through OnSelectTile, which
 * switches to the detailed panel, broadcasts the index through the EventManager, marks the
 * matching toggle and stores the index that previous and next step from. The zoom-out button
 * returns to the overview. Awake reads the injected UI manager to find the shared header, so
 * Constructor must run first; OnEnable then sets that header up for the analysis dropdown.
 */
using System.Collections.Generic;
using System.Linq;
using Data.PerformanceFitting;
using DataSystem;
using Zenlanix.BallStatus;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.PerformanceFitting;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class PerformanceFittingSummaryPageComponent : HeaderDisplayerComponent, IPageComponent
{
    [SerializeField] private Button[] _tileButtons;
    [SerializeField] private Toggle[] _paginationToggles;

    [SerializeField] private Button _zoomOutButton;
    [SerializeField] private Button _previousButton;
    [SerializeField] private Button _nextButton;

    [SerializeField] private GameObject _detailedPanel;
    [SerializeField] private GameObject _gaugePanel;

    [SerializeField] private GaugeDataTile[] _detailedGaugeTiles;
    [SerializeField] private GaugeDataTile[] _gaugeTiles;

    [SerializeField] private Transform _contentContainer;


    private int _paginationIndex;

    private IUiManager _uiManager;


    [Inject]

    private void Constructor(
        IUiManager uiManager
    )
    {
        _uiManager = uiManager;
    }
    private void Awake()
    {
        _universalHeaderComponent = _uiManager.GetElement<UniversalHeaderPage>().GetPageComponent<UniversalHeaderComponent>();
        for (int i = 0; i < _tileButtons.Length; i++)
        {
            // Copies the loop variable so each listener captures its own index rather than the
            // final value of i.
            int index = i;
            _tileButtons[i].onClick.AddListener(() => OnSelectTile(index));
        }

        for (int i = 0; i < _paginationToggles.Length; i++)
        {
            int index = i;
            // Any value change, including a toggle turning off, selects that tile; since
            // OnSelectTile indexes the toggles with the tile index, there must be at least as many
            // toggles as tile buttons.
            _paginationToggles[i].onValueChanged.AddListener((bool isSelected) => OnSelectTile(index));
        }

        //ANCHOR Nulls
        ExtensionMethods.HandleNullChecks(_zoomOutButton, _previousButton, _nextButton, _detailedPanel, _gaugePanel, _contentContainer);
        ExtensionMethods.HandleNullChecks(_tileButtons);
        ExtensionMethods.HandleNullChecks(_paginationToggles);
        ExtensionMethods.HandleNullChecks(_gaugeTiles);


        _previousButton.onClick.AddListener(OnClickPreviousButtonHandler);
        _nextButton.onClick.AddListener(OnClickNextButtonHandler);
        _zoomOutButton.onClick.AddListener(OnClickZoomOutButtonHandler);
    }

    private void OnClickPreviousButtonHandler()
    {
        // The new tile is selected and broadcast before the previous-tile event is raised.
        SetSelectedToggle(false);
        EventManager.Instance.Invoke<SetPreviousGaugeTileOnSummary>();
    }

    private void OnClickNextButtonHandler()
    {
        SetSelectedToggle(true);
        EventManager.Instance.Invoke<SetNextGaugeTileOnSummary>();
    }

    private void OnClickZoomOutButtonHandler()
    {
        _detailedPanel.SetActive(false);
        _gaugePanel.SetActive(true);
    }

    private void OnSelectTile(int tileIndex)
    {
        _detailedPanel.SetActive(true);
        _gaugePanel.SetActive(false);
        EventManager.Instance.InvokeInt<SelectGaugeTileOnSummary>(tileIndex);
        // Setting the toggle without notify keeps its onValueChanged listener from calling
        // OnSelectTile again.
        _paginationToggles[tileIndex].SetIsOnWithoutNotify(true);
        _paginationIndex = tileIndex;
    }

    private void SetSelectedToggle(bool isNext)
    {
        // Wraps at both ends: with 4 toggles, next from 3 gives 0 and previous from 0 gives 3.
        int id = _paginationIndex;

        if (isNext)
        {
            id++;

            if (id >= _paginationToggles.Length)
            {
                id = 0;
            }
        }
        else
        {
            id--;

            if (id < 0)
            {
                id = _paginationToggles.Length - 1;
            }
        }

        OnSelectTile(id);
    }

    private void OnEnable()
    {
        SetupHeaderForPage();
    }
    protected override void SetupHeaderForPage()
    {
        _dropdownType = DropDownPanel.DropdownType.Analysis;
        _headerType = UniversalHeaderComponent.HeaderLayoutType.Default;
        HandlePageDisplay();
    }

    public GaugeDataTile[] GetDetailedViewPanel()
    {
        return _detailedGaugeTiles;
    }

    public List<GaugeDataTile> GetOverviewTilePanels()
    {
        // ToList returns a new list each call, so changes to it do not alter the serialized array.
        return _gaugeTiles.ToList();
    }

    public Transform GetContentContainer()
    {
        return _contentContainer;
    }

    public GameObject GetPage()
    {
        return this.gameObject;
    }
}
