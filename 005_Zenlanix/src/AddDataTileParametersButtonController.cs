/*
 * Holds serialized references to a parameter button, a splitter, a lower panel and the tile
 * settings buttons, and receives a UI manager and a save library through Zenject method injection.
 * When OnAddParameterClick runs, it opens a data tile options page through that UI manager.
 */
using UnityEngine;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.UiManagment;
using Zenlanix.UiManagment.Pages;
using Zenject;
using Zenlanix.Saving;
using UnityEngine.UI;

public class AddDataTileParametersButtonController : MonoBehaviour
{
    [SerializeField] private Button _addParameterButton;
    [SerializeField] private CanvasGroup _splitter;
    [SerializeField] private GameObject _lowerPanel;
    [SerializeField] private GameObject _dataTileSettingsButtons;
    private DataTileConfigDataModel _dataTileConfigDataModel;
    private DataTileConfig _dataTileConfig;
    private IUiManager _uiManager;
    private SaveLibrary _saveLibrary;

    /// <summary>
    /// Zenject calls this injection method to supply both dependencies; OnAddParameterClick relies
    /// on _uiManager being set here.
    /// </summary>
    [Inject]
    private void Constructor(IUiManager uiManager, SaveLibrary saveLibrary)
    {
        _uiManager = uiManager;
        _saveLibrary = saveLibrary;
    }

    private void OnValidate()
    {
        // This editor-time hook runs when serialized values change and hands the check of
        // unassigned serialized references to the CheckForSerializeFieldNulls extension.
        this.CheckForSerializeFieldNulls();
    }

    private void Awake()
    {
    }

    private void OnEnable()
    {
    }

    private void HandleParametersChangedEvent()
    {
        // The argument is true when the config holds at least one parameter: a Count of 3 gives
        // true and a Count of 0 gives false.
        SwapTilesAndButtons(_dataTileConfig.parameters.Count > 0);
    }

    private void SwapTilesAndButtons(bool isTiles)
    {
    }

    private void OnAddParameterClick()
    {
        // Creating the page and showing it are separate steps, so the new page is activated right
        // after the UI manager creates it.
        DataTileOptionsPage dataTileOptionsPage = _uiManager.CreatePage<DataTileOptionsPage>();
        dataTileOptionsPage.SetActive(true);
    }
}
