/*
 * Lets a data tile in the tag menu be dragged to reorder it, building on DragComponent. When
 * draggable, Start loads the tile config for the main screen or the second screen from the save
 * library. While dragging, the blocker panel is shown, the handles are recolored and a ghost
 * follows the pointer. When the drag ends, the tile order is read from the container's children,
 * saved back into the config, written to disk, and OnTagDragEnd is raised. The other pointer
 * events only clear the selection. A tile that is not draggable skips the base setup and ignores
 * drag and click events.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Zenlanix.UnitDisplay;
using System.Linq;
using Zenlanix.Saving;
using Zenlanix.EventSystem;


public class TagMenuDragComponent : DragComponent,
                                    IPointerClickHandler,
                                    IPointerUpHandler
{
    [SerializeField] private bool isSecondScreen;
    [SerializeField] private bool draggable = true;

    [SerializeField] private Toggle tileToggle;
    [SerializeField] private GameObject selectedTileBlockerPanel;

    [SerializeField] private Image[] dragHandles;
    [SerializeField] private Color[] dragColors;
    [SerializeField] private RectTransform ghostObject;

    private TagMenuDragComponent tagMenuDragComponent;

    private DataTileConfigDataModel tileConfigDataModel;
    private DataTileConfig tileConfig;

    private const string SecondScreenName = "SecondScreen";


    /// <summary>
    /// The selection is cleared before the draggable check, so even fixed tiles start without the
    /// blocker panel.
    /// </summary>
    protected override void Start()
    {
        tagMenuDragComponent = this;
        SelectTile(false);

        if (draggable == false)
        {
            return;
        }

        base.Start();

        tileConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig)
                              as DataTileConfigDataModel;

        if (tileConfigDataModel == null)
        {
            // The "as" cast yields null when the save model is missing or of another type, and
            // both cases stop here.
            throw new System.Exception("TileConfigDataModel is null!");
        }

        // Each screen edits its own stored config. The second screen's config is stored under
        // SecondScreenName.
        if (isSecondScreen == false)
        {
            tileConfig = tileConfigDataModel.GetConfig("") as DataTileConfig;
            return;
        }

        tileConfig = tileConfigDataModel.GetConfig(SecondScreenName) as DataTileConfig;
    }

    public void SetMode(bool isOn)
    {
    }

    public override void OnDrag(PointerEventData data)
    {
        if (draggable == false)
        {
            return;
        }

        // The Toggle is disabled for the whole drag and re-enabled in OnEndDrag, so it does not
        // respond while the tile is moving.
        GetComponent<Toggle>().enabled = false;

        if (selectedTileBlockerPanel.activeSelf == false)
        {
            SelectTile(true);
        }

        // Runs on every drag event, so the ghost tracks the pointer throughout the drag.
        DragEffect(true);
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (draggable == false)
        {
            return;
        }

        // The tile order is read only after the base drag handling has finished.
        base.OnEndDrag(eventData);
        SelectTile(false);
        // Passing false means neither parameter-changed event fires here, and only OnTagDragEnd is
        // raised.
        SaveParameters(GetOrderedParameters(), false);
        EventManager.Instance.GetEvent<OnTagDragEnd>().Invoke();
        GetComponent<Toggle>().enabled = true;
        DragEffect(false);
    }

    private void DragEffect(bool dragging)
    {
        // Index 0 is the idle color and index 1 is the dragging color, so dragColors needs at
        // least two entries.
        var color = dragging ? dragColors[1] : dragColors[0];

        System.Array.ForEach(dragHandles, x => x.color = color);

        if (dragging)
        {
            // Places the ghost 35 pixels below the mouse position.
            ghostObject.position = new Vector3(Input.mousePosition.x, Input.mousePosition.y - 35, Input.mousePosition.z);
        }
        else
        {
            // Zero offsets make the ghost fill its anchors again once the drag ends.
            ghostObject.offsetMax = Vector2.zero;
            ghostObject.offsetMin = Vector2.zero;
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        SelectTile(false);
    }

    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (draggable == false)
        {
            return;
        }

        SelectTile(false);
        base.OnPointerEnter(eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        SelectTile(false);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (draggable == false)
        {
            return;
        }

        SelectTile(false);
    }

    private void SelectTile(bool select)
    {
        selectedTileBlockerPanel.SetActive(select);
    }

    private void RemoveParameter()
    {
        SelectTile(false);
        var parameters = new List<ShotParameter>();
        parameters = tileConfig.parameters;
        parameters.Remove(GetComponentInParent<DataTileComponent>().MyParameter());
        SaveParameters(parameters, true);
    }

    /// <summary>
    /// Builds one parameter per DataTileComponent under the container, in the order
    /// GetComponentsInChildren returns them, which gives the order that gets saved.
    /// </summary>
    private List<ShotParameter> GetOrderedParameters()
    {
        var tiles = container.GetComponentsInChildren<DataTileComponent>().ToList();

        var parameters = new List<ShotParameter>();

        tiles.ForEach(tile => parameters.Add(tile.MyParameter()));

        return parameters;
    }

    /// <summary>
    /// Writes the whole data model as JSON. When triggerEvent is true, it raises the event that
    /// matches the screen this tile belongs to.
    /// </summary>
    private void SaveParameters(List<ShotParameter> parameters, bool triggerEvent)
    {
        tileConfig.parameters = parameters;
        ServiceLocator.Instance.SaveLibrary.WriteJson(tileConfigDataModel);

        if (isSecondScreen)
        {
            if (triggerEvent)
            {
                EventManager.Instance.Invoke<OnSecondDisplayDataTileToggleChanged>();
            }
        }
        else
        {
            if (triggerEvent)
            {
                EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();
            }
        }
    }
}
