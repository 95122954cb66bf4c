/*
 * Lets a data tile be hovered, selected and dragged within its container, and saves the resulting
 * tile list. On drag start the tile leaves the layout, draws above its siblings and stops blocking
 * raycasts, while a placeholder of the same size holds its slot. During the drag the tile follows
 * the pointer and fades as it rises. On release, a tile lifted more than half its height is
 * removed from the saved DataTileConfig parameters and destroyed after a fade. Otherwise it
 * returns to the layout and the container's order is saved.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Zenlanix.Workflow.WorkflowStates;
using DG.Tweening;
using Zenlanix.EventSystem;
using Zenlanix.Extensions;
using Zenlanix.Saving;
using Zenlanix.Tools;
using Zenlanix.UnitDisplay;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DataTileDragComponent : DragComponent, IPointerClickHandler
{
    /// <summary>
    /// Key passed to GetConfig when isSecondScreen is set.
    /// </summary>
    const string SecondScreenConfigKey = "SecondScreen";

    [Header("Settings")]
    [SerializeField] 
    private bool affectBlockerPanel = true;
    [SerializeField] 
    private bool draggable = true;
    [SerializeField] 
    private bool isSecondScreen;
    [SerializeField] 
    private Toggle tileToggle;
    [SerializeField] 
    private GameObject selectedTileBlockerPanel;
    [SerializeField] 
    private Button removeButton;
    [SerializeField]
    private LayoutElement _layoutElement;
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private CanvasGroup _canvasGroup;

    // Angle the dragged tile should turn towards when being dragged. Using a set direction for visibility.
    private Vector3 _tileLeftwardsAngle = new Vector3(0, 0, 15);

    [Header("Hover UI Elements")]
    [SerializeField]
    private RectTransform _mask;
    [SerializeField]
    private float _maskDefaultPosition;
    [SerializeField]
    private float _maskHoverPosition;
    [SerializeField]
    private float _maskHoverTweenDuration;

    /// <summary>
    /// Pointer and tile positions captured at drag start in parent-local space; OnDrag moves the
    /// tile by the pointer's offset from these.
    /// </summary>
    private Vector2 _originalLocalPointerPosition;
    private Vector3 _originalPanelLocalPosition;
    private RectTransform _dragObjectTransform;
    private RectTransform _parentTransform;
    /// <summary>
    /// Empty object sized like the tile that keeps the tile's place in the layout during a drag;
    /// destroyed in OnEndDrag.
    /// </summary>
    private GameObject _placeHolderTile;
    private DataTileConfigDataModel tileConfigDataModel;
    private DataTileConfig tileConfig;
    
    void Awake() {
        ExtensionMethods.HandleNullChecks(tileToggle, selectedTileBlockerPanel, removeButton, _layoutElement, _canvas, _canvasGroup);
        transform.TryGetComponent(out _dragObjectTransform);
        // The tile's parent must have a RectTransform, since pointer positions are converted into
        // its local space.
        _dragObjectTransform.parent.TryGetComponent(out _parentTransform);
        _canvas.overrideSorting = false;
    }

    /// <summary>
    /// SelectTile(false) runs for every tile, but the toggle, remove button and config loading
    /// happen only when draggable, so non-draggable tiles never load tileConfig.
    /// </summary>
    protected override void Start()
    {
        SelectTile(false);
        if (draggable)
        {
            base.Start();

            tileToggle.onValueChanged.AddListener((bool _) => { SelectTile(tileToggle.isOn); });
            // Tiles share the container's ToggleGroup.
            tileToggle.group = container.GetComponent<ToggleGroup>();
            
            if (removeButton != null)
            {
                removeButton.onClick.AddListener(() => { RemoveParameter(); });
            }
            tileConfigDataModel = ServiceLocator.Instance.SaveLibrary.GetSaveDataModel(SystemGuids.DataTileConfig) as DataTileConfigDataModel;

            if (tileConfigDataModel == null)
            {
                throw new System.Exception("TileConfigDataModel is null!");
            }
            if (isSecondScreen) tileConfig = tileConfigDataModel.GetConfig(SecondScreenConfigKey) as DataTileConfig;
            else tileConfig = tileConfigDataModel.GetConfig() as DataTileConfig;

        }
    }

    private void OnDestroy() {
        // Every destroyed tile raises the changed event of its screen, including removals made by
        // dragging.
        if (isSecondScreen) EventManager.Instance.Invoke<OnSecondDisplayDataTileToggleChanged>();
        else EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();
    }

    public override void OnBeginDrag(PointerEventData data)
    {
        // OnBeginDrag returns early when the tile is not draggable; OnDrag and OnEndDrag check
        // draggable on their own.
        if (IsSFEMode() || !draggable) return;
        
        base.OnBeginDrag(data);
        
        // Leaving the layout keeps siblings from shifting into the gap, override sorting draws the
        // tile on top, and turning off raycast blocking lets the pointer reach objects below the
        // dragged tile.
        _layoutElement.ignoreLayout = true;
        _canvas.overrideSorting = true;
        _canvasGroup.blocksRaycasts = false;
        _originalPanelLocalPosition = _dragObjectTransform.localPosition;

        RectTransformUtility.ScreenPointToLocalPointInRectangle(_parentTransform, data.position, data.pressEventCamera, out _originalLocalPointerPosition);
        _placeHolderTile = new GameObject("Placeholder");
        _placeHolderTile.AddComponent<RectTransform>().sizeDelta = new Vector2(_dragObjectTransform.sizeDelta.x, _dragObjectTransform.sizeDelta.y);
        _placeHolderTile.transform.SetParent(_dragObjectTransform.transform.parent, false);
        // The placeholder takes the tile's sibling index so the layout keeps the slot open.
        _placeHolderTile.transform.SetSiblingIndex(_dragObjectTransform.transform.GetSiblingIndex());
        
        Quaternion newRotation = _dragObjectTransform.rotation;
        newRotation.eulerAngles = _tileLeftwardsAngle;
        _dragObjectTransform.rotation = newRotation;
    }

    public override void OnDrag(PointerEventData data)
    {
        if (IsSFEMode()) return;
        if (draggable)
        {
            base.OnDrag(data);
            
            SelectTile(true);
            
            if (!selectedTileBlockerPanel.activeSelf)
            {
                selectedTileBlockerPanel.SetActive(true);
                removeButton.gameObject.SetActive(!IsSFEMode());
            }

            Vector2 localPointer;
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(_parentTransform, data.position, data.pressEventCamera, out localPointer))
            {
                Vector3 offsetPosition = _originalPanelLocalPosition + new Vector3(localPointer.x - _originalLocalPointerPosition.x, localPointer.y - _originalLocalPointerPosition.y, 0f);
                _dragObjectTransform.localPosition = offsetPosition;

                // Example: with a tile 100 high, lifting it 100 gives alpha 1 - 100/200 = 0.5;
                // dragging downward gives a negative distance and alpha clamps to 1.
                float dragDistance = _dragObjectTransform.localPosition.y - _originalPanelLocalPosition.y;

                _canvasGroup.alpha = Mathf.Clamp01(1f - dragDistance / (_dragObjectTransform.rect.height * 2f));
            }
        }
    }

    public override void OnEndDrag(PointerEventData eventData)
    {
        if (IsSFEMode()) return;

        // if release position above threshold(currently half the tile height) remove tile
        if (draggable)
        {
            base.OnEndDrag(eventData);

            SelectTile(false);
            Destroy(_placeHolderTile);

            // Example: a tile 100 high must end more than 50 above its start position to be
            // removed.
            if (_dragObjectTransform.localPosition.y - _originalPanelLocalPosition.y > _dragObjectTransform.rect.height / 2f)
            {
                List<ShotParameter> parameters = new List<ShotParameter>();
                // parameters refers to the config's own list, so Remove changes
                // tileConfig.parameters at once; the later save raises no change event, and the
                // event raised in OnDestroy announces the removal.
                parameters = tileConfig.parameters;
                parameters.Remove(GetComponentInParent<DataTileComponent>().MyParameter());
            
                _canvasGroup.DOFade(0, .3f).OnComplete(() =>
                { 
                    // Destruction and saving are queued to the main thread dispatcher from the
                    // fade's completion callback.
                    UnityMainThreadDispatcher.Instance().Enqueue(() =>
                    {
                        Destroy(gameObject);
                        SaveParameters(parameters, false);
                    });
                });
            }
            else
            {
                _layoutElement.ignoreLayout = false;
                _canvas.overrideSorting = false;
                _canvasGroup.blocksRaycasts = true;
                _canvasGroup.alpha = 1;
                
                Quaternion newRotation = Quaternion.identity;
                _dragObjectTransform.rotation = newRotation;
                // After a drop back into the list, the order of DataTileComponents under the
                // container becomes the saved order, and no change event is raised.
                SaveParameters(GetOrderedParameters(), false);
            }
        }
    }

    /// <summary>
    /// Hover selection applies only to draggable tiles.
    /// </summary>
    public override void OnPointerEnter(PointerEventData eventData)
    {
        if (draggable)
        {
            base.OnPointerEnter(eventData);
            SelectTile(true);
        }
    }

    public override void OnPointerExit(PointerEventData eventData)
    {
        if (draggable)
        {
            base.OnPointerExit(eventData);
            SelectTile(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
    }

    /// <summary>
    /// True while the app workflow is in SignatureFitState; the drag handlers do nothing then and
    /// the remove button is hidden.
    /// </summary>
    private bool IsSFEMode() {
        return ServiceLocator.Instance.AppWorkflowManager.CheckState<SignatureFitState>();
    }

    /// <summary>
    /// With affectBlockerPanel false, hovering and dragging leave the mask, blocker panel and
    /// remove button alone; otherwise the remove button's visibility depends only on the workflow
    /// state.
    /// </summary>
    private void SelectTile(bool select)
    {
        if (!affectBlockerPanel)
        {
            return;
        }

        if (_mask != null)
        {
            _mask.DOAnchorPosY(select ? _maskHoverPosition : _maskDefaultPosition, _maskHoverTweenDuration);
        }
        
        selectedTileBlockerPanel.SetActive(select);
        removeButton.gameObject.SetActive(!IsSFEMode());
    }

    /// <summary>
    /// Remove-button path: the same list edit as a drag removal, but saved with the change event
    /// raised, and this method does not destroy the tile.
    /// </summary>
    private void RemoveParameter()
    {
        SelectTile(false);
        List<ShotParameter> parameters = new List<ShotParameter>();
        parameters = tileConfig.parameters;
        parameters.Remove(GetComponentInParent<DataTileComponent>().MyParameter());
        SaveParameters(parameters, true);
    }

    /// <summary>
    /// Reads parameters in the hierarchy order of DataTileComponents under the container, so the
    /// saved order matches the on-screen order.
    /// </summary>
    private List<ShotParameter> GetOrderedParameters()
    {
        List<DataTileComponent> dataTiles = container.GetComponentsInChildren<DataTileComponent>().ToList();
        List<ShotParameter> parameters = new List<ShotParameter>();
        dataTiles.ForEach(tile => {parameters.Add(tile.MyParameter());} );
        return parameters;
    }
    
    /// <summary>
    /// Replaces the config's parameter list, writes the whole model to JSON, and raises the change
    /// event for this screen only when triggerEvent is true.
    /// </summary>
    private void SaveParameters(List<ShotParameter> parameters, bool triggerEvent)
    {   
        tileConfig.parameters = parameters;
        ServiceLocator.Instance.SaveLibrary.WriteJson(tileConfigDataModel);

        if (isSecondScreen)
        {
            if (triggerEvent) EventManager.Instance.Invoke<OnSecondDisplayDataTileToggleChanged>();
        }
        else
        {
            if (triggerEvent) EventManager.Instance.Invoke<OnDataTileParametersChangedEvent>();
        }
    }
}
